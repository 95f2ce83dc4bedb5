/*
 * Drives one collection cell by wiring its public widget fields to a DecorateElementViewModel with
 * MvvmCross bindings, set up inside Awake's delayed bind. Two weak subscriptions, on State and on
 * ShowUnlockButton, call hand-written handlers that switch groups of widgets on and off. Both
 * handlers also run once right after the bindings apply. The info panel is filled on demand:
 * EnableInfo reads the view model's displayObject, picks an UpdateInfoText overload by its runtime
 * type, and writes a name plus feature and color tag names before showing the container.
 */
using System;
using System.ComponentModel;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Views;
using SellaZo.Models;
using SellaZo.Models.DB;
using SellaZo.Services;
using SellaZo.Middlewares;
using UnityEngine;

public class DecorateElementView : BaseCollectionViewCell 
{
    /// <summary>
    /// Widget references that must be assigned before the delayed bind runs, because the bindings
    /// and the state handler dereference them without null checks.
    /// </summary>
    public UILabel QuantityLabel;
    public UILabel MaxQuantityLabel;
    public UILabel LockedLabel;
    public UILabel UniqueBoutiqueNameLabel;
    public UISprite FrameSprite;
    public UISprite SelectedSprite;
    public UISprite LockedSprite;
    public UISprite GemSprite;
    public UISprite CoinSprite;
    public UIButton FurnitureButton;
	public GameObject LockedGroup;
	public GameObject DownloadingGroup;
    public GameObject MaxQuantityGroup;
    public UITexture FurnitureTexture;
    public UISprite HiddenSprite;
    public UISprite ImageCollection;
    public UITexture TextureCollection;
    public UILabel CheatNameLevelLabel;

    public UIButton CloseInfoButton;
    public UIButton InfoButton;
    public GameObject InfoContainer;
    public UILabel InfoName;
    public UILabel InfoText;

    public UIButton ButtonUnlock;
    public UILabel LabelUnlockCost;
    public UISprite UnlockGemSprite;
    public UISprite UnlockCoinSprite;

    public UISprite ImageDesignHeader;
    public UISprite ImageDesignBg;
    public UISprite ImageCostBg;

    public UILabel BuyCostLabel;
    public UILabel ExistingCount;

    public GameObject TimeLimitedGroup;
    public UILabel TimeLimitedLabel;
    public UISprite NewItemSprite;

    /// <summary>
    /// Opaque gray with each channel at 71/255, about 0.278. It is swapped between the cost label
    /// text and the cost background by the CanBuy and NotDesigned states.
    /// </summary>
    public readonly Color BG_COLOR = new Color(71.0f/255.0f, 71.0f/255.0f, 71.0f/255.0f, 1.0f);

    /// <summary>
    /// OnUpdateInfoChanged sets this to true at its end and nothing resets it, so it is true after
    /// the first call.
    /// </summary>
    private bool IsUpdatedInfo = false;

   

    /// <summary>
    /// Hides the base property with a typed cast. A base view model of another type throws
    /// InvalidCastException on get, while null passes through as null.
    /// </summary>
    public new DecorateElementViewModel ViewModel
    {
        get { return (DecorateElementViewModel) base.ViewModel; }
        set { base.ViewModel = value; }
    }

    private void OnUpdateInfoChanged()
    {
        // Clearing first means a null or unsupported displayObject leaves both fields empty rather
        // than showing the previous item's text.
        InfoText.text = string.Empty;
        InfoName.text = string.Empty;

        if (ViewModel.displayObject != null)
        {
            if (ViewModel.displayObject is OmgWallpaper)
            {
                UpdateInfoText((OmgWallpaper)ViewModel.displayObject);
            }
            else if (ViewModel.displayObject is OmgFloorTile)
            {
                UpdateInfoText((OmgFloorTile)ViewModel.displayObject);
            }
            else if (ViewModel.displayObject is OmgDisplayFurniture)
            {
                UpdateInfoText((OmgDisplayFurniture)ViewModel.displayObject);
            }
            else
            {
                Debug.LogError("displayObject has not supported type");
            }
        }
        else
        {
            Debug.LogError("displayObject  is null");
        }

        // This runs on every path, including the two error branches, so EnableInfo still opens the
        // panel when the text was left empty.
        IsUpdatedInfo = true;
         
    }

