using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SellaZo.Models.DB;
using Cirrious.MvvmCross.ViewModels;
using EvdaFen.Efa;
using EvdaFen.IndependentMvxCommand;
using EvdaFen.Net;
using SellaZo.Services;
using UnityEngine;

using System.Windows.Input;
using static AdsManager;
#if !UNITY_EDITOR && (UNITY_IOS || UNITY_ANDROID)
#endif
public partial class DressupViewModel : BaseViewModel, IDressupViewModel {

	public bool ShowZoomButton {
		get {
			return this._ShowZoomButton && this.DressupMode != DressupModeEnum.Mannequin;
		}
		set {
			this._ShowZoomButton = value;
			this.RaisePropertyChanged(() => this.ShowZoomButton);
		}
	}

	public DressupModeEnum DressupMode {
		get {
			return this._dressupMode;
		}
		
		set {
			this._dressupMode = value;
			this.RaisePropertyChanged(() => this.DressupMode);
		}
	}

	public DressupTabTypeEnum DressupTabType {
		get {
			return this._dressupTabType;
		}
		
		set {
			this._dressupTabType = value;
			this.RaisePropertyChanged(() => this.DressupTabType);
		}
	}

	public AssetSortOrder AssetSortOrder {
		get {
			return this._assetSortOrder;
		}
		
		set {
			this._assetSortOrder = value;
			this.RaisePropertyChanged(() => this.AssetSortOrder);
		}
	}

	public AssetSortOrder LastAssetSortOrder {
		get {
			return this._lastAssetSortOrder;
		}
		
		set {
			this._lastAssetSortOrder = value;
			this.RaisePropertyChanged(() => this.LastAssetSortOrder);
		}
	}

	public bool FilterEnabled {
		get {
			return this._filterEnabled;
		}
		
		set {
			this._filterEnabled = value;
			this.RaisePropertyChanged(() => this.FilterEnabled);
		}
	}
	
	public bool ShowFilter {
		get {
			return this._ShowFilter;
		}
		set {
			this._ShowFilter = value;
			this.RaisePropertyChanged(() => this.ShowFilter);
		}
	}

	public bool ShowRemoveAll {
		get {
			return this._ShowRemoveAll;
		}
		set {
			this._ShowRemoveAll = value;
			this.RaisePropertyChanged(() => this.ShowRemoveAll);
		}
	}

	public IList<IDressupObject> DressupObjects {
		get {
			return this._dressupObjects;
		}
	}

	public DressupElementViewModel SelectedGemUnlock {
		get {
			return this._selectedGemUnlock;
		} 
	}
	
	public ElementViewModel SelectedElementViewModel {
		get {
			return this._selectedElementViewModel;			
		}
	}

	//Tab change
	public DressupTabEnum SelectedTab {
		get {
			return this._selectedTab;
		} 
		set {
			this._selectedTab = value;
			this.RaisePropertyChanged(() => this.SelectedTab);
		}
	}
	
	public bool ShowShareButton {
		get {
			return this._ShowShareButton;
		}
		set {
			this._ShowShareButton = value;
			this.RaisePropertyChanged(() => this.ShowShareButton);
		}
	}
	
	/*
	 * trick to set the value for display this property on view before v4vc dialog shown
	 */
	public string VideoAdsItemGemAmountText {
		get {
			return this._VideoAdsItemGemAmountText;
		}
		set {
			this._VideoAdsItemGemAmountText = value;
			RaisePropertyChanged (() => VideoAdsItemGemAmountText);
		}
	}

	public bool DisplayMannequin {
		get {
			return this._displayMannequin;
		}
		set {
			_displayMannequin = value;
			this.RaisePropertyChanged(() => this.DisplayMannequin);
		}
	}
	
	public bool RefreshMannequin {
		get {
			return _refreshMannequin;
		}
		set {
			_refreshMannequin = value;
			RaisePropertyChanged(() => RefreshMannequin);
		}
	}

	public int UserFurnitureId {
		get {
			return _userFurnitureId;
		}
		set {
			_userFurnitureId = value;
			RaisePropertyChanged(() => UserFurnitureId);
		}
	}

