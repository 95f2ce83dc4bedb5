/*
 * Shows one product as a collection cell bound to a ProductElementViewModel, covering its
 * thumbnail, cost, lock, unlock buttons, new and time-limited markers, and a quest-event
 * countdown. Awake hands its setup to DelayBind, which binds the widgets, weakly subscribes
 * handlers to view model properties, hides the info panel, info button and downloading container,
 * and runs the collection-image and quest-event handlers once. Later property changes drive
 * OnStateChanged, which picks the widgets shown for each ProductState, and OnIsSelectedChanged,
 * which controls the info button. EnableInfo fills the info panel on demand from the user data
 * service's tag names. While a quest event applies, a tick action keyed by this cell's GUID
 * refreshes the countdown, and it is removed when the event ends or the object is destroyed.
 */
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;
using EvdaFen;
using System;
using EvdaFen.Threading;
using SellaZo.Models.DB;
using UnityEngine;

public class ProductElementView : BaseCollectionViewCell<ProductElementViewModel> {
    /// <summary>
    /// Text copies of the view model's state and its product's item id, written at the end of each
    /// OnStateChanged.
    /// </summary>
    public string State;
    public string ItemId;

    public UITexture TextureProductThumbnail;

    public UILabel LabelUniqueBoutiqueName;

    public UIButton ButtonSelect;
    public UISprite ImageSelected;

    public UISprite ImageDesignHeader;
    public UISprite ImageDesignBg;
    public UISprite ImageCostBg;
    public UISprite ImageCostCurrency;
    public UILabel LabelCost;


    public UISprite ImageLock;
    public UILabel LabelLockMessage;
    public UILabel LabelTimeOnRack;

    public UIButton ButtonVipUnlock;

    public UIButton ButtonUnlock;
    public UILabel LabelUnlockCostGems;

    public UISprite ImageQuestiion;

    public UITexture ImageCollection;

    public UIButton InfoButton;
    public GameObject InfoContainer;
    public UILabel InfoName;
    public UILabel InfoText;
    /// <summary>
    /// Set to true by every run of OnUpdateInfoChanged, whether or not a product was present, and
    /// never set back to false.
    /// </summary>
    private bool IsUpdatedInfo = false;
    public GameObject DownloadingContainer;

    public UILabel CheatNameLevelLabel;

    public UISprite ImageTimeIcon;
    public GameObject TimeLimitedGroup;
    public GameObject DesignTimeLimitedGroup;
    public GameObject DesignNewItemGroup;
    public UILabel TimeLimitedLabel;
    public UILabel SelectTimeLimitedLabel;
    public UISprite NewItemSprite;

    public GameObject QuestEventLimitedGroup;
    public UILabel QuestEventTimer;

    /// <summary>
    /// Dark grey that trades places with white between the cost label and its background in the
    /// NotDesigned and Designed states.
    /// </summary>
    public readonly Color BG_COLOR = new Color(0.2784f, 0.2784f, 0.2784f, 1.0f);

    /// <summary>
    /// Random GUID assigned in Awake that keys this cell's game tick action, so each instance adds
    /// and removes only its own entry.
    /// </summary>
    public string ID;

    /// <summary>
    /// Both labels are cleared first, so a null product leaves them empty instead of showing the
    /// text of a previously bound product.
    /// </summary>
    private void OnUpdateInfoChanged()
    {
        InfoText.text = string.Empty;
        InfoName.text = string.Empty;
        if (ViewModel.Product != null)
        {
            InfoName.text = ViewModel.Product.Name;
            Item item = ViewModel.UserDataService.GetItem(ViewModel.Product.GetItemId());
            Props props = null;
            // Props are looked up only for categories 51 to 70 other than 59, so 55 fetches them,
            // while 59 or 71 passes null and relies on the item alone.
            if (ViewModel.Product.CategoryId >= 51
                && ViewModel.Product.CategoryId <= 70
                && ViewModel.Product.CategoryId != 59)
            {
                props = ViewModel.UserDataService.GetProps(ViewModel.Product.PropsId);
            }
            UpdateInfoText(item, props);
        }
        else
        {
                Debug.LogError("Product  is null");
        }
        IsUpdatedInfo = true;
    }

