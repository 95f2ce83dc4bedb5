/*
 * Drives the tile popover over the world. Once a view model exists, it binds the apply,
 * expand-all, rotate and cancel buttons to commands and shows or hides the rotate, cancel and cost
 * widgets from view-model flags. It also rebuilds a tag text from the current wallpaper or floor
 * tile whenever UpdateInfo changes. The info button and panel are hidden when tag info is locked
 * for the user or the text comes out empty.
 */
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;
using Cirrious.MvvmCross.Unity.Views;
using UnityEngine;
using UnityEngine.UI;

[MvxUnityView("Views/WorldOverlay/TileApplierPopover")]
public class TileApplierPopover : BaseView<TileApplierViewModel>
{
    public UIFollow Follow;

    public UIButton ApplyButton;
    public UIButton RotateButton;
    public UIButton CancelButton;
    public UIButton ExpandAllButton;

    public UILabel TotalCostLabel;
    public UILabel NameLabel;

    public UIButton InfoButton;
    public GameObject InfoContainer;
    public UILabel InfoText;

    protected override void Awake()
    {
        base.Awake();
        // DelayBind defers this block until the view model is set, so every binding and ViewModel
        // access below sees a non-null view model.
        this.DelayBind( () => {
            var set = this.CreateBindingSet<TileApplierPopover, TileApplierViewModel>();

            set.Bind(ApplyButton).To(vm => vm.ApplyCommand);
            set.Bind(ExpandAllButton).To(vm => vm.ExpandAllCommand);

            set.Bind(RotateButton.gameObject).For("active").To(vm => vm.ShowRotateButton);
            set.Bind(CancelButton.gameObject).For("active").To(vm => vm.ShowCancelButton);

            set.Bind(RotateButton).To(x => x.RotateCommand);
            set.Bind(CancelButton).To(x => x.CancelCommand);

            set.Bind(NameLabel).To(x => x.TileName);

            // The converter fills the format, so a TotalCost of 250 shows as "Total: 250". The
            // label is visible only while IsBuy is true.
            set.Bind(TotalCostLabel).To(x => x.TotalCost).WithConversion(Converters.StringFormat, "Total: {0}");
            set.Bind(TotalCostLabel.gameObject).For("active").To(x => x.IsBuy);

            set.Apply();

            // The subscription is weak, so the view model's change event does not keep this view
            // alive. AddDisposable keeps its handle for disposal.
            AddDisposable(this.ViewModel.WeakSubscribe(() => ViewModel.UpdateInfo, (s,e) => OnUpdateInfoChanged()));
            InfoContainer.SetActive(false);
            // This is called once directly because the subscription fires only on later UpdateInfo
            // changes, so the first tile's info would otherwise never be shown.
            OnUpdateInfoChanged();
        });
    }

    public void SetIsWallpaper(bool isWallpaper)
    {
    }

    void OnUpdateInfoChanged()
    {
        // The text is cleared first, so a null tile, or one that is neither wallpaper nor floor
        // tile, ends with empty text and the check below hides the info controls.
        InfoText.text = string.Empty;
        if (ViewModel.TileObject != null)
        {
            if (ViewModel.TileObject is OmgWallpaper)
            {
                UpdateInfoText((OmgWallpaper)ViewModel.TileObject);
            }
            if (ViewModel.TileObject is OmgFloorTile)
            {
                UpdateInfoText((OmgFloorTile)ViewModel.TileObject);
            }
        }

        if (!GameController.Instance.UserDataService.IsAssetTagInfoUnlocked || string.IsNullOrEmpty(InfoText.text))
        {
            InfoButton.gameObject.SetActive(false);
            InfoContainer.SetActive(false);
        }
        else
        {
            InfoButton.gameObject.SetActive(true);
        }

    }

    void UpdateInfoText(OmgWallpaper obj)
    {
        // Feature tag names and color tag names are joined by a space and trimmed, so an empty
        // lookup leaves no stray space; for example "" + " " + "Red" becomes "Red".
        InfoText.text = (GameController.Instance.UserDataService.GetFeatureTagNames(new int[]
            {   
                obj.Wallpaper.FeatureTagId1,
                obj.Wallpaper.FeatureTagId2,
                obj.Wallpaper.FeatureTagId3,
                obj.Wallpaper.FeatureTagId4,
                obj.Wallpaper.FeatureTagId5,
                obj.Wallpaper.FeatureTagId6
            }) + " " +
            GameController.Instance.UserDataService.GetColorTagNames(new int[]
            {   
                obj.Wallpaper.ColorTagId1,
                obj.Wallpaper.ColorTagId2,
                obj.Wallpaper.ColorTagId3
            })).Trim();
    }

    void UpdateInfoText(OmgFloorTile obj)
    {
        InfoText.text = (GameController.Instance.UserDataService.GetFeatureTagNames(new int[]
            {
                obj.FloorTile.FeatureTagId1,
                obj.FloorTile.FeatureTagId2,
                obj.FloorTile.FeatureTagId3,
                obj.FloorTile.FeatureTagId4,
                obj.FloorTile.FeatureTagId5,
                obj.FloorTile.FeatureTagId6
            }) + " " +
            GameController.Instance.UserDataService.GetColorTagNames(new int[]
            {
                obj.FloorTile.ColorTagId1,
                obj.FloorTile.ColorTagId2,
                obj.FloorTile.ColorTagId3
            })).Trim();
    }

    public void OnInfoButtonClicked(bool value)
    {
        InfoContainer.SetActive(value);
    }
}