	private void _previewItem(DressupElementViewModel element) {
		try {
			if (_dressupManager == null) {
				return;
			}
			
			if (_currentPreviewItem == element.DressupObject) {
				return;
			}
			
			CosmeticPart currentPart = CosmeticPart.None;
			if (_currentPreviewItem != null) {
				currentPart = _dressupManager.GetCosmeticsPart(_currentPreviewItem);
			}
			CosmeticPart partToUpdate = _dressupManager.GetCosmeticsPart(element.DressupObject);

			if (partToUpdate == currentPart) {
				_cancelCurrentPreview(false);
			} else {
				_cancelCurrentPreview();
			}
			
			_currentPreviewItem = element.DressupObject;
			Item item = UserDataService.GetItem(_currentPreviewItem.GetItemId());
			if (item != null) {
				UserDataService.CurrentPreviewItem = item;
			}
			
			List<IDressupObject> list = _dressupManager.GetCurrentWornList();
			_dressupManager.Equip(_currentPreviewItem, false);
			if (_currentPreviewItem.UnlockType != UnlockTypeEnum.Pose && 
			    _currentPreviewItem.UnlockType != UnlockTypeEnum.Expression) {
				var newList = _dressupManager.GetCurrentWornList();
				var itemIdList = newList.Select(x => x.GetItemId()).ToList();
				for (int i=0;i<list.Count;i++){
					var itemId = list[i].GetItemId();
					if (!itemIdList.Contains(itemId)) {
						itemIdList.Add(itemId);
					}
				}
				
				var fullList = new List<DressupElementViewModel>();
				fullList.AddRange (DressupObjectList);
				fullList.AddRange (TodaySpecialDressupObjectList.Select(x=>(DressupElementViewModel)x));
				fullList.AddRange (OnSaleDressupObjectList.Select(x=>(DressupElementViewModel)x));
				
				
				for (int i = 0; i < fullList.Count; ++i) {
					for (int j = 0; j < itemIdList.Count; ++j) {
						if (itemIdList[j] == fullList[i].DressupObject.GetItemId() && element.DressupObject.GetItemId() != fullList[i].DressupObject.GetItemId()) {
							fullList [i].Refresh (0.01f);
						}
					}
				}
			}
			var cat = CategoryList.FirstOrDefault();
			if (cat != null) {
				if (SelectedElementViewModel.Index == cat.Index) {
					if (element.DressupObject.UnlockType == UnlockTypeEnum.Pose) {
						_dressupManager.UpdateDressupCamera (19);
					} else if (element.DressupObject.UnlockType == UnlockTypeEnum.Expression) {
						_dressupManager.UpdateDressupCamera (74);
					} else if (item != null) {
						_dressupManager.UpdateDressupCamera (item.CategoryId);
					}
				}
			}
			UserDataService.UserStatLogger.TotalDressupPreview += 1;
		}
		catch (Exception e) {
			Debug.LogError(e);
		}
	}

	private void _cancelCurrentPreview(bool RefreshMaterials = true) {
		if (_currentPreviewItem != null) {
			if (_dressupManager == null) {
				return;
			}
			var currentList = _dressupManager.GetCurrentWornList();
			if (_dressupManager != null) {
				_dressupManager.ReloadEquippedItems (RefreshMaterials);
			}
			if (_currentPreviewItem.UnlockType != UnlockTypeEnum.Pose && 
			    _currentPreviewItem.UnlockType != UnlockTypeEnum.Expression) {
				var newList = _dressupManager.GetCurrentWornList();
				var itemIdList = newList.Select(x => x.GetItemId()).ToList();
				if (!itemIdList.Contains(_currentPreviewItem.GetItemId())){
					itemIdList.Add (_currentPreviewItem.GetItemId());
				}
				for (int i=0;i<currentList.Count;i++){
					var itemId = currentList[i].GetItemId();
					if (!itemIdList.Contains(itemId)) {
						itemIdList.Add(itemId);
					}
				}
				
				var fullList = new List<DressupElementViewModel>();
				fullList.AddRange (DressupObjectList);
				fullList.AddRange (TodaySpecialDressupObjectList.Select(x=>(DressupElementViewModel)x));
				fullList.AddRange (OnSaleDressupObjectList.Select(x=>(DressupElementViewModel)x));
				
				for (int i = 0; i < fullList.Count; ++i) {
					for (int j = 0; j < itemIdList.Count; ++j) {
						if (itemIdList[j] == fullList[i].DressupObject.GetItemId()) {
							fullList[i].Refresh (0.01f);
						}
					}
				}
			}
		}

		_currentPreviewItem = null;
		UserDataService.CurrentPreviewItem = null;
		LockedItemDressupObject = null;
	}