    void UpdateInfoText(OmgDisplayFurniture obj)
    {
        InfoName.text = obj.FurnitureInfo.DisplayName;
        // Six feature tag ids and three color tag ids are turned into names and joined with a
        // space, then trimmed. For example, empty feature names and color names of "Red" give "
        // Red", which trims to "Red".
        InfoText.text = (ViewModel.UserDataService.GetFeatureTagNames(new Int32[]
        {
            obj.FurnitureInfo.FeatureTagId1,
            obj.FurnitureInfo.FeatureTagId2,
            obj.FurnitureInfo.FeatureTagId3,
            obj.FurnitureInfo.FeatureTagId4,
            obj.FurnitureInfo.FeatureTagId5,
            obj.FurnitureInfo.FeatureTagId6,
        })
        + " " +
        ViewModel.UserDataService.GetColorTagNames(new Int32[]
        {
            obj.FurnitureInfo.ColorTagId1,
            obj.FurnitureInfo.ColorTagId2,
            obj.FurnitureInfo.ColorTagId3
        })).Trim();
    }

    void UpdateInfoText(OmgWallpaper obj)
    {
        InfoName.text = obj.Wallpaper.DisplayName;
        // Same layout as the furniture overload, but the wallpaper and floor tile overloads reach
        // the service through GameController.Instance rather than through the view model.
        InfoText.text = (GameController.Instance.UserDataService.GetFeatureTagNames(new Int32[]
        {
        
            obj.Wallpaper.FeatureTagId1,
            obj.Wallpaper.FeatureTagId2,
            obj.Wallpaper.FeatureTagId3,
            obj.Wallpaper.FeatureTagId4,
            obj.Wallpaper.FeatureTagId5,
            obj.Wallpaper.FeatureTagId6,
            
        })
        + " " +
        GameController.Instance.UserDataService.GetColorTagNames(new Int32[]
        {
        
            obj.Wallpaper.ColorTagId1,
            obj.Wallpaper.ColorTagId2,
            obj.Wallpaper.ColorTagId3
        })).Trim();
    }

    void UpdateInfoText(OmgFloorTile obj)
    {
        InfoName.text = obj.FloorTile.DisplayName;
        InfoText.text = (GameController.Instance.UserDataService.GetFeatureTagNames(new Int32[]
        {
        
            obj.FloorTile.FeatureTagId1,
            obj.FloorTile.FeatureTagId2,
            obj.FloorTile.FeatureTagId3,
            obj.FloorTile.FeatureTagId4,
            obj.FloorTile.FeatureTagId5,
            obj.FloorTile.FeatureTagId6,
            
        })
        + " " +
        GameController.Instance.UserDataService.GetColorTagNames(new Int32[]
        {
        
            obj.FloorTile.ColorTagId1,
            obj.FloorTile.ColorTagId2,
            obj.FloorTile.ColorTagId3
        })).Trim();
    }

    public void DisableInfo()
    {
        InfoContainer.SetActive(false);
    }

    public void EnableInfo()
    {
        // The text is filled first, so every call, the first included, shows the panel with it.
        OnUpdateInfoChanged();
        if (IsUpdatedInfo)
        {
            InfoContainer.SetActive(true);
        }
            
           
        
    }