    /// <summary>
    /// An item takes precedence over props. Feature tag names and color tag names are joined with
    /// one space and trimmed, so an empty half leaves no stray space. With neither an item nor
    /// props, the info button and panel are hidden.
    /// </summary>
    private void UpdateInfoText(Item obj, Props props)
    {
        
        if (obj != null)
        {
            InfoText.text = (ViewModel.UserDataService.GetFeatureTagNames(new int[]
            {
                obj.FeatureTagId1,
                obj.FeatureTagId2,
                obj.FeatureTagId3,
                obj.FeatureTagId4,
                obj.FeatureTagId5,
                obj.FeatureTagId6
            })
                + " "
                + ViewModel.UserDataService.GetColorTagNames(new int[]
            {
                obj.ColorTagId1,
                obj.ColorTagId2,
                obj.ColorTagId3
            })).Trim();
        }
        else if (props != null)
        {
            InfoText.text = (ViewModel.UserDataService.GetFeatureTagNames(new int[]
            {
                props.FeatureTagId1,
                props.FeatureTagId2,
                props.FeatureTagId3,
                props.FeatureTagId4,
                props.FeatureTagId5,
                props.FeatureTagId6
            })
                + " "
                + ViewModel.UserDataService.GetColorTagNames(new int[]
            {
                props.ColorTagId1,
                props.ColorTagId2,
                props.ColorTagId3
            })).Trim();
        }
        else
        {
            Debug.LogError("Item null");
            InfoButton.gameObject.SetActive(false);
            DisableInfo();
        }
        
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
            InfoContainer.SetActive(true);
    }
    /// <summary>
    /// ID is created before DelayBind, so it exists before any tick action can be registered. The
    /// DelayBind lambda runs once a view model is attached, so everything that reads ViewModel is
    /// deferred until then.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        ID = System.Guid.NewGuid().ToString();
        //set up bindings
        this.DelayBind(() => {
            // Subscribed before the bindings are applied, so the first sprite name set by the
            // CollectionSpriteName binding already triggers the resize.
            ImageCollection.onChange += OnImageCollectionChange;

            var set = this.CreateBindingSet<ProductElementView, ProductElementViewModel>();

            // Cost and unlock cost are boxed to object because the bound labels expect object
            // values, and the "{0}" format turns the number into plain text.
            set.Bind(LabelCost).To(vm => (object) vm.OrderCost).WithConversion(Converters.StringFormat, "{0}");

            set.Bind(LabelTimeOnRack).To(vm => (object) vm.OrderTime)
                .WithConversion(Converters.TimerText, TimerType.None);

            set.Bind(ButtonSelect).To(vm => vm.SelectAssetCommand);
            set.Bind(TextureProductThumbnail).To(vm => vm.Thumbnail);

            set.Bind(LabelLockMessage).To(vm => vm.LockMessage);
            set.Bind(LabelUniqueBoutiqueName).To(vm => vm.UniqueboutiqueName);
            set.Bind(ImageSelected.gameObject).For(x => x.active).To(vm => vm.IsSelected);

            set.Bind(ImageCostCurrency).For(s => s.spriteName).To(vm => vm.CostCurrency);

            set.Bind(ButtonVipUnlock.gameObject).For(x => x.active).To(vm => vm.ShowVipUnlockButton);
            set.Bind(ButtonVipUnlock).To(vm => vm.ShowVipPanelCommand);

            set.Bind(ButtonUnlock).To(vm => vm.UnlockWithGemsCommand);
            set.Bind(LabelUnlockCostGems).To(vm => (object) vm.UnlockWithGemsCost);
            set.Bind(ButtonUnlock.gameObject).For(x => x.active).To(vm => vm.ShowUnlockWithGemsButton);

            set.Bind(ImageCollection).To(vm => vm.CollectionSpriteName);
            set.Bind(DownloadingContainer.gameObject).For(x => x.active).To(vm => vm.IsDownloading);

            //New item indicator
            set.Bind(NewItemSprite.gameObject).For(x => x.active).To(vm => vm.IsNewItem);
            set.Bind(DesignNewItemGroup.gameObject).For(x => x.active).To(vm => vm.IsDesignNewItem);

            //Time limited item indicator
            set.Bind(TimeLimitedGroup.gameObject).For(x => x.active).To(vm => vm.IsTimeLimited);
            set.Bind(DesignTimeLimitedGroup.gameObject).For(x => x.active).To(vm => vm.IsDesignTimeLimited);

            //Cheat info
            set.Bind(CheatNameLevelLabel.gameObject).For(x => x.active).To(vm => vm.UserDataService.UserData.IsCheating);
            set.Bind(CheatNameLevelLabel).To(vm => vm.CheatInfo);

            // These are weak subscriptions, so the view model does not hold this cell alive. Each
            // one is registered with AddDisposable.
            AddDisposable(
                ViewModel.WeakSubscribe(() => ViewModel.IsTimeLimited, (s, e) => { OnTimeLimitedChange(); }));

            //Item lock/unlock
            AddDisposable(
                ViewModel.WeakSubscribe(() => ViewModel.Locked, (s, e) => { OnUnlockChange(); }));

            // Apply starts all bindings declared on the set. The weak subscriptions above are
            // independent of it.
            set.Apply();

            // Both time-limited labels show the same shared text, set once and not bound.
            TimeLimitedLabel.text = UserDataService.TimeLimitedLabel;
            SelectTimeLimitedLabel.text = UserDataService.TimeLimitedLabel;

            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.State, OnStateChanged));
            // Both unlock-button flags go to the same handler, so info button visibility follows
            // whichever of them changes.
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ShowUnlockWithGemsButton, OnIsSelectedChanged));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ShowVipUnlockButton, OnIsSelectedChanged));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.Thumbnail, OnThumbnailChanged));

            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.IsQuestEventLimited, OnQuestEventLimitedChanged));

            // The info panel, info button and downloading container start hidden. Later view model
            // changes decide whether they appear.
            InfoContainer.SetActive(false);
            InfoButton.gameObject.SetActive(false);
            DownloadingContainer.SetActive(false);

            if (ImageTimeIcon != null)
            {
                ImageTimeIcon.UpdateAnchors();
            }
            // Both handlers are run once so the starting collection image size and quest-event
            // state take effect without waiting for a change event.
            OnImageCollectionChange();
            OnQuestEventLimitedChanged(null, null);
        });
    }

    /// <summary>
    /// The countdown group follows IsQuestEventLimited. When it is true, the tick action is added
    /// and OnGameTicks is called at once so the timer has text before the first tick.
    /// </summary>
    private void OnQuestEventLimitedChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        QuestEventLimitedGroup.SetActive(ViewModel.IsQuestEventLimited);

        if (ViewModel.IsQuestEventLimited)
        {
            GameController.Instance.AddGameTickAction("ProductElementView:" + this.ID, OnGameTicks);

            this.OnGameTicks(GameTime.Time);
        } else
        {
            GameController.Instance.RemoveGameTickAction("ProductElementView:" + this.ID);
        }
    }

    /// <summary>
    /// Removes this cell's tick action so the game controller no longer calls OnGameTicks on a
    /// destroyed cell.
    /// </summary>
    protected override void OnDestroy()
    {
        GameController.Instance.RemoveGameTickAction("ProductElementView:" + this.ID);
    }

    private void OnGameTicks(float gameTime)
    {
        try
        {
            // Current time is the session start in UTC plus elapsed game seconds plus paused
            // seconds. For example, a start of 12:00:00 with gameTime 300 and 60 paused seconds
            // gives 12:06:00, and an end time of 13:06:00 leaves one hour, shown as "1h".
            TimeSpan duration = ViewModel.QuestEventEndTime.Subtract(GameController.Instance.StartGameTimeInUTC.AddSeconds(gameTime).AddSeconds(GameTime.TotalPausedGameTimeWithinSession));
            // At zero or fewer seconds the text switches to "Expiring soon!" and the group is left
            // visible. Any exception in this method is logged as a warning and not rethrown.
            if (duration.TotalSeconds>0)
            {
                // The group is activated only when it is inactive, so an active group is not set
                // again on every tick.
                if (!QuestEventLimitedGroup.activeSelf)
                    QuestEventLimitedGroup.SetActive(true);
                // Days hide minutes and seconds show only under an hour. For example, 1d 5h 30m gives
                // "1d5h", 2h 15m 40s gives "2h15m", and 3m 20s gives "3m20s".
                QuestEventTimer.text =
                  (duration.Days > 0 ? string.Format("{0}d", duration.Days) : string.Empty)
                  + (duration.Hours > 0 ? string.Format("{0}h", duration.Hours) : string.Empty)
                  + ((duration.Days == 0 && duration.Minutes > 0) ? string.Format("{0}m", duration.Minutes) : string.Empty)
                  + ((duration.Days == 0 && duration.Hours == 0 && duration.Seconds > 0) ? string.Format("{0}s", duration.Seconds) : string.Empty)
                  ;
            }
            else QuestEventTimer.text = "Expiring soon!";
        } catch (Exception e) { GameController.Instance.LogWarning(e.ToString()); }
    }

    /// <summary>
    /// MakePixelPerfect runs with a free aspect ratio to get the sprite's native size. The ratio is
    /// then locked to height, so setting the height scales the width to match. The height starts at
    /// 70 and shrinks by the fraction of width over 140. For example, a width of 175 gives a ratio
    /// of 0.25 and a height of 70 - 17 = 53. A width of 280 or more gives zero or less.
    /// </summary>
    private void OnImageCollectionChange()
    {
        if (!string.IsNullOrEmpty(ViewModel.CollectionSpriteName))
        {
            ImageCollection.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            ImageCollection.MakePixelPerfect();
            ImageCollection.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            int missingHeight = 70;
            if (ImageCollection.width > 140)
            {
                float ratio = (ImageCollection.width / 140f) - 1;
                missingHeight -= (int)(missingHeight * ratio);
            }
            ImageCollection.height = missingHeight;
            ImageCollection.MarkAsChanged();
        }
    }

    /// <summary>
    /// The label shows only in the NotDesigned or None state. When neither time-limit flag is set,
    /// the label keeps its current visibility. This runs only on IsTimeLimited changes, not on
    /// State or IsDesignTimeLimited.
    /// </summary>
    public void OnTimeLimitedChange()
    {
        if (ViewModel.IsTimeLimited || ViewModel.IsDesignTimeLimited)
        {
            if (ViewModel.State == ProductElementViewModel.ProductState.NotDesigned ||
                ViewModel.State == ProductElementViewModel.ProductState.None)
            {
                TimeLimitedLabel.gameObject.SetActive(true);
            }
            else
            {
                TimeLimitedLabel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The new-item sprite is tinted light grey while the product is locked and red once it is
    /// unlocked.
    /// </summary>
    public void OnUnlockChange()
    {
        if(ViewModel.Locked)
        {
            NewItemSprite.color = new Color(0.8666667f, 0.8666667f, 0.8666667f);
        } else
        {
            NewItemSprite.color = Color.red;
        }
    }

    /// <summary>
    /// The anchor refresh is queued through UIThreadDispatcher to run on the main thread, whatever
    /// thread raised the thumbnail change.
    /// </summary>
    private void OnThumbnailChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
        {
            if (ImageTimeIcon != null)
            {
                ImageTimeIcon.UpdateAnchors();
            }
        });
    }

    /// <summary>
    /// The info button appears only when an unlock button is shown, asset tag info is unlocked and
    /// the state is Locked. With neither unlock button shown, the info panel is also closed.
    /// </summary>
    private void OnIsSelectedChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        InfoButton.gameObject.SetActive(false);
        if (ViewModel.ShowUnlockWithGemsButton || ViewModel.ShowVipUnlockButton)
        {
            if (!GameController.Instance.UserDataService.IsAssetTagInfoUnlocked)
            {
                InfoButton.gameObject.SetActive(false);
            }
            else
            {
                InfoButton.gameObject.SetActive(ViewModel.State == ProductElementViewModel.ProductState.Locked);
            }
        }
        else
        {
            DisableInfo();
        }   
    }

    /// <summary>
    /// Every case sets the same group of widgets, so the result does not depend on the previous
    /// state. ProductState.None has no case and leaves the widgets as they were, but the steps
    /// after the switch still run.
    /// </summary>
    public void OnStateChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        switch (ViewModel.State)
        {
            case ProductElementViewModel.ProductState.Locked:
                ImageDesignHeader.gameObject.SetActive(false);
                ImageDesignBg.gameObject.SetActive(true);

                ImageLock.gameObject.SetActive(true);
                LabelTimeOnRack.gameObject.SetActive(false);
                LabelCost.gameObject.SetActive(false);

                ImageQuestiion.gameObject.SetActive(false);
                TextureProductThumbnail.gameObject.SetActive(true);
                break;

            case ProductElementViewModel.ProductState.NotDesigned:
                ImageDesignHeader.gameObject.SetActive(true);
                ImageDesignBg.gameObject.SetActive(true);

                ImageLock.gameObject.SetActive(false);
                LabelTimeOnRack.gameObject.SetActive(false);
                LabelCost.gameObject.SetActive(true);
                // NotDesigned draws white cost text on the dark background, and Designed swaps the
                // two colors.
                LabelCost.color = Color.white;
                ImageCostBg.color = BG_COLOR;

                ImageQuestiion.gameObject.SetActive(false);
                TextureProductThumbnail.gameObject.SetActive(true);
                break;

            case ProductElementViewModel.ProductState.Designed:
                ImageDesignHeader.gameObject.SetActive(false);
                ImageDesignBg.gameObject.SetActive(false);

                ImageLock.gameObject.SetActive(false);
                LabelTimeOnRack.gameObject.SetActive(true);
                LabelCost.gameObject.SetActive(true);
                LabelCost.color = BG_COLOR;
                ImageCostBg.color = Color.white;

                ImageQuestiion.gameObject.SetActive(false);
                TextureProductThumbnail.gameObject.SetActive(true);
                break;

            case ProductElementViewModel.ProductState.Hidden:
                ImageDesignHeader.gameObject.SetActive(false);
                ImageDesignBg.gameObject.SetActive(true);
                // A hidden product shows the lock only while it is not downloading, so the lock
                // and the downloading container are not shown together.
                if (!ViewModel.IsDownloading)
                {
                    ImageLock.gameObject.SetActive(true);
                }
                else
                {
                    ImageLock.gameObject.SetActive(false);
                }
                LabelTimeOnRack.gameObject.SetActive(false);
                LabelCost.gameObject.SetActive(false);

                ImageQuestiion.gameObject.SetActive(true);
                TextureProductThumbnail.gameObject.SetActive(false);
                break;
        }
        // The collection image is resized and the time icon re-anchored after each state change,
        // because the widgets shown around them may have changed.
        OnImageCollectionChange();
        if (ImageTimeIcon != null)
        {
            ImageTimeIcon.UpdateAnchors();
        }
        State = ViewModel.State.ToString();
        ItemId = ViewModel.Product.ItemId.ToString();
    }
}