	public bool ShowItemLockedPopup {
		get {
			return this._showItemLockedPopup;
		}
		set {
			this._showItemLockedPopup = value;
			this.RaisePropertyChanged(() => this.ShowItemLockedPopup);
		}
	}

	public bool CanChangeLook {
		get{ return _canDressup; }
		set { _canDressup = value; RaisePropertyChanged(() => CanChangeLook); } 
	}

	public bool CanJoinClub {
		get {
			return UserDataService.UserData.UserLevel >= int.Parse (UserDataService.GetGeneralConfigValue (GeneralConfigType.SocialJoinClubLevel));
		}
	}

	public bool CanContestSnapshot {
		get{ return _canContestSnapshot; }
		set { _canContestSnapshot = value; RaisePropertyChanged(() => CanContestSnapshot); } 
	}
	
	public ContestIndicatorViewModel ContestIndicatorViewModel {
		get ;
		private set; 
	}

	public string ContestIcon {
		get {
			return _contestIcon;
		}
		set {
			_contestIcon = value;
			RaisePropertyChanged (() => ContestIcon);
		}
	}

	public string DailySpecialBackgroundTextureName {
		get {
			return _DailySpecialBackgroundTextureName;
		}
		set {
			_DailySpecialBackgroundTextureName = value;
			RaisePropertyChanged (() => DailySpecialBackgroundTextureName);
		}
	}

	public string OnSaleBackgroundTextureName {
		get {
			return _OnSaleBackgroundTextureName;
		}
		set {
			_OnSaleBackgroundTextureName = string.Format("Images/2x/{0}",value);
			RaisePropertyChanged (() => OnSaleBackgroundTextureName);
		}
	}

	public string DressupBg {
		get {
			return _DressupBg;
		}
		set {
			_DressupBg = value;
			RaisePropertyChanged(() => DressupBg);
		}
	}

	public string ContestFullfillForQuestLabel {
		get {
			return _ContestFullfillForQuestDisplay;
		}
		set {
			_ContestFullfillForQuestDisplay = value;
			RaisePropertyChanged (() => ContestFullfillForQuestLabel);
		}
	}

	public void Init()
	{
		SelectedTab = DressupViewModel.DressupTabEnum.Fashion;
		LightMode = GameController.Instance.DialogLightMode;
		AskForAdvice = GameController.Instance.MainMenuViewModel.AskForAdvice;
		MinSwipeValue = 50;
		OnV4VCEventRegistered ();
	}

    private void OnSendAdvice(string obj)
    {
		ShareOutfit(obj);
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
    }

