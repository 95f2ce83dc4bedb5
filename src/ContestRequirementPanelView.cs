/*
 * Drives a modal contest requirement panel. ViewDidLoad binds the labels, icon texture, buttons
 * and item list to ContestRequirementPanelViewModel, choosing how the title area behaves from the
 * view model's position type. ViewDidAppear then sizes and places the window from the number of
 * list children, the contest kind and the camera aspect. The binding set is applied once, after
 * every binding is declared, and the grid is repositioned after each layout change.
 */
using System.ComponentModel;

using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;
using Cirrious.MvvmCross.Unity.Views;

using EvdaFen.MvvmCross.ViewModels.Contest;

using UnityEngine;

[MvxUnityView(@"Views/UI/ContestRequirementPanelView")]
public class ContestRequirementPanelView : BaseCollectionViewController<ContestRequirementPanelViewModel>, IMvxModalUnityView
{
	public UITexture ContestMiniIconTexture;
	public UIWidget DetailsContainer;

    public UILabel TitleLabel;
    public UILabel Descriptionlabel;
    public UILabel RemainTimeLabel;
    public UILabel KeyLabel;

    public UIGrid Grid;

    public UIButton EnterContestButton;
    public UIButton CloseButton;
	public UIButton ContestTitleButton;

    public UISprite ImageWindow;
    public UISprite ImageArrow;
	public UISprite ImageTitleInfo;

    public UIButton BtnWebSearch;

    public UIWidget TitleAnchorPoint;

	protected override void ViewDidLoad()
	{
		base.ViewDidLoad();

		MvxFluentBindingDescriptionSet<ContestRequirementPanelView, ContestRequirementPanelViewModel> set =
		                this.CreateBindingSet<ContestRequirementPanelView, ContestRequirementPanelViewModel>();

	    set.Bind<UIButton>(BtnWebSearch).To(vm => vm.ShowWebSearch);
		set.Bind<UITexture>(ContestMiniIconTexture).To(vm => vm.Texture);
		set.Bind<UILabel>(TitleLabel).To(vm => vm.Title);
		set.Bind<UILabel>(RemainTimeLabel).To(vm => vm.RemainTime);
		set.Bind<UILabel>(KeyLabel).To(vm => vm.ReqKeys);
        // The position type is read only once, at load. In the Boutique case the title button gets
        // the go-to-contest command. Otherwise the info image is hidden and the web search
        // button's widget is anchored to TitleAnchorPoint, with UpdateAnchors applying the new
        // anchor at once.
        if (ViewModel.PositionType == ContestIndicatorPosition.Boutique)
        {
			set.Bind<UIButton>(ContestTitleButton).To(vm => vm.GoToContestCommand);
        }
		else
		{
			ImageTitleInfo.gameObject.SetActive(false);
            UIWidget titleAnchor = BtnWebSearch.gameObject.GetComponent<UIWidget>();
            if (titleAnchor != null)
            {
                titleAnchor.SetAnchor(TitleAnchorPoint.transform);
                titleAnchor.UpdateAnchors();
            }
		}
		set.Bind<UILabel>(Descriptionlabel).To(vm => vm.Description);
		set.Bind<UIButton>(EnterContestButton).To(vm => vm.SubmitCommand);
		// This binds the GameObject's active state, so the enter button is shown only while
		// CanSubmit is true.
		set.Bind(this.EnterContestButton.gameObject).For("active").To(vm => vm.CanSubmit);
		set.Bind<UIButton>(CloseButton).To(vm => vm.CloseCommand);

		// Items in the view model's Collection become cells of CollectionView through this source.
		var source = new MvxCollectionViewSource(CollectionView);
		CollectionView.Source = source;
		set.Bind(source).For(v => v.ItemsSource).To(vm => vm.Collection);
		set.Apply();

        Grid.Reposition();
	}
	
	public override void ViewDidAppear(bool animated)
	{
		base.ViewDidAppear(animated);
		
		// The height grows by 106 per child on a base of 195, so three children give 195 + 318 =
		// 513. It is computed only here, from the children present when the view appears.
		ImageWindow.height = 195 + CollectionView.ChildList.Count * 106;
		Grid.Reposition();

        if (ViewModel.Contest.IsDailyContest)
		{
			this.RemainTimeLabel.color = new Color(0.4196f, 0.3412f, 0.698f);
		}
		else
		{
			this.RemainTimeLabel.color = new Color(0.2f, 0.2f, 0.2f);
		}

		// Both sides are cast to int, so the enum values are compared as numbers. The aspect
		// ranges are open and do not overlap, so at most one matches. An aspect of exactly 1.5
		// gives x = 55, while one outside every range, such as 1.7, falls to x = 100. The arrow
		// always moves to the left side.
		if ((int)ViewModel.PositionType == (int)ContestIndicatorPosition.Preview)
        {
            // Simple position hack for a few screen aspect ratios.
            if (Camera.main.aspect > 1.49f && Camera.main.aspect < 1.51f)
            {
                this.ImageWindow.transform.localPosition = (new Vector3(55f, 300f, 0f));
            }
            else if (Camera.main.aspect > 1.77f && Camera.main.aspect < 1.78f)
            {
                this.ImageWindow.transform.localPosition = (new Vector3(165f, 300f, 0f));
            }
            else if (Camera.main.aspect > 1.3f && Camera.main.aspect < 1.34f)
            {
                this.ImageWindow.transform.localPosition = (new Vector3(-10f, 300f, 0f));
            }
            else if (Camera.main.aspect > 1.58f && Camera.main.aspect < 1.61f)
            {
                this.ImageWindow.transform.localPosition = (new Vector3(95f, 300f, 0f));
            }
            else
            {
                this.ImageWindow.transform.localPosition = (new Vector3(100f, 300f, 0f));
            }
			this.ImageArrow.transform.localPosition = (new Vector3(-236f, 9.5f, 0f));
        }
        else
		{
			// Outside Preview, the window and arrow get fixed positions whatever the aspect, with
			// the arrow on the right.
			this.ImageWindow.transform.localPosition = (new Vector3(120f, 300f, 0f));
			this.ImageArrow.transform.localPosition = (new Vector3(215f, 9.5f, 0f));
		}
	}
}
