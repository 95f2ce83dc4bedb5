/*
 * Shows one item as a cell in a collection, with its price, its lock state, its thumbnail and an
 * info popup. Once the cell has its binding context, it binds its controls to the cell's view
 * model and subscribes to IsShowInfo and IsSold. It then sets its state once and fills the info
 * text. The info popup's text comes from the item's stored feature tags and color tags.
 * OnUpdateInfoChanged must have run before EnableInfo will show the popup.
 */
using UnityEngine;
using Cirrious.MvvmCross.Views;
using Cirrious.MvvmCross.ViewModels;
using EvdaFen.MvvmCross.Views;
using Cirrious.MvvmCross.Binding.BindingContext;

using Cirrious.CrossCore.WeakSubscription;
using DG.Tweening;
using System;
using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;
using Cirrious.MvvmCross.Binding.Bindings.Target;
using Cirrious.MvvmCross.Binding;
using Cirrious.CrossCore.Converters;

public class WinnerItemsElementView : BaseCollectionViewCell<WinnerItemsElementViewModel>
{
    public UITexture TodayOnlyItemTexture;
    public UITexture TodayOnlyCollectionTexture;
    public UIButton BuyBtn;
    public UIButton AssetButton;
    public UIButton InfoButton;
    public UIButton CloseInfoButton;

    public UISprite CurrencyIcon;
    public UILabel PriceLabel;
    public UILabel LockMessage;
    public UILabel CheatItemInfo;
    public UILabel UnlockLabel;
    public GameObject TodayOnlyContainer;
    public UITable BottomTable;
    public UISprite SplitSprite;
    public UISprite BuyBtnSprite;

    public GameObject DownloadContainer;
    public UISprite DownloadSprite;
    public GameObject FreeContainer;
    public GameObject CostContainer;
    public GameObject LockedContainer;



    [Header ("Infos")]
    public UIButton[] InfoButtons;
    public GameObject InfoContainer;
    public UISprite InfoBG;
    public UILabel InfoName;
    public UILabel InfoText;

    /// <summary>
    /// Only OnUpdateInfoChanged sets this, and it is never cleared. Until it is true, EnableInfo
    /// leaves the info container hidden.
    /// </summary>
    private bool IsUpdatedInfo = false;

    private bool IsInfoInited = false;
    private bool IsCheckedWear = false;
    private bool _InitedInfo = false;


    public WinnerItemsElementView ()
    {
    }
    /// <summary>
    /// Runs every frame. A cell with no texture keeps its thumbnail fully transparent. Otherwise
    /// the thumbnail is resized to pixel size when there is an item, and a 0.2 s linear tween moves
    /// its alpha to 1.
    /// </summary>
    public void Update ()
    {
        var texture = TodayOnlyItemTexture;
        if (texture.mainTexture == null) {
            texture.alpha = 0;
        } else {
            if (this.ViewModel.DressupObject != null) {
                texture.MakePixelPerfect ();
            }

            DOTween.To (() => texture.alpha, x => texture.alpha = x, 1, 0.2f).
                SetEase (Ease.Linear).
                Play ();
        }
    }

    #region Lifecycle

    protected override void Awake ()
    {
        base.Awake ();

        // DelayBind waits until the binding context exists. This means ViewModel is set when the
        // subscriptions and OnStateChanged below read it.
        this.DelayBind (() => {
            var set = this.CreateBindingSet<WinnerItemsElementView, WinnerItemsElementViewModel> ();
            set.Bind (BuyBtn).To (vm => vm.BuyCommand);
            set.Bind (AssetButton).To (vm => vm.SelectAssetCommand);

            set.Bind (InfoButton).To (vm => vm.ShowInfoCommand);
            set.Bind (CloseInfoButton).To (vm => vm.HideInfoCommand);

            set.Bind (TodayOnlyItemTexture).To (vm => vm.ItemThumbnail);

            set.Bind (PriceLabel).To (vm => vm.DiscountCost).WithConversion(Converters.ObjectToCurrentyStringIcon);

            set.Bind (LockMessage).To (vm => vm.lockMessage);

            set.Bind (this.CheatItemInfo).To (vm => vm.CheatItemInfo);
            // The label's object is active only while CheatItemInfo is not the empty string.
            set.Bind (this.CheatItemInfo.gameObject).For ("active").To (vm => vm.CheatItemInfo).WithConversion (Converters.NotEqualTo, String.Empty);


            set.Bind (this.CostContainer.gameObject).For ("active").To (vm => vm.IsCost);
            set.Bind (this.FreeContainer.gameObject).For ("active").To (vm => vm.IsFree);
            set.Bind (this.LockedContainer.gameObject).For ("active").To (vm => vm.Locked);
            // The bottom table is hidden while isDownloading is true.
            set.Bind (this.BottomTable.gameObject).For ("active").To (vm => vm.isDownloading).WithConversion (Converters.Not);

            // These two bindings use opposite tests on ItemThumbnail. A non-empty thumbnail shows
            // the item container, and an empty one shows the download container. OnStateChanged
            // also writes TodayOnlyContainer from IsTodayOnly, so the later of the two writes
            // decides.
            set.Bind (TodayOnlyContainer).For ("active").To (vm => vm.ItemThumbnail).WithConversion (Converters.NotEqualTo, string.Empty);

            set.Bind (DownloadContainer).For ("active").To (vm => vm.ItemThumbnail).WithConversion (Converters.EqualTo, string.Empty);

            set.Apply ();

            // AddDisposable ties both weak subscriptions to the cell's lifetime.
            AddDisposable (ViewModel.WeakSubscribe (() => ViewModel.IsShowInfo, (s, e) => OnShowInfoChanged ()));
            AddDisposable (ViewModel.WeakSubscribe (() => ViewModel.IsSold, (s, e) => this.OnStateChanged ()));

            // Called once now so the cell matches the current sale state before any change notice
            // arrives.
            OnStateChanged ();
            // isWearing is false here, so the early return in UpdateUIBehaviour cannot fire and
            // the info text is always rebuilt.
            UpdateUIBehaviour (false);

            // The popup starts hidden whatever IsShowInfo holds.
            InfoContainer.SetActive (false);
        });
    }