    public void OnEnter() {
		IsCalledCloseCommand = false;

		GameController.Instance.StatusBarViewModel.OnOpenPopup += OnOpenPopup;
		GameController.Instance.StatusBarViewModel.SetStatus(StatusBarViewModel.StatusBarType.Half);
		
		AskForAdvice.Enabled = false;
		AskForAdvice.OnSendAdvice = OnSendAdvice;
		AskForAdvice.DefaultText = "Like this look?";
		AskForAdvice.DefaultBtnText = string.Format("Share to {0}", ClubService.MyClubInfo.ClubDisplayName);
		DownloadAsTransparent = false;
		OnV4VCEventRegistered ();
		var dailySpecialList = new System.Collections.ObjectModel.ObservableCollection<DailySpecialElementViewModel> ();
		var items = UserDataService.DailySpecialItems.Select (x => x.Value);
		foreach (var i in items) {
			if (UserDataService.IsDailyItemForToday (i)) {
				dailySpecialList.Add (new DailySpecialElementViewModel (0, UserDataService, this, i, true, OnBuyDailyItem,ShowWatchVideoAdsItemPanel));
			}
		}
		TodaySpecialDressupObjectList = dailySpecialList;

		dailySpecialList = new System.Collections.ObjectModel.ObservableCollection<DailySpecialElementViewModel> ();
		foreach (var i in items) {
			if (UserDataService.IsDailyOnSaleItem (i)) {
				dailySpecialList.Add (new DailySpecialElementViewModel (0, UserDataService, this, i, false, OnBuyDailyItem,ShowWatchVideoAdsItemPanel));
			}
		}
		OnSaleDressupObjectList = dailySpecialList;

		if (GameController.Instance.DailyItemUIEnable) {
			string dailyItemFilePath = "daily_item_ui/" + GameController.Instance.DailyItemImageFilesList[1];
			ResourcesManager.Instance.Load( dailyItemFilePath,
			                               delegate(Stream sm) {
							DailySpecialBackgroundTextureName = dailyItemFilePath;                               
				}, null);
		} else {
			DailySpecialBackgroundTextureName = string.Format("Images/2x/{0}",DailySpecialPanelViewModel.DAILY_SPECIAL_DRESSUP_BG);
		}

		OnSaleBackgroundTextureName = DailySpecialPanelViewModel.ON_SALE_DRESSUP_BG;
	}

	private void OnV4VCEventRegistered() {

		VideoAdsItemGemAmountText = GameController.Instance.GemsForUnlockingVideoAdsItem + string.Empty;

		if (!V4VCEventRegistered) {
			OmgGameEvents.UnlockDailyItemEvent -= RegisterUnlockDailyItemEvent;
			OmgGameEvents.UnlockDailyItemEvent += RegisterUnlockDailyItemEvent;
			V4VCEventRegistered = true;
		}
	}

	private void RegisterUnlockDailyItemEvent(string currency,float amount,DressupElementViewModel devm) {
		OnV4VCResult (true,"UnlockItem",1,devm);
	}

	private void OnV4VCResult(bool success, string name, int amount,DressupElementViewModel devm) {
		Debug.Log ("DressupViewModel OnV4VCResult success: " + success);
		
		if (success) {
			Debug.Log ("DressupViewModel OnV4VCResult devm != null: " + (devm != null) );
			if (devm != null) {
				devm.OnBuyItem (0);
				TenjinService.SendEvent("claim_video_ads_item_lv" + UserDataService.UserData.UserLevel);
			}
		}
	}

	public void ShowWatchVideoAdsItemPanel(DressupElementViewModel obj) {
		if (obj != null) {
			bool isRewardedVideoAvailble = UserDataService.RewardedVideoAvailble;
			TenjinService.SendEvent("watch_video_ads_item_lv" + UserDataService.UserData.UserLevel);
			if (isRewardedVideoAvailble) {
				OmgGameEvents.SetSelectedDressupElement (obj);
				OmgGameEvents.showRewardBasedAd (OmgGameEvents.OmgRewardType.UnlockDailyItem);
			} else {
                if (HttpRequest.UnityIsInternetReachable)
                {
                    if (UserDataService.DailySpecialItemVideoAdsNotAvailableCounter < 5) {
						UserDataService.DailySpecialItemVideoAdsNotAvailableCounter++;
						ShowAlert(AlertFactory.CreateVideoAdsNotReadyAlert());
					} else {
						ShowAlert(AlertFactory.CreateBuyVideoAdsItemWithGemAlert(GameController.Instance.GemsForUnlockingVideoAdsItem), BuyVideoAdsItemWithGem);
					}
				} else {
					ShowAlert(AlertFactory.CreateVideoAdsNotInterntAlert());
				}				
			}
		}
	}
	
