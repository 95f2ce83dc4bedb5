/*
 * Shows a contest's winner in a panel. When the view loads, it binds the close button to the view
 * model's close command. It then picks the boutique or fashion layout from the contest type, hides
 * the other layout, loads the winner's raw image bytes into the chosen layout's texture and sets
 * the subtitle to the contest title. If the contest data is null, nothing is shown or loaded.
 */
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Unity.Views;
using UnityEngine;

[MvxUnityView("Views/UI/ContestWinnerPanelView")]
public class ContestWinnerPanelView : BaseCollectionViewController<ContestWinnerPanelViewModel>
{
    public GameObject GroupFashionType;
    public GameObject GroupBoutiqueType;
    public UILabel TitleLabel;
    public UILabel SubtitleLabel;
    public UITexture WinnerBoutiqueImage;
    public UITexture WinnerFashionImage;
    public UIButton CloseButton;


    // Use this for initialization
    protected override void ViewDidLoad()
    {
        base.ViewDidLoad();

        var set = this.CreateBindingSet<ContestWinnerPanelView, ContestWinnerPanelViewModel>();
        set.Bind(CloseButton).To(vm => vm.CloseCommand);
        set.Apply();

        if (this.ViewModel.ContestData != null)
        {
            if (this.ViewModel.ContestData.Contest.IsBoutiqueContest)
            {
                this.GroupBoutiqueType.SetActive(true);
                this.GroupFashionType.SetActive(false);

                this.LoadTexture(this.WinnerBoutiqueImage, this.ViewModel.ContestData.WinnerImageRaw);
            }
            else
            {
                this.GroupBoutiqueType.SetActive(false);
                this.GroupFashionType.SetActive(true);

                this.LoadTexture(this.WinnerFashionImage, this.ViewModel.ContestData.WinnerImageRaw);
            }

            this.SubtitleLabel.text = this.ViewModel.ContestData.Contest.Title;
        }
    }

    void LoadTexture(UITexture tex, byte[] rawData)
    {
        // The 2x2 size is only a starting point, because LoadImage resizes the texture to the
        // decoded image's dimensions.
        var fileTexture2d = new Texture2D(2, 2, TextureFormat.RGB24, false);
        if (rawData != null)
        {
            // Passing true marks the texture as no longer readable from script once the image is
            // uploaded.
            bool isLoaded = fileTexture2d.LoadImage(rawData, true);
            tex.mainTexture = fileTexture2d;
        }
        else
        {
            // Without image bytes the widget is cleared rather than left showing an earlier
            // texture.
            tex.mainTexture = null;
        }
    }
}
