/*
 * Shows a modal list of requirement preview rows bound to the view model's Collection, with a
 * close command. Once the panel is visible, the window is sized to the number of rows and the grid
 * is laid out again.
 */
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;
using Cirrious.MvvmCross.Unity.Views;

[MvxUnityView(@"Views/UI/ContestRequirementPreviewPanelView")]
public class ContestRequirementPreviewPanelView : BaseCollectionViewController<ContestRequirementPreviewPanelViewModel>, IMvxModalUnityView
{
	public UIGrid Grid;
	public UIButton CloseButton;
	public UISprite ImageWindow;

	// Use this for initialization
	protected override void ViewDidLoad()
	{
		base.ViewDidLoad();

		MvxFluentBindingDescriptionSet<ContestRequirementPreviewPanelView, ContestRequirementPreviewPanelViewModel> set =
		        this.CreateBindingSet<ContestRequirementPreviewPanelView, ContestRequirementPreviewPanelViewModel>();

		set.Bind<UIButton>(CloseButton).To(vm => vm.CloseCommand);

		var source = new MvxCollectionViewSource(CollectionView);
		CollectionView.Source = source;
		set.Bind(source).For(v => v.ItemsSource).To(vm => vm.Collection);
		set.Apply();

        Grid.Reposition();
	}

	public override void ViewDidAppear(bool animated)
	{
		base.ViewDidAppear(animated);
		
		// The height is 106 per row with no base, so four rows give 424 and an empty list gives 0.
		ImageWindow.height = CollectionView.ChildList.Count * 106;
        Grid.Reposition();
	}
}