	public ICommand BuyVideoAdsItemWithGemCommand {
		get {
			return _BuyVideoAdsItemWithGemCommand
			?? (_BuyVideoAdsItemWithGemCommand = new MvxCommand(()=>BuyVideoAdsItemWithGem()));
		}
	}
	
	private void BuyVideoAdsItemWithGem() {
		var devm = OmgGameEvents.GetSelectedDressupElement ();
		OmgGameEvents.ClearSelectedDressupElementViewModel ();
		OnDesignWithFixedGem (devm, GameController.Instance.GemsForUnlockingVideoAdsItem);
	}
	
	private void OnDesignWithFixedGem(DressupElementViewModel devm, int gem) {
		
		if (devm != null) {
            if (devm is DailySpecialElementViewModel) {
                (devm as DailySpecialElementViewModel).OnBuyItem(gem);

            } else {
                devm.OnBuyItem(gem);
            }

			TenjinService.SendEvent("claim_video_ads_item_with_gem_lv" + UserDataService.UserData.UserLevel);;
		}
	}
	
	private void OnBuyDailyItem(IDressupObject obj) {
	}

    public void OnOpenPopup() {
		this.DoneCommand.Execute(null);
    }

    public void OnLeave() {
		DressupBg = string.Empty;
		IsCalledCloseCommand = true;

		foreach (var elementViewModel in DressupObjectList)
		{
			if (elementViewModel.DressupObject != null)
			{
				elementViewModel.DressupObject.IsShowingInfo = false;
			}	
        }

		if (DressupMode == DressupModeEnum.Contest && _contest != null) {
			ShowSubmitYesNoPanel = false;
			ContestBgTexture = null;
		}

		RemoveSnapshotTex();

		GameController.Instance.StatusBarViewModel.OnOpenPopup -= OnOpenPopup;		
		GameController.Instance.StatusBarViewModel.SetStatus(StatusBarViewModel.StatusBarType.Normal);
		
		if (DisplayMannequin) {
			GameController.Instance.StatusBarViewModel.OnOpenningChatWindow -= OnOpenningChatWindow;
		}

        try
        {
            if (_dressupManager != null && _dressupManager.DressupCameraImpl != null)
            {
                var charater = _dressupManager.DressupCameraImpl.GetDialogCharacter();
                if (charater != null)
                {
                    if (charater.IsYou())
                    {                                                
                        UpdateUserWearingProfile();
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
		SaveDressup();
		_hideUnlockWithGemsButton ();

		CloseCommand.Execute(null);
		_isEntered = false;
		_LastSelectedCat = DressupTabEnum.None;
    }
	
    protected override bool DoClose() {
		LockedItemDressupObject = null;
		
		GameController.Instance.CharacterService.ShowCharacters(true);
		if (_dressupManager != null) {
			if (_contest != null && _contest.OptionalRotateAngle != 0) {
				_dressupManager.ResetCharacterRotation();
			}
			_dressupManager.OnClose();
			_dressupManager = null;
		}
		DisplayMannequin = false;
		UserFurnitureId = 0;

		_productCategoryLevelReqDict = null;

		if (_didChange) {
			switch (DressupMode) {
			case DressupModeEnum.Mannequin:
				OmgGoogleAnalyticsService.Instance.LogGameActionEvent("Dressup_Mannequin", this.UserDataService.UserData.UserLevel);
				break;
			case DressupModeEnum.Dressup:
				OmgGoogleAnalyticsService.Instance.LogGameActionEvent("Dressup_Staff", this.UserDataService.UserData.UserLevel);
				//Retention
				OmgGoogleAnalyticsService.Instance.LogRetentionModel("Dressuped_Avatar");
				break;
			}
		}

		if (this.DressupMode == DressupModeEnum.Contest) {
			GameController.Instance.ContestRequirementService.OnLeaveFashionContest ();
		}
		
		return this.Close(this);
	} 

	public void UpdateDressupCamera (int cat) {
		if (_dressupManager != null) {
			_dressupManager.UpdateDressupCamera (cat);
		}
	}
}
