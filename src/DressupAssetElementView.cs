/*
 * Drives one cell of a dressup asset list: it shows a DressupElementViewModel's thumbnail, name,
 * lock and unlock buttons, badges, an info panel and a quest-event countdown. Awake defers all
 * binding until the view model is present, then binds widgets and weakly subscribes to view-model
 * properties, so each change re-runs a handler. OnRefreshChange syncs most widget visibility and
 * then calls OnStateChanged, which sets info-button visibility and the itemUsed flag that gates
 * info-button clicks. Update polls every frame for the thumbnail texture to toggle a loading icon
 * and fade the image in. The quest timer is a game-tick action keyed by a per-instance GUID and
 * removed on destroy or when the flag clears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using EvdaFen;

using Cirrious.MvvmCross.BindingEx.Unity;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.WeakSubscription;

using DG.Tweening;

using SellaZo.Models.DB;

/// <summary>
/// Handlers read ViewModel without null checks, so they depend on the view model already being set
/// when they run.
/// </summary>
public class DressupAssetElementView : BaseCollectionViewCell<DressupElementViewModel>
{
	/// <summary>
	/// Written only by OnRefreshChange, and only when DressupObject is non-null, so otherwise it
	/// keeps its earlier value.
	/// </summary>
	public int ItemId;
	public bool remove;
	public GameObject DressupAssetElementViewObject;
	public GameObject ForRightArrowObject;
	public GameObject ForLeftArrowObject;
	public GameObject ItemTextureContainer;

	public UISprite LockedSprite;
	public UIButton AssetButton;
	public GameObject LockedContainer;
	public GameObject NeverOrderedContainer;
	public UISprite WornSprite;
	public UISprite FrameSprite;
	public UISprite NameBgSprite;
	public UILabel AssetNameLabel;
	public UILabel LockedLabel;
	public UITexture ItemTexture;
	public UIButton UnlockButton;
    public UIButton VipUnlockButton;
    public UIButton VideoUnlockButton;
	public UILabel UnlockCost;
	public UISprite UnlockCostCurrencySprite;
	public UILabel UnlockButtonLabel;
	public UISprite ImageDesignHeader;
	public UISprite ImageHidden;
	public UITexture ImageCollection;

	public UILabel CheatNameLevelLabel;

	public UIButton CloseInfoButton;
	public UIButton InfoButton;
	public GameObject InfoContainer;
	public UILabel InfoName;
	public UILabel InfoText;

    public GameObject TimeLimitedGroup;
    public GameObject DesignTimeLimitedGroup;
    public GameObject DesignNewItemGroup;
	public UISprite NewItemSprite;
    public UILabel TimeLimitedLabel;
    public UILabel DesignTimeLimitedLabel;

	/// <summary>
	/// Set true at the end of OnUpdateInfoChanged and never cleared in this class.
	/// </summary>
	private bool IsUpdatedInfo = false;

	public GameObject DownloadingContainer;

	public UIWidget LockedContainerWidget;
	public UIWidget DownloadingContainerWidget;
	public UIWidget NeverOrderedContainerWidget;
    public UIWidget TimeLimitedGroupWidget;
    public UIWidget DesignTimeLimitedGroupWidget;
    public UIWidget DesignNewItemGroupWidget;

	public GameObject LoadingIcon;
	public UILabel LoadingText;
	public UILabel TagText;
	public UIButton CountdownTimerButton;

	public GameObject DiscountContainer;
	public UILabel DiscountLabel;

	/// <summary>
	/// Starts false, so info-button clicks do nothing until OnStateChanged finds a qualifying
	/// contest item.
	/// </summary>
	private bool itemUsed;

	/// <summary>
	/// Base colours of the unlock button; OnRefreshChange derives the hover and pressed tints by
	/// adding offsets to them.
	/// </summary>
	public Color NormalColor;
	public Color DailySpecialColor;

	public GameObject QuestEventLimitedGroup;
	public UILabel QuestEventTimer;
	/// <summary>
	/// GUID made in Awake; "DressupAssetElementView:" + ID is the tick-action key, so each cell
	/// registers and removes only its own action.
	/// </summary>
	public string ID;

	/// <summary>
	/// Acts only when the icon's state disagrees with whether a texture is present, so the fade-in
	/// starts once per change and not every frame.
	/// </summary>
	public void Update()
	{
		bool loadingIconState = (ItemTexture.mainTexture == null);

		if (LoadingIcon.activeSelf != loadingIconState)
		{
			if (loadingIconState)
			{
				// Loading text is grey normally and white while the never-ordered overlay is
				// shown.
				if (!ViewModel.DisplayNeverOrdered)
				{
					LoadingText.color = Color.grey;
				}
				else
				{
					LoadingText.color = Color.white;
				}
				// Alpha 0 hides the texture so the later tween fades in from nothing.
				ItemTexture.alpha = 0f;
			}
			else
			{
				if (ViewModel.DressupObject != null)
				{
					// Resizes the widget to the texture's native size; skipped when there is no
					// DressupObject.
					ItemTexture.MakePixelPerfect();
				}
				// Tweens alpha from its current value to 1 over 0.2 s at linear speed.
				DOTween.To(() => ItemTexture.alpha, x => ItemTexture.alpha = x, 1, 0.2f).SetEase(Ease.Linear).Play();
			}
			LoadingIcon.SetActive(loadingIconState);
		}
	}

	private void OnUpdateInfoChanged()
	{
		// Clearing both labels first means a missing object leaves them empty rather than showing
		// the previous item's text.
		InfoText.text = string.Empty;
		InfoName.text = string.Empty;
		if (ViewModel.DressupObject != null)
		{
			InfoName.text = ViewModel.Name;
			// The Item lookup may return null; UpdateInfoText handles that case.
			Item dressupItem = ViewModel.UserDataService.GetItem(ViewModel.DressupObject.GetItemId());
			UpdateInfoText(dressupItem);
		}
		else
		{
			Debug.LogError("DressupObject  is null");
		}
		// Set even when DressupObject is null, so EnableInfo still opens the panel.
		IsUpdatedInfo = true;
	}

	private void UpdateInfoText(Item obj)
	{
        if (obj != null)
        {
            // Feature tag names from six ids, a space, then colour tag names from three ids; Trim
            // drops the space when one side is empty, e.g. "" + " " + "Red" becomes "Red".
            InfoText.text = (ViewModel.UserDataService.GetFeatureTagNames(new int[] { obj.FeatureTagId1, obj.FeatureTagId2, obj.FeatureTagId3, obj.FeatureTagId4, obj.FeatureTagId5, obj.FeatureTagId6 })
				+ " "
				+ ViewModel.UserDataService.GetColorTagNames(new int[] { obj.ColorTagId1, obj.ColorTagId2, obj.ColorTagId3 })).Trim();
        }
        else
        {
			// A missing Item is accepted for poses and expressions; for any other type the info
			// button is hidden and the panel closed.
			if (ViewModel.DressupObject.UnlockType != UnlockTypeEnum.Pose
                && ViewModel.DressupObject.UnlockType != UnlockTypeEnum.Expression)
			{
				Debug.LogError("Item null");
				InfoButton.gameObject.SetActive(false);
				DisableInfo();
			}
        }
	}

	/// <summary>
	/// Dereferences DressupObject without a check, so it needs a non-null DressupObject.
	/// </summary>
	public void DisableInfo()
	{
		InfoContainer.SetActive(false);
		ViewModel.DressupObject.IsShowingInfo = false;
	}

	public void EnableInfo()
	{
		// The info is filled first, so every call, the first included, opens the panel with it.
		OnUpdateInfoChanged();
		if (IsUpdatedInfo)
		{
			InfoContainer.SetActive(true);
			ViewModel.DressupObject.IsShowingInfo = true;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Created before DelayBind so the tick key exists before any quest handler runs.
		ID = Guid.NewGuid().ToString();

		// The body reads ViewModel, so it is deferred until the binding context supplies one.
		this.DelayBind(()=>{
		
		ImageCollection.onChange += OnCollectionSpriteNameChanged;

		var set = this.CreateBindingSet<DressupAssetElementView, DressupElementViewModel>();
		set.Bind(AssetButton).To(vm => vm.SelectProductCommand);
		set.Bind(ItemTexture).To(vm => vm.Thumbnail);
		set.Bind(AssetNameLabel).To(vm => vm.Name);
		// These labels get a fixed text from UserDataService instead of a binding.
		TimeLimitedLabel.text = UserDataService.TimeLimitedLabel;
        DesignTimeLimitedLabel.text = UserDataService.TimeLimitedLabel;

		// "active" bindings drive GameObject visibility; OnRefreshChange also sets the unlock and
		// video buttons to the same flags.
		set.Bind (UnlockButton.gameObject).For ("active").To (vm => vm.ShowUnlockButton);
		set.Bind (VipUnlockButton.gameObject).For ("active").To (vm => vm.ShowVipUnlockButton);
		set.Bind (VideoUnlockButton.gameObject).For ("active").To (vm => vm.ShowVideoUnlockButton);
		// StringFormat turns a DiscountPercent of 25 into "25% off".
		set.Bind (DiscountLabel).To(dressupElem => dressupElem.DiscountPercent).WithConversion (Converters.StringFormat, "{0}% off");
		set.Bind (VipUnlockButton).For ("click").To (vm => vm.ShowVipAlertCommand);
		set.Bind (VideoUnlockButton).For ("click").To (vm => vm.ShowVideoPopupCommand);
		set.Bind (UnlockButton).For ("click").To (vm => vm.UnlockCommand);
        set.Bind(UnlockCost).To(vm => vm.UnlockCost);
        set.Bind(LockedLabel).To(vm => vm.LockMessage);
        set.Bind(UnlockButtonLabel).To(vm => vm.UnlockButtonText);
		set.Bind (UnlockCostCurrencySprite).For (s => s.spriteName).To (vm => vm.UnlockCostCurrency).WithConversion(Converters.StringFormat, "{0}");
		set.Bind(ImageCollection).To (vm => vm.CollectionSpriteName);
		set.Bind(CheatNameLevelLabel).To(vm => vm.CheatInfo);
		set.Bind(TagText).To(vm => vm.TagText);
        // Weak subscriptions stop the view model from keeping this cell alive; AddDisposable ties
        // their lifetime to the cell. Several properties route to OnStateChanged because they all
        // feed info-button visibility.
        AddDisposable(ViewModel.WeakSubscribe(() => this.ViewModel.RefreshNow, (s, e) => OnRefreshChange()));
        AddDisposable(ViewModel.WeakSubscribe(() => this.ViewModel.Locked, (s, e) => OnUnlockChange()));
        AddDisposable(ViewModel.WeakSubscribe(() => this.ViewModel.IsTimeLimited, (s, e) => OnTimeLimitedChange()));
        AddDisposable(ViewModel.WeakSubscribe(() => this.ViewModel.IsWearing, (s, e) => OnStateChanged()));
		AddDisposable(ViewModel.WeakSubscribe(() => this.ViewModel.ShowUnlockButton, (s, e) => OnStateChanged()));
		AddDisposable(ViewModel.WeakSubscribe(() => this.ViewModel.ShowInfoBtnInVipShop, (s, e) => OnStateChanged()));
		AddDisposable(ViewModel.WeakSubscribe(() => this.ViewModel.ShowName, (s, e) => OnShowNameChanged()));
		AddDisposable(ViewModel.WeakSubscribe(() => this.ViewModel.IsRefreshing, (s, e) => OnIsRefreshingChanged()));
		AddDisposable (ViewModel.WeakSubscribe (() => this.ViewModel.IsQuestEventLimited, (s, e) => OnQuestEventLimitedChanged ()));
		
		DownloadingContainer.SetActive (false);
		// Apply pushes initial values; the info panel and countdown button are hidden afterwards,
		// then OnRefreshChange and the quest handler sync the remaining state once.
		set.Apply();
		InfoContainer.SetActive(false);
        CountdownTimerButton.gameObject.SetActive(false);
		OnRefreshChange();
		// Info-button clicks go to OnCountdownTimerButtonClicked, which does nothing unless
		// itemUsed is set.
		UIEventListener.Get (InfoButton.gameObject).onClick += OnCountdownTimerButtonClicked;
		OnQuestEventLimitedChanged ();
		
		});
	}

	private void OnQuestEventLimitedChanged ()
	{
		QuestEventLimitedGroup.SetActive (ViewModel.IsQuestEventLimited);
		if (ViewModel.IsQuestEventLimited) {
			// Runs one tick immediately so the timer text appears before the first game tick.
			GameController.Instance.AddGameTickAction ("DressupAssetElementView:" + ID, OnGameTicks);
			OnGameTicks (EvdaFen.GameTime.Time);
		}
		else 
		{
			GameController.Instance.RemoveGameTickAction ("DressupAssetElementView:" + ID);
		}
	}

	private void OnGameTicks (float gameTime) 
	{
		try {
			// Remaining time = quest end − (session start UTC + gameTime + paused time this
			// session).
			TimeSpan difference = ViewModel.QuestEventEndTime.Subtract (GameController.Instance.StartGameTimeInUTC.AddSeconds (gameTime).AddSeconds (GameTime.TotalPausedGameTimeWithinSession));

			if (difference.TotalSeconds > 0) 
			{
				if (!QuestEventLimitedGroup.activeSelf) 
				{
					QuestEventLimitedGroup.SetActive (true);
				}

				// Days and hours appear when non-zero, minutes only with zero days, seconds only
				// with zero days and hours: 1d 3h 20m gives "1d3h", 2h 5m 9s gives "2h5m", 4m 30s
				// gives "4m30s".
				QuestEventTimer.text = 
				(difference.Days > 0 ? string.Format ("{0}d", difference.Days) : string.Empty)
				+ (difference.Hours > 0 ? string.Format ("{0}h", difference.Hours) : string.Empty)
				+ ((difference.Days == 0 && difference.Minutes > 0) ? string.Format ("{0}m", difference.Minutes) : string.Empty)
				+ ((difference.Days == 0 && difference.Hours == 0 && difference.Seconds > 0) ? string.Format ("{0}s", difference.Seconds) : string.Empty);
			}
			else 
			{
				// Reached when exactly zero or less time remains.
				QuestEventTimer.text = "Expiring soon!";	
			}
		}
		catch (Exception ex) 
		{
			// Exceptions are logged as warnings, so a failing tick does not propagate to the
			// caller.
			GameController.Instance.LogWarning (ex.ToString ());
		}
	}

	protected override void OnDestroy()
	{
		// Removes this cell's tick action so the controller stops calling into a destroyed object.
		GameController.Instance.RemoveGameTickAction ("DressupAssetElementView:" + ID);
	}

	private void OnCountdownTimerButtonClicked (GameObject go)
	{
		if (itemUsed) 
		{
			// Copies the cell's local position and both arrow markers' world positions into the
			// view model, then runs the command with a null parameter.
			ViewModel.DressupElementViewLocalPosition = DressupAssetElementViewObject.transform.localPosition;
			ViewModel.ForRightArrowGlobalPosition = ForRightArrowObject.transform.position;
			ViewModel.ForLeftArrowGlobalPosition = ForLeftArrowObject.transform.position;
			ViewModel.OpenCountdownPanelCommand.Execute (null);
		}
	}

	private void OnShowNameChanged()
	{
		if(NameBgSprite.gameObject.activeSelf != ViewModel.ShowName)
		{
			NameBgSprite.gameObject.SetActive (ViewModel.ShowName);
		}
		// Re-runs OnStateChanged because ShowName feeds info-button visibility there.
		OnStateChanged();
	}
	
	private void OnIsRefreshingChanged()
	{
		if (ViewModel.IsRefreshing) 
		{
		}
	}

	private void OnRefreshChange()
	{
		// Each block calls SetActive only when activeSelf differs from the target flag.
		if (LockedContainer.activeSelf != ViewModel.Locked)
		{
			LockedContainer.SetActive(ViewModel.Locked);
		}
		
		if (DownloadingContainer.activeSelf != ViewModel.isDownloading)
		{
			DownloadingContainer.SetActive(ViewModel.isDownloading);
		}
		
		if (NeverOrderedContainer.activeSelf != ViewModel.DisplayNeverOrdered)
		{
			NeverOrderedContainer.SetActive(ViewModel.DisplayNeverOrdered);
		}
		
		if(NameBgSprite.gameObject.activeSelf != ViewModel.ShowName)
		{
			NameBgSprite.gameObject.SetActive (ViewModel.ShowName);
		}
		
		if(ImageDesignHeader.gameObject.activeSelf != ViewModel.ShowDesignHeader)
		{
			ImageDesignHeader.gameObject.SetActive (ViewModel.ShowDesignHeader);
		}
		
		if(ImageHidden.gameObject.activeSelf != ViewModel.ShowHidden)
		{
			ImageHidden.gameObject.SetActive (ViewModel.ShowHidden);
		}
		
		// The texture and its container follow the inverse of ShowHidden; the container is
		// switched only when the texture's state mismatches, so both change together.
		if(ItemTexture.gameObject.activeSelf != (!ViewModel.ShowHidden))
		{
			ItemTexture.gameObject.SetActive (!ViewModel.ShowHidden);
			ItemTextureContainer.SetActive (!ViewModel.ShowHidden);
		}
		
		// The collection image is hidden only for a known non-product; it stays shown when
		// DressupObject is null.
		if (ViewModel.DressupObject != null
            && ViewModel.DressupObject.IsProduct() == false)
		{
			ImageCollection.gameObject.SetActive(false);
		}
		else
		{
			ImageCollection.gameObject.SetActive(true);
		}
		
		if(CheatNameLevelLabel.gameObject.activeSelf != ViewModel.UserDataService.UserData.IsCheating)
		{
			CheatNameLevelLabel.gameObject.SetActive(ViewModel.UserDataService.UserData.IsCheating);
		}
		
		if(NewItemSprite.gameObject.activeSelf != ViewModel.IsNewItem)
		{
			NewItemSprite.gameObject.SetActive (ViewModel.IsNewItem);
		}
		
		if(DesignNewItemGroup.gameObject.activeSelf != ViewModel.IsDesignNewItem)
		{
			DesignNewItemGroup.gameObject.SetActive (ViewModel.IsDesignNewItem);
		}
		
		if(TimeLimitedGroup.gameObject.activeSelf != ViewModel.IsTimeLimited)
		{ 
			TimeLimitedGroup.gameObject.SetActive (ViewModel.IsTimeLimited);
		}
		
		if(DesignTimeLimitedGroup.gameObject.activeSelf != ViewModel.IsDesignTimeLimited)
		{ 
			DesignTimeLimitedGroup.gameObject.SetActive (ViewModel.IsDesignTimeLimited);
		}
		
		if(WornSprite.gameObject.activeSelf != ViewModel.IsWearing)
		{
			WornSprite.gameObject.SetActive (ViewModel.IsWearing);
		}
		
		if(FrameSprite.gameObject.activeSelf != (!ViewModel.IsWearing))
		{
			FrameSprite.gameObject.SetActive (!ViewModel.IsWearing);
		}
		
		if(UnlockButton.gameObject.activeSelf != ViewModel.ShowUnlockButton)
		{
			UnlockButton.gameObject.SetActive (ViewModel.ShowUnlockButton);
		}
		
		if (VideoUnlockButton.gameObject.activeSelf != ViewModel.ShowVideoUnlockButton)
		{
			VideoUnlockButton.gameObject.SetActive (ViewModel.ShowVideoUnlockButton);
		}

			// Runs after the visibility sync to recompute the info button and itemUsed.
			OnStateChanged();

        if (ViewModel.DressupObject != null)
        {
			ItemId = ViewModel.DressupObject.GetItemId();
			// Counts as owned if the user unlocked it or it is a CurrentlyWornItem; the discount
			// badge shows only for a daily sale item that is not owned.
			var hasItem = ViewModel.UserDataService.HasUserUnlockItem (ViewModel.DressupObject) || ViewModel.DressupObject is DressupViewModel.CurrentlyWornItem;
			DiscountContainer.SetActive(ViewModel.IsDailyOnSaleItem && !hasItem);
        }
        else
        {
            DiscountContainer.SetActive(false);
        }

		// Sale items use DailySpecialColor with green raised 0.2 on hover and 0.3 when pressed;
		// otherwise green and blue are both raised, e.g. NormalColor green 0.5 gives hover 0.7 and
		// pressed 0.8.
		UnlockButton.defaultColor = ViewModel.IsDailyOnSaleItem ? DailySpecialColor : NormalColor;
		UnlockButton.hover = ViewModel.IsDailyOnSaleItem ? DailySpecialColor + new Color (0, 0.2f, 0) : NormalColor + new Color(0, 0.2f, 0.2f);
		UnlockButton.pressed = ViewModel.IsDailyOnSaleItem ? DailySpecialColor + new Color (0, 0.3f, 0) : NormalColor + new Color(0, 0.3f, 0.3f);
	}
	
	private void OnCollectionSpriteNameChanged()
	{
		// Sizes to native first with a free aspect, then locks aspect to height and sets height
		// 70, so width scales proportionally; an empty name leaves the size unchanged.
		if(!string.IsNullOrEmpty(ViewModel.CollectionSpriteName))
		{
			ImageCollection.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			ImageCollection.MakePixelPerfect();
			ImageCollection.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			ImageCollection.height = 70;
			ImageCollection.MarkAsChanged();
		}
	}
	
	public void OnUnlockChange()
	{
		// New-item badge is light grey when locked and red when unlocked; in the VIP shop it is
		// always red.
		if(ViewModel.Locked)
		{
			NewItemSprite.color = new Color(0.8666667f, 0.8666667f, 0.8666667f);
		}
		else
		{
			NewItemSprite.color = Color.red;
		}
		
		if(ViewModel.IsVipShop)
		{
			NewItemSprite.color = Color.red;
		}
	}
	
	public void OnTimeLimitedChange()
	{
		// Either time-limited flag moves the collection image to y -63.5, otherwise to -68. The
		// label is updated only in this branch, so when neither flag is set it keeps its last
		// state.
		if(ViewModel.IsTimeLimited || ViewModel.IsDesignTimeLimited)
		{
			ImageCollection.transform.localPosition = new Vector3(0, -63.5f);
			
			if(ViewModel.ShowDesignHeader || ViewModel.Locked)
			{
				TimeLimitedLabel.gameObject.SetActive(true);
			}
			else
			{
				TimeLimitedLabel.gameObject.SetActive(false);
			}
		}
		else
		{
			ImageCollection.transform.localPosition = new Vector3(0, -68);
		}
	}

	public void OnStateChanged()
	{
		// Both resets happen before the early return, so a locked tag-info feature leaves tag text
		// hidden and itemUsed false.
		TagText.gameObject.SetActive(false);
		itemUsed = false;
		
		if(!GameController.Instance.UserDataService.IsAssetTagInfoUnlocked)
		{
			InfoButton.gameObject.SetActive(false);
			return;
		}
		
		// Info button rules: product in VIP shop, wearing or ShowInfoBtnInVipShop; product
		// elsewhere, wearing or any unlock button; non-product in VIP shop, wearing or ShowName;
		// non-product elsewhere, wearing or (an unlock button and ShowName).
		if (ViewModel.IsProduct)
		{
            if (ViewModel.getDressupViewModel().SelectedTab == DressupViewModel.DressupTabEnum.VipShop)
            {
                InfoButton.gameObject.SetActive( ViewModel.IsWearing || ViewModel.ShowInfoBtnInVipShop );
            }
            else
            {
                InfoButton.gameObject.SetActive( ViewModel.IsWearing || ViewModel.ShowUnlockButton || ViewModel.ShowVideoUnlockButton);
            }
        }
		else
		{
            if (ViewModel.getDressupViewModel().SelectedTab == DressupViewModel.DressupTabEnum.VipShop)
            {
                InfoButton.gameObject.SetActive( ViewModel.IsWearing || ViewModel.ShowName );
            }
            else
            {
                InfoButton.gameObject.SetActive( ViewModel.IsWearing || ( (ViewModel.ShowUnlockButton || ViewModel.ShowVideoUnlockButton) && ViewModel.ShowName) );
            }
        }
        
		if (ViewModel.IsSubmittedItem)
		{
			string unlockType;
			// Poses and expressions look up their own unlock type; every other asset uses the Item
			// type.
			if (ViewModel.DressupObject.UnlockType == UnlockTypeEnum.Pose
				 || ViewModel.DressupObject.UnlockType == UnlockTypeEnum.Expression)
			{
				unlockType = UserUnlockItem.GetUnlockType(ViewModel.DressupObject.UnlockType);
			}
			else
			{
				unlockType = UserUnlockItem.GetUnlockType(UnlockTypeEnum.Item);
			}
			var userItem = GameController.Instance.UserDataService.getUserUnlockItemByUnlockId(unlockType, ViewModel.DressupObject.GetItemId());
			
			if (userItem != null)
			{
				// True when the reset time is above ZeroTime and at most
				// MaxDressupObjCountdownTime, upper bound inclusive.
				var countdownTimerButtonEnable = ViewModel.TimeForResetCountdownTimer > GameController.Instance.ContestService.ZeroTime && ViewModel.TimeForResetCountdownTimer <= GameController.Instance.ContestService.MaxDressupObjCountdownTime ? true : false;
				if (ViewModel.getDressupViewModel () != null) 
				{
					if (ViewModel.getDressupViewModel ().IsContest) 
					{
						List<ContestRequirement> contestRequirements = GameController.Instance.ContestRequirementService.CurrentContestRequirements;
						
						// Any requirement that disallows reuse makes this false; an empty list
						// keeps it true, which leaves itemUsed false.
						bool allowReuse = true;
						
						foreach (ContestRequirement contestRequirement in contestRequirements)
						{
							if (!contestRequirement.AllowReuse)
							{
								allowReuse = false;
							}
						}
						
						// itemUsed gates OnCountdownTimerButtonClicked; it is cleared at the start of this method and set only here.
						itemUsed = (countdownTimerButtonEnable && ViewModel.IsWearing && !allowReuse);
					}
					else
					{
						CountdownTimerButton.gameObject.SetActive(false);
					}
				}
				else {
					CountdownTimerButton.gameObject.SetActive(false);
				}
			}
			else
			{
				CountdownTimerButton.gameObject.SetActive(false);
			}
		}
		else
		{
			CountdownTimerButton.gameObject.SetActive(false);
		}

		if (ViewModel.DressupObject != null)
		{
			// With a DressupObject, every state change closes the info panel.
			InfoContainer.SetActive(false);
			
			// For category 47 with a YouCustomization record, the info button is set again by the
			// non-product rule and the tag text is shown.
			if(ViewModel.DressupItem.CategoryId == 47)
			{
				YouCustomization customization = ViewModel.UserDataService.GetYouCustomizationByItemId(ViewModel.DressupItem.ItemId);
				if(customization != null)
				{
                    InfoButton.gameObject.SetActive( ViewModel.IsWearing || ((ViewModel.ShowUnlockButton || ViewModel.ShowVideoUnlockButton) && ViewModel.ShowName) );
                    TagText.gameObject.SetActive(true);
				}
			}
		}
	}
}