    protected override void Awake()
    {
        base.Awake();
        this.DelayBind(() =>
        {
            var set = this.CreateBindingSet<DecorateElementView, DecorateElementViewModel>();
            // The bindings only push view-model values into widgets. Which widgets are visible per
            // state is decided by OnStateChanged instead.
            set.Bind(QuantityLabel).To(vm => vm.StockAvailable);   

            set.Bind(BuyCostLabel).To(vm => vm.Cost);
            set.Bind(GemSprite.gameObject).For("active").To(vm => vm.IsGemItem);
            // The Not converter inverts IsGemItem, so exactly one of the gem and coin sprites is
            // active. The selected and frame sprites and the two unlock currency sprites are
            // paired in the same way.
            set.Bind(CoinSprite.gameObject).For("active").To(vm => vm.IsGemItem).WithConversion(SellaZo.Middlewares.Converters.Not, null);
            set.Bind(SelectedSprite.gameObject).For("active").To(vm => vm.IsSelected);
            set.Bind(FrameSprite.gameObject).For("active").To(vm => vm.IsSelected).WithConversion(SellaZo.Middlewares.Converters.Not, null);
            set.Bind(LockedLabel).To(vm => vm.LockMessage);

            set.Bind(UnlockGemSprite.gameObject).For("active").To(vm => vm.IsGemUnlockItem);
            set.Bind(UnlockCoinSprite.gameObject).For("active").To(vm => vm.IsGemUnlockItem).WithConversion(SellaZo.Middlewares.Converters.Not, null);

            set.Bind(UniqueBoutiqueNameLabel).To(vm => vm.UniqueboutiqueName);

            set.Bind(FurnitureTexture).To(vm => vm.Thumbnail);

            set.Bind(ExistingCount.gameObject).For("active").To(vm => vm.IsExistingCountShow);
            // The format string is passed as the converter parameter, and the label's visibility
            // is bound on its own through IsExistingCountShow.
            set.Bind(ExistingCount).To(vm => vm.ExistingCount).WithConversion(SellaZo.Middlewares.Converters.QtyTextConverter, "Qty x{0}");

            set.Bind(FurnitureButton).To(vm => vm.OnSelectedCommand);

            set.Bind(ButtonUnlock.gameObject).For("active").To(vm => vm.ShowUnlockButton);
            set.Bind(ButtonUnlock).To(vm => vm.UnlockCommand);

            set.Bind(LabelUnlockCost).To(vm => vm.UnlockCost);

            set.Bind(TextureCollection).To(vm => vm.CollectionSpriteName);

            set.Bind(TimeLimitedGroup.gameObject).For("active").To(vm => vm.IsTimeLimited);

            set.Bind(NewItemSprite.gameObject).For("active").To(vm => vm.IsNewItem);

            // This binds through a nested path on the view model's service, so the cheat label's
            // visibility follows the user's IsCheating flag.
            set.Bind(CheatNameLevelLabel.gameObject).For("active").To(vm => vm.UserDataService.UserData.IsCheating);
            set.Bind(CheatNameLevelLabel).To(vm => vm.CheatInfo);

            set.Apply();

            // Handing the weak subscriptions to AddDisposable ties their lifetime to the cell's
            // disposables.
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.State, OnStateChanged));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ShowUnlockButton, (sender, e) => OnShowUnlockButtonChanged()));

            // Set once from a static value and not bound, so later changes to it are not shown.
            TimeLimitedLabel.text = UserDataService.TimeLimitedLabel;

            // The panel starts closed each time the delayed bind runs. It is reopened only through
            // EnableInfo.
            InfoContainer.SetActive(false);
            // The subscriptions only fire on later changes, so the info button's and the groups'
            // starting states are applied here by hand.
            OnShowUnlockButtonChanged();
            OnStateChanged(ViewModel, null);
        });
    }
    
    
    public void OnUnlockChange()
    {
        NewItemSprite.color = Color.red;
    }

    private void OnShowUnlockButtonChanged()
    {
        // While asset tag info is locked, the info button stays hidden whatever ShowUnlockButton
        // says. In that case this method does not close the container.
        if (!GameController.Instance.UserDataService.IsAssetTagInfoUnlocked)
        {
            InfoButton.gameObject.SetActive(false);

        }
        else
        {
            // When unlocked, the info button tracks ShowUnlockButton. If the button is hidden, the
            // panel is closed too, so it cannot stay open without a way to reach it.
            InfoButton.gameObject.SetActive(ViewModel.ShowUnlockButton);

            if (!ViewModel.ShowUnlockButton)
            {
                InfoContainer.SetActive(false);
            }
        }
       
    }

    public void OnStateChanged(object sender, PropertyChangedEventArgs e)
    {
		// Reset first so that every state except Hidden ends with the downloading group off.
		// Hidden sets it again itself. A State value not listed below leaves all the other widgets
		// as they were.
		DownloadingGroup.gameObject.SetActive (false);

		switch (ViewModel.State)
        {
            case DecorateElementState.CanBuy:
                BuyCostLabel.gameObject.SetActive(true);
                QuantityLabel.gameObject.SetActive(false);
                MaxQuantityGroup.SetActive(false);
                LockedGroup.SetActive(false);
                HiddenSprite.gameObject.SetActive(false);
                FurnitureTexture.gameObject.SetActive(true);

                ImageDesignHeader.gameObject.SetActive(false);
                ImageDesignBg.gameObject.SetActive(false);

                // Only CanBuy and NotDesigned set these two colors. Other states keep whichever
                // colors were set last, while usually hiding the cost label.
                BuyCostLabel.color = BG_COLOR;
                ImageCostBg.color = Color.white;
                break;
            case DecorateElementState.MaxQuantity:
                BuyCostLabel.gameObject.SetActive(false);
                QuantityLabel.gameObject.SetActive(false);
                MaxQuantityGroup.SetActive(true);
				LockedGroup.SetActive(false);
                HiddenSprite.gameObject.SetActive(false);
                FurnitureTexture.gameObject.SetActive(true);

                ImageDesignHeader.gameObject.SetActive(false);
                ImageDesignBg.gameObject.SetActive(false);
            
                break;
            case DecorateElementState.HaveStock:
                BuyCostLabel.gameObject.SetActive(false);
                QuantityLabel.gameObject.SetActive(true);
                MaxQuantityGroup.SetActive(false);
                LockedGroup.SetActive(false);
                HiddenSprite.gameObject.SetActive(false);
                FurnitureTexture.gameObject.SetActive(true);

                ImageDesignHeader.gameObject.SetActive(false);
                ImageDesignBg.gameObject.SetActive(false);
                break;
            case DecorateElementState.Locked:
                BuyCostLabel.gameObject.SetActive(false);
                QuantityLabel.gameObject.SetActive(false);
                MaxQuantityGroup.SetActive(false);
                LockedGroup.SetActive(true);
                HiddenSprite.gameObject.SetActive(false);
                FurnitureTexture.gameObject.SetActive(true);

                ImageDesignHeader.gameObject.SetActive(false);
                ImageDesignBg.gameObject.SetActive(false);
                 
                break;

			case DecorateElementState.NotDesigned:
                BuyCostLabel.gameObject.SetActive(true);
                QuantityLabel.gameObject.SetActive(false);
                MaxQuantityGroup.SetActive(false);
                LockedGroup.SetActive(false);
                HiddenSprite.gameObject.SetActive(false);
                FurnitureTexture.gameObject.SetActive(true);

                // NotDesigned is the only state that shows the design header and background, and
                // it inverts the CanBuy colors: white text on a gray cost background.
                ImageDesignHeader.gameObject.SetActive(true);
                ImageDesignBg.gameObject.SetActive(true);

                BuyCostLabel.color = Color.white;
                ImageCostBg.color = BG_COLOR;


			break;

		case DecorateElementState.Designed:
				BuyCostLabel.gameObject.SetActive(false);
				QuantityLabel.gameObject.SetActive(false);
				MaxQuantityGroup.SetActive(false);
				LockedGroup.SetActive(false);
				HiddenSprite.gameObject.SetActive(false);
				FurnitureTexture.gameObject.SetActive(true);

                ImageDesignHeader.gameObject.SetActive(false);
                ImageDesignBg.gameObject.SetActive(false);
			break;

            case DecorateElementState.Hidden:
                    BuyCostLabel.gameObject.SetActive(false);
                    QuantityLabel.gameObject.SetActive(false);
                    MaxQuantityGroup.SetActive(false);
                	// IsDownloading is read only when this handler runs, and the handler is
                	// subscribed to State alone. A download flag change without a State change
                	// therefore does not swap the locked and downloading groups.
                	if(!ViewModel.IsDownloading){
                		LockedGroup.gameObject.SetActive(true);
                		DownloadingGroup.gameObject.SetActive(false);
                	}else{
                		LockedGroup.gameObject.SetActive(false);
                		DownloadingGroup.gameObject.SetActive(true);
                	}
                    // Hidden is the only state that shows the placeholder sprite and hides the
                    // furniture texture. Every other state does the opposite.
                    HiddenSprite.gameObject.SetActive(true);
                    FurnitureTexture.gameObject.SetActive(false);

                    ImageDesignHeader.gameObject.SetActive(false);
                    ImageDesignBg.gameObject.SetActive(false);
				break;
        }
    }

    /// <summary>
    /// No resources of its own are released here. The subscriptions handed to AddDisposable are
    /// left to the base disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
        }

        base.Dispose(disposing);
    }
}