    private void OnShowInfoChanged ()
    {
        // Refreshing first sets IsUpdatedInfo, so EnableInfo then shows the container with the
        // current text.
        OnUpdateInfoChanged ();
        if (ViewModel.IsShowInfo) {
            EnableInfo ();
        } else {
            DisableInfo ();
        }
    }

    #endregion

    #region Events

    private void UpdateUIBehaviour (bool isWearing = false)
    {
        // The refresh is skipped only when tag info is unlocked, the item is sold and isWearing is
        // true. Any other combination rebuilds the info.
        if (GameController.Instance.UserDataService.IsAssetTagInfoUnlocked && ViewModel.IsSold && isWearing) {
            return;
        } else {
            OnUpdateInfoChanged ();

        }
    }

    /// <summary>
    /// Handles the state the bindings do not cover. For example, with an unlock level of 10 and a
    /// user level of 8, the label reads "Unlock" at size 22. At equal levels the label is left
    /// unchanged.
    /// </summary>
    private void OnStateChanged ()
    {
        this.TodayOnlyContainer.SetActive (ViewModel.IsTodayOnly);
        this.CurrencyIcon.spriteName = GameController.Instance.GetCurrencySpriteName (ViewModel.CurrencyType);
        this.BuyBtn.gameObject.SetActive (!ViewModel.IsSold);
        this.SplitSprite.gameObject.SetActive (true);
        if (ViewModel.DressupObject != null && ViewModel.DressupObject.GetUnlockLevel () > GameController.Instance.UserDataService.UserData.UserLevel) {
            this.UnlockLabel.text = "Unlock";
            this.UnlockLabel.fontSize = 22;

        }

    }

    private void OnUpdateInfoChanged ()
    {
        // Both labels are cleared first, so a missing item leaves them empty rather than holding
        // an earlier item's text.
        InfoText.text = string.Empty;
        InfoName.text = string.Empty;

        if (ViewModel.DressupObject != null) {
            InfoName.text = ViewModel.Name;

            var obj = ViewModel.UserDataService.GetItem (ViewModel.DressupObject.GetItemId ());
            UpdateInfoText (obj);
        } else {
            Debug.LogError ("DressupObject  is null");
        }

        // This is set even when DressupObject is null, in which case EnableInfo can show an empty
        // popup.
        IsUpdatedInfo = true;
    }

    /// <summary>
    /// Joins the feature-tag names and the color-tag names with a space. Trim removes the stray
    /// space when either half is empty. With no record, the popup is closed, except for pose and
    /// expression items, which leave it as it is.
    /// </summary>
    private void UpdateInfoText (SellaZo.Models.DB.Item obj)
    {
        if (obj != null) {
            this.InfoText.text = (ViewModel.UserDataService.GetFeatureTagNames (new int[] {
                obj.FeatureTagId1,
                obj.FeatureTagId2,
                obj.FeatureTagId3,
                obj.FeatureTagId4,
                obj.FeatureTagId5,
                obj.FeatureTagId6
            }) + " "
            + ViewModel.UserDataService.GetColorTagNames (new int[] {
                obj.ColorTagId1,
                obj.ColorTagId2,
                obj.ColorTagId3
            })).Trim ();
        } else if (ViewModel.DressupObject.UnlockType != SellaZo.Models.DB.UnlockTypeEnum.Pose
                   && ViewModel.DressupObject.UnlockType != SellaZo.Models.DB.UnlockTypeEnum.Expression) {
            Debug.LogError ("Item null");
            DisableInfo ();
        }
    }

    public void DisableInfo ()
    {
        InfoContainer.SetActive (false);
        if (this.ViewModel.DressupObject != null) {
            this.ViewModel.DressupObject.IsShowingInfo = false;
        }
    }

    /// <summary>
    /// Shows the container only after a refresh, then refreshes the text again in every case.
    /// </summary>
    public void EnableInfo ()
    {
        if (IsUpdatedInfo) {
            InfoContainer.SetActive (true);
            if (this.ViewModel.DressupObject != null) {
                this.ViewModel.DressupObject.IsShowingInfo = true;
            }
        }
        _InitedInfo = true;
        OnUpdateInfoChanged ();
    }

    #endregion
}
