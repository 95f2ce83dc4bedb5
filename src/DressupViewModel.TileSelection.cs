/*
 * Handles taps on dressup tiles, builds the filter lists, sizes the pooled tile list and runs the
 * countdown panel for reused items. OnSelected routes each tap. Hidden tiles raise a download
 * alert or a quest popup. Locked or never-stocked tiles toggle a preview with unlock buttons,
 * unbought purchasable tiles toggle a plain preview, and everything else is equipped. The fields
 * _lastItemId, _lastPoseName, _lastExpressionName and _selectedGemUnlock remember the previewed
 * tile, so a second tap on it cancels the preview. Each element view model gets a callback that
 * opens the countdown panel, and RefreshDressupTimerCommand spends gems to reset the countdown and
 * then closes the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SellaZo.Models.DB;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using System.Timers;

public partial class DressupViewModel : BaseViewModel, IDressupViewModel
{
	/// <summary>
	/// Does nothing while TriggerAutoClose is set, and does nothing when no element view model
	/// matches the tapped object.
	/// </summary>
	public void OnSelected(IDressupObject dressupObject)
	{
		if (TriggerAutoClose)
			return;
		var vm = getDressupElementViewModel (dressupObject);
		if (vm == null)
			return;
		// Hidden tiles never preview. If the unlock level is reached but its bundle is not ready,
		// the download alert shows; otherwise the quest-locked popup is checked. No other state
		// changes.
		if(vm.ShowHidden)
		{
			if(GameController.Instance.IsLevelReachedButBundleNotReady(dressupObject.GetUnlockLevel(), true))
			{
				GameController.Instance.ShowBundleDownloadingAlert();
			}
			else
			{
				_checkDisplayQuestLockedPopup (dressupObject.GetUnlockQuestId());
			}
			return;
		}
		// Only objects without an unlock quest can enter this preview branch. Quest-locked objects
		// fall through to the lock check further down.
		if (vm.DressupObject.GetUnlockQuestId() == 0) 
		{
			if (vm.Locked||!vm.HasStockedBefore) 
			{
				// Poses and expressions are tracked by name and other objects by item id. For
				// example, tapping item 12 stores 12 in _lastItemId, and a second tap on it finds
				// the match and cancels the preview.
				bool isSelectAlreadyPreview = false;
				if(dressupObject.UnlockType == UnlockTypeEnum.Pose)
				{
					if (_lastPoseName != dressupObject.GetName ()) {
						isSelectAlreadyPreview = false;
					} else {
						isSelectAlreadyPreview = true;
					}
				}
				else if(dressupObject.UnlockType == UnlockTypeEnum.Expression)
				{
					if (_lastExpressionName != dressupObject.GetName ()) {
						isSelectAlreadyPreview = false;
					} else {
						isSelectAlreadyPreview = true;
					}
				}
				else
				{
					if (_lastItemId != dressupObject.GetItemId ()) {
						isSelectAlreadyPreview = false;
					} else {
						isSelectAlreadyPreview = true;
					}
				}
				if (!isSelectAlreadyPreview) 
				{
					_previewItem (vm);
					isPreviewing = true;
					vm.IsPreviewing	= IsPreviewing (vm.DressupObject);
					// For items, the previous selection's unlock buttons are cleared. On the
					// VipShop tab only its info button is hidden. For poses and expressions, the
					// previous tile's name is hidden, and if that tile is still locked its buttons
					// are hidden and it is refreshed.
					if (vm.DressupObject.UnlockType != UnlockTypeEnum.Pose && vm.DressupObject.UnlockType != UnlockTypeEnum.Expression) 
					{
						_hideVipUnlockButton ();
						if (SelectedTab == DressupTabEnum.VipShop) 
						{
							if (_selectedGemUnlock != null) 
							{
								_selectedGemUnlock.ShowInfoBtnInVipShop = false;
								_selectedGemUnlock = null;
							}
						} else {
							_hideUnlockWithGemsButton ();
						}
					} 
					else if (SelectedGemUnlock != null) 
					{
						SelectedGemUnlock.ShowName = false;
						if (SelectedGemUnlock.Locked) {
							SelectedGemUnlock.HideAllUnlockButtons ();
							SelectedGemUnlock.RefreshNow = true;
						}
					}
					// VIP gate. With a minimum VIP level of 3 and the user at level 2, only the
					// VIP unlock button shows. A user at level 3 or above gets the video-or-unlock
					// buttons.
					if (dressupObject.GetMinVipLevel () > 0) 
					{
						if (dressupObject.GetMinVipLevel () > UserDataService.CurrentVIPLevelConfig.VipLevel) {
							vm.ShowVipUnlockButtonHideOthers ();
						} else {
							vm.ShowVideoUnlockOrUnlockButton ();
						}
					} 
					else 
					{
						vm.ShowVideoUnlockOrUnlockButton ();
					}
					// Stores the tile so the next selection can clear its buttons. The share
					// button stays hidden while a preview is shown.
					_selectedGemUnlock = vm;
					ShowShareButton = false;
					if(dressupObject.UnlockType == UnlockTypeEnum.Pose)
					{
						_lastPoseName = dressupObject.GetName ();
					} 
					else if(dressupObject.UnlockType == UnlockTypeEnum.Expression)
					{
						_lastExpressionName = dressupObject.GetName ();
					}
					else
					{
						_lastItemId = dressupObject.GetItemId ();
					}
					LockedItemDressupObject = dressupObject;
					// Products show the VipShop info button; all other objects show their name.
					if (!dressupObject.IsProduct ()) {
						vm.ShowName = true;
					} else {
						vm.ShowInfoBtnInVipShop = true;
					}
				} else 
				{
					// A second tap on the same tile cancels the preview, hides its buttons and
					// restores the share button. All three trackers are reset, so the next tap on
					// any tile starts a fresh preview.
					_cancelCurrentPreview (true);
					if (SelectedTab != DressupTabEnum.VipShop) {
						vm.HideAllUnlockButtons ();
					} else {
						vm.ShowInfoBtnInVipShop = false;
						vm.ShowVipUnlockButton = false;
					}
					vm.ShowName = false;
					_selectedGemUnlock = vm;
					ShowShareButton = true;
					isPreviewing = false;
					_lastItemId = 0;
					_lastPoseName = string.Empty;
					_lastExpressionName = string.Empty;
				}
				// Pose and expression tiles refresh at once in both branches, so their display
				// follows the toggled state.
				if (vm.DressupObject.UnlockType == UnlockTypeEnum.Pose || vm.DressupObject.UnlockType == UnlockTypeEnum.Expression)
				{
					vm.RefreshNow = true;
				}
				return;	
			}
		}
		// Locked objects other than CurrentlyWornItem stop here, and the user sees no popup.
		if (UserDataService.IsLocked (dressupObject) && !(dressupObject is CurrentlyWornItem)) 
		{
			Debug.Log ("C");
			return;
		}
		// Unlocked but not yet bought objects use the same toggle through the trackers, but no
		// unlock buttons are shown. _selectedGemUnlock is set only for poses and expressions.
		if (!UserDataService.HasUserUnlockItem (dressupObject) && dressupObject.RequiresPurchaseInDressup) 
		{
			bool isSelectAlreadyPreview = false;
			if (dressupObject.UnlockType == UnlockTypeEnum.Pose) 
			{
				if (_lastPoseName != dressupObject.GetName ()) {
					isSelectAlreadyPreview = false;
				} else {
					isSelectAlreadyPreview = true;
				}
			}
			else if(dressupObject.UnlockType == UnlockTypeEnum.Expression)
			{
				if (_lastExpressionName != dressupObject.GetName ()) {
					isSelectAlreadyPreview = false;
				} else {
					isSelectAlreadyPreview = true;
				}
			}
			else 
			{
				if (_lastItemId != dressupObject.GetItemId ()) {
					isSelectAlreadyPreview = false;
				} else {
					isSelectAlreadyPreview = true;
				}
			}
			if (!isSelectAlreadyPreview) 
			{
				_previewItem (vm);
				LockedItemDressupObject = dressupObject;
				if (dressupObject.UnlockType == UnlockTypeEnum.Pose) 
				{
					_lastPoseName = dressupObject.GetName ();
					_selectedGemUnlock = vm;
				}
				else if(dressupObject.UnlockType == UnlockTypeEnum.Expression)
				{
					_lastExpressionName = dressupObject.GetName ();
					_selectedGemUnlock = vm;
				}
				else 
				{
					_lastItemId = dressupObject.GetItemId ();
				}

			} else 
			{
				_cancelCurrentPreview(true);
				_lastItemId = 0;
				_lastPoseName = string.Empty;
				_lastExpressionName = string.Empty;
			}
			// Refreshes the tapped tile. For poses and expressions every tile is then refreshed as
			// well.
			vm.Refresh ((float)0.01);
			CheckAndUpdatePoseUIObject (vm);
			return;

		}
		// Equip path. It leaves preview mode and clears the locked object and _lastItemId, but
		// keeps the stored pose and expression names.
		isPreviewing = false;
		if (SelectedTab == DressupTabEnum.VipShop){
			if (_selectedGemUnlock != null) {
				_selectedGemUnlock.ShowInfoBtnInVipShop = false;
			}
		}
		LockedItemDressupObject = null;
		_lastItemId = 0;
		if (LockedItemDressupObject != null && dressupObject.GetItemId() != LockedItemDressupObject.GetItemId ()) 
		{
			LockedItemDressupObject = null;
		}
		// The share button returns only outside Mannequin mode and only when CanChangeLook is
		// true.
		if (DressupMode != DressupModeEnum.Mannequin && CanChangeLook) 
		{
			ShowShareButton = true;
		}
		// The preview is cancelled before equipping, so the equip or unequip acts on the worn
		// outfit and not on a previewed one.
		_cancelCurrentPreview (true);
		OnAssetSelectedEquipUnequipItem (vm);
		CheckAndUpdatePoseUIObject (vm);
	}
	/// <summary>
	/// Selecting a pose or expression refreshes every tile in DressupObjectList, since the state
	/// shown on other tiles can change. Other unlock types refresh nothing here.
	/// </summary>
	void CheckAndUpdatePoseUIObject(DressupElementViewModel vm)
	{
		if (vm.DressupObject.UnlockType == UnlockTypeEnum.Pose || vm.DressupObject.UnlockType == UnlockTypeEnum.Expression)
		{
			foreach (var otherElement in DressupObjectList) {
				otherElement.Refresh ((float)0.01);
			}
		}
	}

	/// <summary>
	/// Copies _dressupObjects into defaultDressupObjects, then derives the filter data from the
	/// visible subset. haveCategory and haveBrand switch those two lists on or off; showVipItems is
	/// not read.
	/// </summary>
	private void SetDefaultDressupObjects(bool haveCategory, bool haveBrand, bool showVipItems)
	{
		defaultDressupObjects = new List<IDressupObject> ();

		foreach (var item in _dressupObjects) {
			defaultDressupObjects.Add (item);
		}
		{
			List<IDressupObject> tempDressupObjs = new List<IDressupObject> ();
			// An object counts as visible if it is unlocked, or if it is locked, not hidden and
			// its unlock level is at or below the fashion hide level.
			foreach (var obj in defaultDressupObjects) 
			{
				if(!UserDataService.IsLocked(obj))
				{
					tempDressupObjs.Add (obj);		
				}
				else if (obj.GetUnlockLevel () <= UserDataService.GetFashionHideLevel() && !obj.IsHidden)
				{
					tempDressupObjs.Add (obj);
				}
			}

			List<int> list = new List<int> ();
			Dictionary<int, bool> brandTable = new Dictionary<int, bool> ();
			List<int> categoryList = new List<int> ();
			Dictionary<int, bool> categoryTable = new Dictionary<int, bool> ();
			Dictionary<int, string> colorDict = new Dictionary<int, string> ();
			Dictionary<int, string> featureDict = new Dictionary<int, string> ();
			FilterTattooList = new List<string> ();
			foreach (var item in tempDressupObjs) 
			{
				// Pose objects add category key 19 and expression objects add key 74, each only
				// once. The else-if lets an object add at most one of the two.
				if (haveCategory)
				{
					if (!categoryTable.ContainsKey(19) && item.UnlockType == UnlockTypeEnum.Pose )
					{
						categoryTable.Add (19, true);
					}
					else if (!categoryTable.ContainsKey(74) && item.UnlockType == UnlockTypeEnum.Expression )
					{
						categoryTable.Add (74, true);
					}
				}
				// Objects with no Item model add nothing more. Brand id 0 is skipped, and so is
				// any category equal to its parent category.
				Item itemModel = UserDataService.GetItem (item.GetItemId ());
				if (itemModel != null) {
					if (haveBrand && itemModel != null && !brandTable.ContainsKey(itemModel.BrandId)
					    && itemModel.BrandId != 0) {
						brandTable.Add (itemModel.BrandId, true);
					}
					if (haveCategory && itemModel != null && !categoryTable.ContainsKey(itemModel.CategoryId)
					    && itemModel.CategoryId != itemModel.ParentCategoryId) {
						categoryTable.Add (itemModel.CategoryId, true);
					}
					// For category 47 items, the tattoo label of the matching customization is
					// collected once, skipping empty labels.
					if (itemModel.CategoryId == 47) {
						var customModel = UserDataService.GetYouCustomizationByItemId (itemModel.ItemId);
						if (customModel != null && !string.IsNullOrEmpty (customModel.TattooUILabel))
						{
							if (!FilterTattooList.Contains (customModel.TattooUILabel)) {
								FilterTattooList.Add (customModel.TattooUILabel);
							}
						}
					}

					// Each item carries up to three colour tags and six feature tags, and zero
					// means unset. Each id is added once, named through the service with a
					// one-element array.
					var color1 = itemModel.ColorTagId1;
					var color2 = itemModel.ColorTagId2;
					var color3 = itemModel.ColorTagId3;
					if (!colorDict.ContainsKey (color1) && color1 != 0) {
						colorDict.Add (color1, UserDataService.GetColorTagNamesWithoutSymbol (new [] {color1}));
					}
					if (!colorDict.ContainsKey (color2) && color2 != 0) {
						colorDict.Add (color2, UserDataService.GetColorTagNamesWithoutSymbol (new [] { color2 }));
					}
					if (!colorDict.ContainsKey (color3) && color3 != 0) {
						colorDict.Add (color3, UserDataService.GetColorTagNamesWithoutSymbol (new [] { color3 }));
					}
				
				
					var feature1 = itemModel.FeatureTagId1;
					var feature2 = itemModel.FeatureTagId2;
					var feature3 = itemModel.FeatureTagId3;
					var feature4 = itemModel.FeatureTagId4;
					var feature5 = itemModel.FeatureTagId5;
					var feature6 = itemModel.FeatureTagId6;
					if (!featureDict.ContainsKey (feature1) && feature1 != 0) {
						featureDict.Add (feature1, UserDataService.GetFeatureTagNamesWithoutSymbol (new []{ feature1 }));
					}
					if (!featureDict.ContainsKey (feature2) && feature2 != 0) {
						featureDict.Add (feature2, UserDataService.GetFeatureTagNamesWithoutSymbol (new []{ feature2 }));
					}
					if (!featureDict.ContainsKey (feature3) && feature3 != 0) {
						featureDict.Add (feature3, UserDataService.GetFeatureTagNamesWithoutSymbol (new []{ feature3 }));
					}
					if (!featureDict.ContainsKey (feature4) && feature4 != 0) {
						featureDict.Add (feature4, UserDataService.GetFeatureTagNamesWithoutSymbol (new []{ feature4 }));
					}
					if (!featureDict.ContainsKey (feature5) && feature5 != 0) {
						featureDict.Add (feature5, UserDataService.GetFeatureTagNamesWithoutSymbol (new []{ feature5 }));
					}
					if (!featureDict.ContainsKey (feature6) && feature6 != 0) {
						featureDict.Add (feature6, UserDataService.GetFeatureTagNamesWithoutSymbol (new []{ feature6 }));
					}
				}
			}
			// Brand and category ids are sorted ascending, and colours are sorted by name.
			list = brandTable.Keys.ToList ();
			FilterBrandList = list.OrderBy( x => x).ToList();
			categoryList = categoryTable.Keys.ToList ();
			FilterCategoryList = categoryList.OrderBy (x => x).ToList ();
			FilterColorDict = colorDict.OrderBy (x => x.Value).ToDictionary (x => x.Key, x => x.Value);

			// Concat places features 116 and 118 ahead of all other features, which are sorted by
			// name.
			Dictionary<int, string> tattooFilterOrder =
				featureDict.Where(x => x.Key == 116
					|| x.Key == 118)
					.ToDictionary(x => x.Key, x => x.Value);
			Dictionary<int, string> otherFilterOrder =
				featureDict.Where(x => x.Key != 116
					&& x.Key != 118)
					.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
			FilterFeatureDict = tattooFilterOrder.Concat (otherFilterOrder).ToDictionary (x => x.Key, x => x.Value);
		}
	}
	

	/// <summary>
	/// Resizes the pooled tiles to the object count capped at ContainerMaxSize, so existing view
	/// models are reused. Tiles are trimmed from the end or appended with their position as index.
	/// For example, 30 objects with a maximum of 24 and 10 existing tiles appends tiles 10 to 23.
	/// </summary>
	private void SetAssetList()
	{		
		int newCount = Math.Min (_dressupObjects.Count, ContainerMaxSize);

		if (_dressupObjectList == null || newCount != _dressupObjectList.Count) {
			if (newCount < DressupObjectList.Count) {
				do {
					_dressupObjectList.RemoveAt (_dressupObjectList.Count - 1);
				} while (_dressupObjectList.Count > newCount);
			}
			else {
				for (int i = _dressupObjectList.Count; i < newCount; i++) {
					_dressupObjectList.Add (CreateDressupElementViewModel (i));
				}
			}

		}

		// Raised even when the count is unchanged, so the view reloads the tiles' contents.
		RaisePropertyChanged (() => TriggerContentChanged);
	}

	/// <summary>
	/// Clears the list, then rebuilds count tiles with indexes 0 to count minus 1.
	/// </summary>
	public void CreateDressupElementViewModelList(int count)
	{
		DressupObjectList.Clear ();
		for (int i = 0; i < count; i++) {
			_dressupObjectList.Add (CreateDressupElementViewModel (i));
		}
	}

	/// <summary>
	/// Each tile gets this view model, a callback that opens the countdown panel at the given
	/// positions, and the video-ads panel handler.
	/// </summary>
	public DressupElementViewModel CreateDressupElementViewModel(int index)
	{
		return new DressupElementViewModel (index, UserDataService, this,null,
			          (currentPevm, ElementLocalPosition, ForRightArrowGlobalPosition, ForLeftArrowGlobalPosition) =>  
			{
				openCountdownTimerPanel (currentPevm, ElementLocalPosition, ForRightArrowGlobalPosition, ForLeftArrowGlobalPosition);
			},
			ShowWatchVideoAdsItemPanel);
	}

	public DressupElementViewModel CurrentCountdownDressupElementViewModel
	{
		get{ return _CurrentCountdownDressupElementViewModel;}
		set{ _CurrentCountdownDressupElementViewModel = value; RaisePropertyChanged (() => CurrentCountdownDressupElementViewModel);}
	}

	public Vector3 DressupElementLocalPosition
	{
		get{ return _dressupElementLocalPosition;}
		set{ _dressupElementLocalPosition = value; RaisePropertyChanged (() => DressupElementLocalPosition);}
	}

	public Vector3 ForRightArrowGlobalPosition
	{
		get{ return _ForRightArrowGlobalPosition;}
		set{ _ForRightArrowGlobalPosition = value; RaisePropertyChanged (() => ForRightArrowGlobalPosition);}
	}

	public Vector3 ForLeftArrowGlobalPosition
	{
		get{ return _ForLeftArrowGlobalPosition;}
		set{ _ForLeftArrowGlobalPosition = value; RaisePropertyChanged (() => ForLeftArrowGlobalPosition);}
	}

	public string RemainingTimeText
	{
		get{ return _remainingTimeText;}
		set{ _remainingTimeText = value; RaisePropertyChanged (() => RemainingTimeText);}
	}

	public ICommand RefreshDressupTimerCommand
	{
		get
		{
			// The command is built on first access and cached.
			return _RefreshDressupTimerCommand ?? (_RefreshDressupTimerCommand = new MvxCommand (() => 
				{
					if (CurrentCountdownDressupElementViewModel != null) {
						string unlockType;
						var dressupObj = CurrentCountdownDressupElementViewModel.DressupObject;
						if (dressupObj != null) {
							// Poses and expressions are looked up under their own unlock type and
							// everything else under Item. Both lookups are keyed by item id.
							if (dressupObj.UnlockType == UnlockTypeEnum.Pose || dressupObj.UnlockType == UnlockTypeEnum.Expression) {
								unlockType = UserUnlockItem.GetUnlockType (dressupObj.UnlockType);
							} else {
								unlockType = UserUnlockItem.GetUnlockType (UnlockTypeEnum.Item);
							}
							var uui = GameController.Instance.UserDataService.getUserUnlockItemByUnlockId (unlockType, CurrentCountdownDressupElementViewModel.DressupObject.GetItemId());
							if (uui!=null)
							{
								// The countdown is reset only inside the success callback. On
								// success the submit time is reset, a sound plays, the tile
								// refreshes, contest requirements are notified, the panel closes
								// and the reward-ticket offer is tried.
								GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_GEM, DressupPlaySwipeRightAnimationId, delegate(bool success) 
									{
										if(success)
										{
											uui.ResetSubmitedGameTime ();
											GameController.Instance.SoundService.PlaySoundEffect("Order", false);
											// Checked again because CloseCountdownPanelCommand
											// clears this property.
											if (CurrentCountdownDressupElementViewModel != null) {
												CurrentCountdownDressupElementViewModel.Refresh((float)0.01);
											}
											GameController.Instance.ContestRequirementService.OnStaffDressupChanged();
											CloseCountdownPanelCommand.Execute(null);
											GameController.Instance.MainMenuViewModel.TryShowSpendGemRewardTicketViewModel();
										}
									}, TransactionPlace.REFRESH_USED_ITEM, false, string.Empty);
							}
						}
					}
				}));
		}
	}

	public bool ShowCountdownPanel
	{
		get{ return _showCountdownPanel;}
		set{ _showCountdownPanel = value;RaisePropertyChanged (() => ShowCountdownPanel);}
	}

	public ICommand CloseCountdownPanelCommand
	{
		get
		{
			return _CloseCountdownPanelCommand ?? (_CloseCountdownPanelCommand = new MvxCommand (() => 
				{
					// Clearing the element as well makes RefreshDressupTimerCommand do nothing
					// until the panel is opened again.
					ShowCountdownPanel = false;
					CurrentCountdownDressupElementViewModel = null;
				}));
		}
	}

	public void openCountdownTimerPanel(DressupElementViewModel pevm, Vector3 elementLocalPosition, Vector3 forRightArrowGlobalPosition, Vector3 forLeftArrowGlobalPosition)
	{
		// The element is stored even when no unlock record is found. In that case the panel stays
		// closed.
		CurrentCountdownDressupElementViewModel = pevm;

		if(CurrentCountdownDressupElementViewModel != null)
		{
			var userUnlockItem = UserDataService.getUserUnlockItemByUnlockId (UserUnlockItem.GetUnlockType (UnlockTypeEnum.Item), CurrentCountdownDressupElementViewModel.DressupObject.GetItemId ());
			if (userUnlockItem != null) {
				TimeSpan timeRemaining = GameController.Instance.ContestService.DressupObjectTimeRemaining(userUnlockItem);
                // Picks the two largest units. For example, 1 day 5 hours gives "1d5h", 2 hours 30
                // minutes gives "2h30m", and 45 minutes 10 seconds gives "45m10s".
                if (timeRemaining.TotalDays >= 1) {
                    RemainingTimeText = timeRemaining.Days + "d" + timeRemaining.Hours + "h";
                } else if (timeRemaining.TotalMinutes > 60) {
					RemainingTimeText = timeRemaining.Hours + "h" + timeRemaining.Minutes + "m";
				} else {
					RemainingTimeText = timeRemaining.Minutes + "m" + timeRemaining.Seconds + "s";
				}
				DressupElementLocalPosition = elementLocalPosition;
				ForRightArrowGlobalPosition = forRightArrowGlobalPosition;
				ForLeftArrowGlobalPosition = forLeftArrowGlobalPosition;
				ShowCountdownPanel = true;
			}
		}
	}

	/// <summary>
	/// Returns 1 for mystery content items and mystery reward items, and 0 otherwise.
	/// </summary>
	int IsMysteryItem(int itemId)
	{
		if(GameController.Instance.MysteryService.IsMysteryContentItem(itemId) || GameController.Instance.MysteryService.IsRewardItem(UnlockTypeEnum.Item, itemId)){
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Returns false when the user has not unlocked the object. Poses and expressions count as
	/// submitted while the time since their last submission is below the maximum countdown: with a
	/// 3-day maximum, a submission 1.5 days ago returns true. Items use their IsUsedItem flag,
	/// products and customizations look up the Item by item id, and any other type returns false.
	/// </summary>
	public bool isSubmittedItem(IDressupObject dressupObj)
	{
		if (UserDataService.HasUserUnlockItem (dressupObj)) {
			string UnlockType = string.Empty;
			if (dressupObj.UnlockType == UnlockTypeEnum.Pose || dressupObj.UnlockType == UnlockTypeEnum.Expression) {
				UnlockType = UserUnlockItem.GetUnlockType (dressupObj.UnlockType);
				var unlockId = dressupObj.UnlockId;
				var uui = UserDataService.getUserUnlockItemByUnlockId (UnlockType, unlockId);
				if (uui != null) 
				{
					TimeSpan span = DateTime.Now - uui.LastSubmitedGameTime;
					if (span.TotalDays < GameController.Instance.ContestService.MaxDressupObjCountdownTime.TotalDays)
						return true;
					else
						return false;
				} 
				else
					return false;	
				
			} else if (dressupObj is Item) {
				return (dressupObj as Item).IsUsedItem;
			} else if (dressupObj is Product) {
				var item = UserDataService.GetItem (dressupObj.GetItemId ());
				return item != null && item.IsUsedItem;
			} else if (dressupObj is YouCustomization) {
				var item = UserDataService.GetItem (dressupObj.GetItemId ());
				return item != null && item.IsUsedItem;
			} else {
				return false;
			}
		} else
			return false;
	}
}
