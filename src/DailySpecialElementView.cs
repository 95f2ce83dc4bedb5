/*
 * Drives one cell of a daily-special shop list. Awake defers its binding until the view model
 * exists, then binds the buttons, thumbnails, prices and the cost, free and video-ad containers.
 * It subscribes to the sold, wearing and previewing flags and runs each handler once, so the cell
 * starts in a consistent state. The per-frame Update fades in the visible item thumbnail once it
 * has a texture. The wearing and previewing handlers both lead into UpdateUIBehaviour, which
 * decides whether the info buttons show. For unsold items it also opens or closes the info panel
 * through EnableInfo and DisableInfo, and EnableInfo shows the panel only from its second call on.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Binding.BindingContext;
using UnityEngine;
using DG.Tweening;
using System;
using Cirrious.MvvmCross.Unity.Views;

public class DailySpecialElementView : BaseCollectionViewCell<DailySpecialElementViewModel>
{
	//Dressup icon
    public UITexture TodayOnlyItemTexture;
    public UITexture OnSaleItemTexture;
    public UITexture TodayOnlyCollectionTexture;
    public UITexture OnSaleCollectionTexture;
    public UITexture SpecialBoarderTexture;
    public UIButton BuyBtn;
    public UIButton AssetButton;
    public UISprite CurrencyIcon;
    public UISprite OldCurrencyIcon;
    public UISprite WornSprite;
    public UILabel OldPriceLabel;
    public UILabel PriceLabel;
    public UILabel DiscountLabel;
    public UILabel TitleLabel;
    public UILabel SpecialTitleLabel;
    public GameObject TodayOnlyContainer;
    public GameObject OnSaleContainer;
    public GameObject OldPriceContainer;
    public GameObject TodaySpecialOnlyContainer;
    public UIGrid OldPriceGrid;
    public UITable BottomTable;
    public UISprite SplitSprite;
    //Buy button
    public UISprite BuyBtnSprite;
    //Download
    public GameObject DownloadContainer;
    public UISprite DownloadSprite;
    //Free Item
    public GameObject FreeContainer;
    public GameObject CostContainer;
    public GameObject VideoAdsContainer;
    //Info buttons 
    [Header("Infos")]
    public UIButton[] InfoButtons;
    public GameObject InfoContainer;
    public UISprite InfoBG;
    public UILabel InfoName;
    public UILabel InfoText;

	/// <summary>
	/// Set by OnUpdateInfoChanged once the info texts have been filled at least once.
	/// </summary>
	private bool IsUpdatedInfo = false;
	private bool IsInfoInited = false;
    private bool IsCheckedWear = false;

	/// <summary>
	/// Set after the first EnableInfo call, so that call fills the texts without showing the panel.
	/// </summary>
	private bool _InitedInfo = false;

    #region Display Texture
    public void Update()
    {
        // Chooses the same today-only or on-sale variant that OnStateChanged makes visible.
        var ItemTexture = !ViewModel.IsTodayOnly ? OnSaleItemTexture : TodayOnlyItemTexture;
        bool TextureNotNull = ItemTexture.mainTexture != null ? true : false;
		
		// The thumbnail stays invisible at alpha 0 until its texture arrives.
		if(!TextureNotNull)
		{
			ItemTexture.alpha = 0;
			return;
		}
		
        if (ViewModel.DressupObject != null)
        {
            ItemTexture.MakePixelPerfect();
        }
    
        // Runs every frame while a texture is set, tweening alpha linearly to 1 over 0.2 seconds.
        DOTween.To(()=> ItemTexture.alpha, x=> ItemTexture.alpha = x, 1, 0.2f).SetEase(Ease.Linear).Play();
    }
    #endregion

    #region Initialize
    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // The body runs once the cell's data context is set, so ViewModel can be used inside it.
        this.DelayBind(() =>
        {
            //Texture
            TodayOnlyCollectionTexture.onChange += OnTodayOnlyCollectionSpriteNameChanged;
            OnSaleCollectionTexture.onChange += OnOnSaleCollectionSpriteNameChanged;

            //Binding
            var set = this.CreateBindingSet<DailySpecialElementView, DailySpecialElementViewModel>();

            //Buy Button
            set.Bind(BuyBtn).To(vm => vm.BuyCommand);
            //Asset Button
            set.Bind(AssetButton).To(vm => vm.SelectProductCommand);

            //Item(TodayOnly)
            set.Bind(TodayOnlyItemTexture)
                .To(vm => vm.ItemThumbnail);
            //Item(onSale)
            set.Bind(OnSaleItemTexture)
                .To(vm => vm.ItemThumbnail);
            //ItemCollection(TodayOnly)
            set.Bind(TodayOnlyCollectionTexture)
                .To(vm => vm.ItemCollectionThumbnail);
            //ItemCollection(OnSale)
            set.Bind(OnSaleCollectionTexture)
                .To(vm => vm.ItemCollectionThumbnail);

            //Prices Group
            set.Bind(DiscountLabel).To(vm => vm.Discount).WithConversion(Converters.StringFormat, "{0}% off");
            set.Bind(OldPriceLabel).To(vm => vm.Cost);
            set.Bind(PriceLabel).To(vm => vm.DiscountCost);
            // The "active" target binds each GameObject's active state to the view model flag.
            set.Bind(CostContainer.gameObject).For("active").To(vm => vm.IsCostItem);
            set.Bind(FreeContainer.gameObject).For("active").To(vm => vm.IsFreeItem);
            set.Bind(VideoAdsContainer.gameObject).For("active").To(vm => vm.IsVideoAdsItem);

			//SpecialBoarderTexture
			set.Bind(SpecialBoarderTexture)
                .To(vm => vm.SpecialBoarderThumbnail);

			set.Apply();

            //Observing
            AddDisposable(ViewModel.WeakSubscribe(() => this.ViewModel.IsSold, (s, e) => {
                    OnStateChanged();
			}));
            AddDisposable(ViewModel.WeakSubscribe(() => this.ViewModel.IsWearing, (s, e) => {
                    OnWearingChanged();
			}));
            AddDisposable(ViewModel.WeakSubscribe(() => this.ViewModel.IsPreviewing, (s, e) => {
                    OnPreviewingChanged();
			}));
            //Initialize
            OnStateChanged();
            OnWearingChanged();
            OnPreviewingChanged();
            //UI Adjustment
            if(!ViewModel.IsInDressupView)
            {
                // Outside the dressup view, the buy, download and info widgets are widened to 170.
                if(BuyBtnSprite) BuyBtnSprite.width = 170;
                if(DownloadSprite) DownloadSprite.width = 170;
                if(InfoBG) InfoBG.width = 170;
            }

            //Info
            UpdateUIBehaviour(ViewModel.IsWearing || ViewModel.IsPreviewing);
            // The info panel always starts hidden, whatever UpdateUIBehaviour did, and an unsold
            // item's info flag is cleared to match.
            InfoContainer.SetActive(false);
            if (!ViewModel.IsSold) ViewModel.DressupObject.IsShowingInfo = false;
            //Download
            DownloadContainer.SetActive(ViewModel.isDownloading);

            // The "whitebox" sprite is used only for a sold item that has a dressup view model;
            // otherwise "none" is used.
            WornSprite.spriteName = ViewModel.IsSold && (ViewModel.getDressupViewModel()) != null ? "whitebox" : "none";
            // A special-brand item swaps the normal title for the special-only container and its
            // title.
            TitleLabel.gameObject.SetActive(!ViewModel.IsSpecialBrand);
            TodaySpecialOnlyContainer.gameObject.SetActive(ViewModel.IsSpecialBrand);
            SpecialTitleLabel.text = ViewModel.SpecialTitle;
        });
    }

    /// <summary>
    /// Raises the previewing changed event.
    /// </summary>
    void OnPreviewingChanged()
    {
        // Outside the dressup view the item counts as not worn. Inside it, the dressup view model
        // is asked about this item's unlock type and id.
        bool isWearing = false;
        ViewModel.Update();
        if (ViewModel.IsInDressupView)
        {
            isWearing = ViewModel
                .getDressupViewModel()
                .IsWearing(
                    ViewModel.DressupItem,
                    ViewModel.DressupObject.UnlockType,
                    ViewModel.DressupObject.UnlockId
                );
        }

        bool toShow = (isWearing || ViewModel.IsPreviewing);
        // The UI is rebuilt only when the worn sprite's visibility would change. For example, if
        // the sprite is already active and toShow is true, nothing happens.
        if (WornSprite.gameObject.activeSelf != toShow)
        {
            UpdateUIBehaviour(isWearing || ViewModel.IsPreviewing);
            BottomTable.Reposition();
        }
    }

    /// <summary>
    /// Raises the wearing changed event.
    /// </summary>
    void OnWearingChanged()
    {
        // Unlike the previewing handler, this always refreshes the UI and repositions the table.
        var toShow = (ViewModel.IsWearing || ViewModel.IsPreviewing);
        UpdateUIBehaviour(toShow);
        BottomTable.Reposition();
    }

    private void UpdateUIBehaviour(bool isWearing = false)
    {
        // Info buttons appear only when tag info is unlocked, the item is sold and it is worn or
        // previewed. In every other case the info text is refreshed instead.
        bool multipleInfoTags = GameController.Instance.UserDataService.IsAssetTagInfoUnlocked && ViewModel.IsSold && isWearing;
        foreach (var btn in InfoButtons)
        {
            btn.gameObject.SetActive(multipleInfoTags);
        }
        if(!multipleInfoTags)
        {
            OnUpdateInfoChanged();
        }
        
        WornSprite.spriteName = ViewModel.IsSold && (ViewModel.getDressupViewModel()) != null ? "whitebox" : "none";
        WornSprite.gameObject.SetActive(isWearing);
        // For unsold items, wearing opens the info panel and not wearing closes it. Sold items
        // leave the panel as it is.
        if(!ViewModel.IsSold)
        {
            if(isWearing)
            {
                EnableInfo();
            }
            else
            {
                DisableInfo();
            }
        }
        IsCheckedWear = true;
    }

    private void OnStateChanged()
    {
        TodayOnlyContainer.SetActive(ViewModel.IsTodayOnly);
        OnSaleContainer.SetActive(!ViewModel.IsTodayOnly);
        // Both the current and the old price show the same currency sprite.
        CurrencyIcon.spriteName = GameController.Instance.GetCurrencySpriteName(ViewModel.CurrencyType);
        OldCurrencyIcon.spriteName = GameController.Instance.GetCurrencySpriteName(ViewModel.CurrencyType);

        BuyBtn.gameObject.SetActive(!ViewModel.IsSold);
        OldPriceContainer.SetActive(!ViewModel.IsSold);
        // The grid is repositioned after the old price container is toggled, so the layout closes
        // any gap.
        OldPriceGrid.Reposition();
        // The split sprite appears only for on-sale items in the dressup view.
        SplitSprite.gameObject.SetActive(ViewModel.IsInDressupView && !ViewModel.IsTodayOnly);
    }

    private void OnTodayOnlyCollectionSpriteNameChanged()
    {
        if (!string.IsNullOrEmpty(ViewModel.ItemCollectionThumbnail))
        {
            // With the aspect ratio free, MakePixelPerfect takes the native size. Switching to
            // height-based aspect and setting the height to 70 then scales the width in
            // proportion, so a 140x35 image becomes 280x70.
            TodayOnlyCollectionTexture.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            TodayOnlyCollectionTexture.MakePixelPerfect();
            TodayOnlyCollectionTexture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            TodayOnlyCollectionTexture.height = 70;
            TodayOnlyCollectionTexture.MarkAsChanged();
        }
    }

    private void OnOnSaleCollectionSpriteNameChanged()
    {
        if (!string.IsNullOrEmpty(ViewModel.ItemCollectionThumbnail))
        {
            // Same resize as the today-only texture, applied to the on-sale collection texture.
            OnSaleCollectionTexture.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            OnSaleCollectionTexture.MakePixelPerfect();
            OnSaleCollectionTexture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            OnSaleCollectionTexture.height = 70;
            OnSaleCollectionTexture.MarkAsChanged();
        }
    }

    private void OnUpdateInfoChanged()
    {
        // Both texts are cleared first, so no stale text remains when the item lookup fails.
        InfoText.text = string.Empty;
        InfoName.text = string.Empty;
        if(ViewModel.DressupObject != null)
        {
            InfoName.text = ViewModel.Name;

            var item = ViewModel.UserDataService.GetItem(ViewModel.DressupObject.GetItemId());

            UpdateInfoText(item);
        }
        else
        {
            Debug.LogError("DressupObject  is null");
        }
        // This flag is set even when DressupObject is null, which lets EnableInfo show an empty
        // panel.
        IsUpdatedInfo = true;
    }
#endregion

#region Function Control

	/// <summary>
    /// Disables the info.
    /// </summary>
    public void DisableInfo()
    {
        InfoContainer.SetActive(false);
        ViewModel.DressupObject.IsShowingInfo = false;

        // For an unsold item in the dressup view that is worn or previewed, closing the info also
        // runs the select-product command.
        if(!ViewModel.IsSold && ViewModel.getDressupViewModel() != null)
        {
            if (ViewModel.IsWearing || ViewModel.IsPreviewing)
            {
                ViewModel.SelectProductCommand.Execute();
            }
        }
    }
    
    private void UpdateInfoText(SellaZo.Models.DB.Item obj)
    {
        
        if(obj != null)
        {
            // Feature tag names from six ids and color tag names from three ids are joined by a
            // space and trimmed, so no stray space remains when either part is empty.
            InfoText.text = (ViewModel.UserDataService.GetFeatureTagNames(
            new [] {  obj.FeatureTagId1, obj.FeatureTagId2, obj.FeatureTagId3, obj.FeatureTagId4, obj.FeatureTagId5, obj.FeatureTagId6 }) + " " +
            ViewModel.UserDataService.GetColorTagNames(
            new [] {  obj.ColorTagId1, obj.ColorTagId2, obj.ColorTagId3 })).Trim();
        }
        else
        {
            // Pose and expression unlocks leave the info text empty and log nothing.
            if(ViewModel.DressupObject.UnlockType == SellaZo.Models.DB.UnlockTypeEnum.Pose ||
            ViewModel.DressupObject.UnlockType == SellaZo.Models.DB.UnlockTypeEnum.Expression)
            {
                
            }
            else
            {
                // For other unlock types a missing item hides every info button and closes the
                // panel.
                Debug.LogError("Item null");
                foreach (var btn in InfoButtons)
                {
                    btn.gameObject.SetActive(false);
                }
                DisableInfo();
            }
        }
    }

        /// <summary>
    /// Enables the info.
    /// </summary>
    public void EnableInfo()
    {
        // IsUpdatedInfo is also set by refreshes from UpdateUIBehaviour, so this gate depends
        // mostly on _InitedInfo.
        if(IsUpdatedInfo && _InitedInfo)
        {
            
            InfoContainer.SetActive(true);
            ViewModel.DressupObject.IsShowingInfo = true;
        }
        _InitedInfo = true;
        // The texts are refreshed after the panel is shown, so each call updates them.
        OnUpdateInfoChanged();
    }
    #endregion
}
