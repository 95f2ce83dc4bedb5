/*
 * Runs the dress-up screen's commands and entry points. The Show* methods prepare the screen for a
 * staff character, a staff character with a brand, a contest entry or a mannequin. Each one sets
 * the background flags, the selected tab and the item list, then creates a fresh dressup manager.
 * Each sets _isEntered only after setup succeeds. Commands then act through that manager:
 * switching tabs, opening the filter view, clearing or undoing the outfit, and saving on exit.
 * Sharing runs in three steps: DoShareOutfit captures SnapshotTex, ShareSnapshotCommand opens
 * AskForAdvice, and ShareOutfit uploads the texture and clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using EvdaFen.Efa;
using SellaZo.Models.DB;
using SellaZo.Repositories;
using SellaZo.Services;
using UnityEngine;
using DG.Tweening;
using SellaZo.Services.Tracking;
using SellaZo.Services.Tracking.Normal;

using System.Windows.Input;

public partial class DressupViewModel : BaseViewModel, IDressupViewModel {
    /// <summary>
    /// Uploads SnapshotTex through ContestService.UploadImage, passing the current UnbiasedTime as
    /// a string. On success the returned url, the message and ContestBgTexture go to
    /// StatusBarViewModel.DoShareOutfit. On failure a network-problem alert is shown with an empty
    /// close action.
    /// </summary>
    void ShareOutfit(string msg) {
        var now = UnbiasedTime.Instance.Now().ToString();
        GameController.Instance.ContestService.UploadImage(SnapshotTex, now, true,
            delegate(bool success, string url) {
                if (success) {
                    GameController.Instance.StatusBarViewModel.DoShareOutfit(msg, ContestBgTexture, url);
                } else {
                    ShowAlert(AlertFactory.CreateNetworkProblemAlert(string.Empty), () => { }); 
                }
            });
        // These lines run as soon as UploadImage returns, without waiting for its callback. The
        // advice panel therefore closes at once, and a second share needs a new snapshot from
        // DoShareOutfit.
        AskForAdvice.Enabled = false;
        SnapshotTex = null;
    }

    // Commands

    public ICommand ShareSnapshotCommand {
        get {
            // The command is built once and cached. It opens AskForAdvice only when a snapshot has
            // already been captured, so the share panel cannot appear before DoShareOutfit has
            // filled SnapshotTex.
            return _shareSnapshotCommand ?? (_shareSnapshotCommand = new MvxCommand(() => {
                if (SnapshotTex != null && AskForAdvice != null)
                    AskForAdvice.Enabled = true;
            }));
        }
    }
    public ICommand ShareOutfitCommand {
        get {
            // Unlike the cached commands, this getter returns a new MvxCommand each time it is
            // read.
            return new MvxCommand(DoShareOutfit);
        }
    }
    /// <summary>
    /// Does nothing unless the user's profile has a club. RestoreAfterSnapshot runs on both the
    /// success and the failure callback of either capture path, so the screen is always restored
    /// after PrepareSnapShot has changed it.
    /// </summary>
    void DoShareOutfit() {
        if (DynamoDBService.MyUserProfile.HasClub) {
            ForShareClub = true;
            PrepareSnapShot();
            RemoveSnapshotTex();
            // Keeps the FashionSnapshotSize aspect ratio at full screen height. For example, a 3x4
            // size on a 1920-pixel-high screen gives a width of 3 * 1920 / 4 = 1440.
            float height = Screen.height;
            float width = ContestService.FashionSnapshotSize.x * height / ContestService.FashionSnapshotSize.y;
            if (IsContest) {
                // Captures a rectangle centred horizontally. Because height equals Screen.height,
                // the y offset is always 0. On a 2560-wide screen with width 1440, x = (2560 -
                // 1440) / 2 = 560.
                GameController.Instance.OthographicScreenCapturer.CaptureScreen(new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height),
                    tex => {
                        SnapshotTex = tex;
                        RestoreAfterSnapshot();
                    },
                () => {
                    RestoreAfterSnapshot();
                });
            }
            else {
                // Outside contests, a snapshot is taken with two backgrounds and only the white
                // one is kept. The (int) casts drop any fractional part of the computed width.
                GameController.Instance.OrthographicCameraSetup.TakeSnapShotWith2Textures((int) width,(int) height,
                    (whiteBg, blackBg) => {
                        SnapshotTex = whiteBg;
                        RestoreAfterSnapshot();
                    }, () => {
                        RestoreAfterSnapshot();
                    });
            }
        }
    }

    public ICommand FilterButtonCommand {
        get {
            return new MvxCommand(OpenFilterView);
        }
    }

    /// <summary>
    /// Picks a FilterListType from the selected tab and, for the Worn tab and the final branch,
    /// from the category selection. Every branch opens FilterViewModel with PositionType Dressup.
    /// The click is tracked for the Brand tab, the Worn tab and the final branch, but not for
    /// Contest or VipShop.
    /// </summary>
    void OpenFilterView() {
        if (SelectedTab == DressupTabEnum.Brand) {
            FilterViewModel.Parameters brandParam = new FilterViewModel.Parameters();
            brandParam.PositionType = FilterPosition.Dressup;
            brandParam.ListType = FilterListType.Brand;
            base.ShowViewModel<FilterViewModel>(brandParam);

            #region Analytics Tracking
            SellaZo.Services.Tracking.Normal.EventTracking.TrackClickFilterEvent(GameController.Instance.CurrentBoutique.BoutiqueEquipmentId);
            #endregion
        }
        else if (SelectedTab == DressupTabEnum.Worn) {
            // When the first category is selected, the "all" list type is used. An empty
            // CategoryList falls through to the Look list.
            if (CategoryList.Count > 0 && CategoryList.First().IsSelected) {
                FilterViewModel.Parameters wornAllParam = new FilterViewModel.Parameters();
                wornAllParam.PositionType = FilterPosition.Dressup;
                wornAllParam.ListType = FilterListType.AllLook;
                base.ShowViewModel<FilterViewModel>(wornAllParam);

            }
            else {
                FilterViewModel.Parameters wornParam = new FilterViewModel.Parameters();
                wornParam.PositionType = FilterPosition.Dressup;
                wornParam.ListType = FilterListType.Look;
                base.ShowViewModel<FilterViewModel>(wornParam);

            }
            #region Analytics Tracking
            SellaZo.Services.Tracking.Normal.EventTracking.TrackClickFilterEvent(GameController.Instance.CurrentBoutique.BoutiqueEquipmentId);
            #endregion
        }
        else if(SelectedTab == DressupTabEnum.Contest) {

            FilterViewModel.Parameters contestParam = new FilterViewModel.Parameters();
            contestParam.PositionType = FilterPosition.Dressup;
            contestParam.ListType = FilterListType.Award;
            base.ShowViewModel<FilterViewModel>(contestParam);
        }
        else if (SelectedTab == DressupTabEnum.VipShop) {
            FilterViewModel.Parameters contestParam = new FilterViewModel.Parameters();
            contestParam.PositionType = FilterPosition.Dressup;
            contestParam.ListType = FilterListType.VipShop;
            base.ShowViewModel<FilterViewModel>(contestParam);

        }
        else {
            // Covers every tab not matched above. As on the Worn tab, selecting the first category
            // chooses the AllFashion list.
            if (CategoryList.Count > 0 && CategoryList.First().IsSelected) {

                FilterViewModel.Parameters AllClothingscontestParam = new FilterViewModel.Parameters();
                AllClothingscontestParam.PositionType = FilterPosition.Dressup;
                AllClothingscontestParam.ListType = FilterListType.AllFashion;
                base.ShowViewModel<FilterViewModel>(AllClothingscontestParam);


            }
            else {
                // The flag becomes true when a selected entry in CategoryList has Index 47.
                // The loop keeps running after a match.
                bool isCatSelected = false;
                foreach(var cat in CategoryList) {
                    if(cat.Index == 47 && cat.IsSelected) {
                        isCatSelected = true;
                    }
                }
                if(isCatSelected == true) {
                    FilterViewModel.Parameters contestTattooParam = new FilterViewModel.Parameters();
                    contestTattooParam.PositionType = FilterPosition.Dressup;
                    contestTattooParam.ListType = FilterListType.Tattoo;
                    base.ShowViewModel<FilterViewModel>(contestTattooParam);
                }
                else {

                    FilterViewModel.Parameters contestOtherParam = new FilterViewModel.Parameters();
                    contestOtherParam.PositionType = FilterPosition.Dressup;
                    contestOtherParam.ListType = FilterListType.Other;
                    base.ShowViewModel<FilterViewModel>(contestOtherParam);

                }

            }

            #region Analytics Tracking
            SellaZo.Services.Tracking.Normal.EventTracking.TrackClickFilterEvent(GameController.Instance.CurrentBoutique.BoutiqueEquipmentId);
            #endregion

        }
    }

    public ICommand RemoveAllButtonCommand {
        get {
            return new MvxCommand(RemoveAll);
        }
    }
    /// <summary>
    /// Clears the whole outfit. It first drops the preview state, the locked item and _lastItemId,
    /// then cancels any running preview before calling UnequipAllItem. The share button is turned
    /// on only outside mannequin mode, and only when CanChangeLook is true.
    /// </summary>
    void RemoveAll() { 
        isPreviewing = false;
        LockedItemDressupObject = null;
        _lastItemId = 0;
        if (_dressupMode != DressupModeEnum.Mannequin )
        {
            if (CanChangeLook == true)
            {

                ShowShareButton =true;

            }
        }
        _cancelCurrentPreview(true);
        UnequipAllItem();
    }

    public ICommand PreviousWornCommand {
        get {
            return new MvxCommand(UndoWorn);
        }
    }
    /// <summary>
    /// Has the same resets and share-button rule as RemoveAll, but re-equips the previous items
    /// instead of removing everything. OnBackButtonClikced empties the manager's PreviousWornList
    /// on exit.
    /// </summary>
    void UndoWorn() {
        
        isPreviewing = false;
        LockedItemDressupObject = null;
        _lastItemId = 0;          
        if (_dressupMode != DressupModeEnum.Mannequin)
        {
            if (CanChangeLook == true)
            {
                ShowShareButton = true;

            }
        }
        _cancelCurrentPreview(true);
        EquipAllPreviousItem();
    }

    public ICommand OnTabSelectedCommand {
        get {
            if (_onTabSelected == null)
            {
                // The tab arrives as an int and is cast to DressupTabEnum. Selecting the current
                // tab again is a no-op. Exceptions are only logged, so a failure partway through
                // leaves the properties already set in place.
                _onTabSelected = new MvxCommand<int>(tabIntValue =>
                {
                    try
                    {
                        DressupTabEnum tab = (DressupTabEnum)tabIntValue;
                        if (SelectedTab == tab)
                            return;

                        // The preview is cancelled and the worn items are saved before SelectedTab
                        // changes. This way the current outfit is stored before the item list
                        // below is reloaded for the new tab.
                        _cancelCurrentPreview(true);

                        _dressupManager.SaveCurrentWornItems();


                        SelectedTab = tab;
                        // DailySpecial and VipShop use their own background flags with DressupBg
                        // cleared. Contest screens keep their background, and the cheat flag
                        // forces the white background instead.
                        if ((tab == DressupTabEnum.DailySpecial) || (tab == DressupTabEnum.VipShop))
                        {
                            if (tab == DressupTabEnum.DailySpecial && !IsContest)
                            {
                                if (GameController.Instance.MainMenuViewModel.CheatShowWhiteDressupBg)
                                {
                                    ShowWhiteDressupBg = true;
                                    ShowDailyDressupBg = false;
                                    ShowVipShopDressupBg = false;
                                }
                                else
                                {
                                    DressupBg = string.Empty;
                                    ShowDailyDressupBg = true;
                                    ShowVipShopDressupBg = false;
                                    ShowWhiteDressupBg = false;
                                }
                            }
                            if (tab == DressupTabEnum.VipShop)
                            {
                                // Users below level 3 are shown an alert, but the switch to the
                                // VipShop tab still goes ahead.
                                if (UserDataService.UserData.UserLevel < 3)
                                {
                                    ShowAlert(AlertFactory.CreateNoVipShopItemsAlert(), null);
                                }
                                if (!IsContest)
                                {
                                    if (GameController.Instance.MainMenuViewModel.CheatShowWhiteDressupBg)
                                    {
                                        ShowWhiteDressupBg = true;
                                        ShowDailyDressupBg = false;
                                        ShowVipShopDressupBg = false;
                                    }
                                    else
                                    {
                                        DressupBg = string.Empty;
                                        ShowVipShopDressupBg = true;
                                        ShowDailyDressupBg = false;
                                        ShowWhiteDressupBg = false;
                                        ChangeIconsInVipShop = !ChangeIconsInVipShop;
                                    }


                                }
                                // Saves the current sort order before forcing VipLevelAscending.
                                // UpdateSortButtons is flipped rather than set, so its value
                                // changes on every switch.
                                LastAssetSortOrder = AssetSortOrder;
                                AssetSortOrder = AssetSortOrder.VipLevelAscending;
                                UpdateSortButtons = !UpdateSortButtons;
                            }
                        }
                        else
                        {
                            if (!IsContest)
                            {
                                // The Worn tab keeps whatever background is already shown. When
                                // CurrentBoutique is null, the white background is used, so
                                // DressupScreen is never read from a null boutique.
                                if (tab != DressupTabEnum.Worn)
                                {
                                    if ((GameController.Instance.MainMenuViewModel.CheatShowWhiteDressupBg) ||
                                        (GameController.Instance.CurrentBoutique == null))
                                    {
                                        ShowWhiteDressupBg = true;
                                        ShowDailyDressupBg = false;
                                        ShowVipShopDressupBg = false;
                                    }
                                    else
                                    {
                                        ShowVipShopDressupBg = false;
                                        ShowDailyDressupBg = false;
                                        ShowWhiteDressupBg = false;
                                        DressupBg = GameController.Instance.CurrentBoutique.DressupScreen;
                                    }
                                }
                                ChangeIconsInVipShop = !ChangeIconsInVipShop;
                            }
                            // Leaving the VIP shop restores the sort order saved on entry. For
                            // example, LevelAscending becomes VipLevelAscending in VipShop and
                            // returns to LevelAscending on Fashion. Non-VIP orders are left as
                            // they are.
                            if (AssetSortOrder == AssetSortOrder.VipLevelDescending || AssetSortOrder == AssetSortOrder.VipLevelAscending)
                            {
                                AssetSortOrder = LastAssetSortOrder;
                                UpdateSortButtons = !UpdateSortButtons;
                            }
                        }

                        // Mannequins reload from _whiteList, which ShowMannequin builds. Other
                        // modes reload the full subcategory list. Both pass true.
                        if (_dressupMode == DressupModeEnum.Mannequin)
                        {
                            _loadMannequinSubcategoryElements(_whiteList, true);
                        }
                        else
                        {
                            _loadSubcategoryElements(true);
                        }
                        _hideUnlockWithGemsButton();
                        _updateCategoryLock();
                        _refreshMiscUI();
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                    }
                });
            }

            return _onTabSelected;
            
        }
    }

    public ICommand DoneCommand {
        get {
            return _doneCommand ?? (_doneCommand = new MvxCommand(() => OnBackButtonClikced()));
        }
    }

    /// <summary>
    /// Wraps the exit in openState. When quest 4001 is available and the alert has not yet been
    /// shown, openState is handed to ShowAlert together with an empty action. Otherwise openState
    /// runs directly.
    /// </summary>
    public void OnBackButtonClikced()
    {
        Action openState = () =>
        {
            // Empties the undo history, so a later visit does not restore items from this session.
            if (_dressupManager != null && _dressupManager.PreviousWornList.Count() > 0)
            {
                _dressupManager.PreviousWornList.Clear();
            }

            // Saving and leaving happen only after a Show* method has completed setup. Before
            // that, openState only sets the alert flag.
            if (_isEntered)
            {
                bool saveResult = true;
                // saveResult stays true when nothing changed. When something changed, it becomes
                // the negation of SaveDressup's return value, so the state change below runs only
                // when SaveDressup returns false.
                if (_didChange) // save if changed
                    saveResult = !SaveDressup();

                if (saveResult) {

                    if (DressupMode == DressupModeEnum.Contest && _contest != null) {

                        StateService.Instance.GoToContestState(_contest.ContestId, false);
                        if (GameController.Instance.QuestService.HaveFinishedQuest)
                        {
                        }
                    }
                    else {
                        StateService.Instance.GoToNormalState();
                    }
                }
                else {
                    // Otherwise the screen is left only when the manager reports a pending quest
                    // completion. It goes to the popup state when popups are queued and no unlock
                    // popup is showing, and to the normal state otherwise.
                    if (_dressupManager.PendingQuestComplete) {
                        if (ShowingUnlockDressupItemPopup == false && GameController.Instance.QueuePopupService.QueueCount > 0) {
                            StateService.Instance.GoToPopupState();
                        }
                        else {
                            StateService.Instance.GoToNormalState();
                        }
                    }
                }

                // A mannequin's art model is reset to unit scale on exit.
                if (_FurnitureView != null) {
                    _FurnitureView.ArtModel.localScale = Vector3.one;
                }

                TriggerAutoClose = false;

            }
            // Once openState has run, later back presses skip the quest alert.
            itemNotselectedAlertShown = true;
        };

        bool nuxQuestAvailable = GameController.Instance.QuestService.AvailQuestIdList.Contains(4001);
        if (nuxQuestAvailable && !this.itemNotselectedAlertShown) {
            this.ShowAlert(AlertFactory.CreateNUXItemNotselectedAlert(), openState, () => { return; });
        }
        else {
            openState();
        }
    }

    public ICommand ChangeLightModeCommand {
        get {
            return _ChangeLightModeCommand ?? (_ChangeLightModeCommand = new MvxCommand(() => {
                

            }));
        }
    }


    /// <summary>
    /// Enters staff dress-up from a parameter object. A brand target is handed to
    /// ShowStaffWithBrand and returns early. Otherwise the target type decides whether a product,
    /// the daily special or a customization is focused. The shared tail then updates locks and UI,
    /// marks the screen entered and resets PanLevel.
    /// </summary>
    public void ShowStaff(ChangeToDressUpStateParameter p)
    {
        List<UserCharacterWornItem> charWornItem = UserDataService.GetUserCharacterWornItemList(UserDataService.GetUserCharacterByCharacterId(p.Character.CharacterId)).ToList();
        foreach (var item in charWornItem)
        {
            Debug.Log(string.Format("0  Worn at ShowStaff(ChangeToDressUpStateParameter p online):OmgCharacterName:{0} | ItemID {1}", p.Character.CharacterName, item.ItemId));
        }

        TriggerAutoClose = false;
        if (GameController.Instance.MainMenuViewModel.CheatShowWhiteDressupBg)
        {
            ShowWhiteDressupBg = true;
            ShowDailyDressupBg = false;
            ShowVipShopDressupBg = false;
        }
        else
        {
            ShowWhiteDressupBg = false;
            ShowVipShopDressupBg = false;
            ShowDailyDressupBg = false;
            DressupBg = GameController.Instance.CurrentBoutique.DressupScreen;
        }
        // The download panel appears only above user level 3.
        ShowDownloadPanel = UserDataService.CurrentLevelConfig.UserLevel > 3;
        if (this.AssetSortOrder == AssetSortOrder.VipLevelAscending || this.AssetSortOrder == AssetSortOrder.VipLevelDescending)
        {
            this.AssetSortOrder = AssetSortOrder.LevelAscending;
        }

        // Product and customization targets get a fresh dress-up filter, so a filter left from an
        // earlier visit does not hide the target.
        if (p.ProductId > 0 || p.YouCustomizationId > 0) {
            this.UserDataService.DressupFilterParm = new FilterParm(FilterParm.FilterTypeEnum.DRESS_UP);
        }

        if (p.BrandId > 0) {
            ShowStaffWithBrand(p.Character, p.BrandId);
            return;
        }

        SellaZo.Services.OmgCharacter character = p.Character;
        // Only the character whose id equals SM_CHARACTERID may change look. This flag also gates
        // the share button in RemoveAll and UndoWorn.
        CanChangeLook = p.Character.CharacterId == Constants.SM_CHARACTERID;
        DressupMode = DressupModeEnum.Staff;
        ShowZoomButton = true;
        _didChange = false;
        TitleBarText = character.DisplayName;
        IsContest = false;
        ContestIcon = null;

        // A new manager is created on every entry, and its equipped items are reloaded before any
        // list is focused.
        _dressupManager = new CharacterDressupManager(UserDataService, character, this);
        _dressupManager.ReloadEquippedItems(true);

        if (p.TargetObjectType == ChangeToDressUpStateParameter.DressupObjectType.Product || p.CategoryId == 6) {
            //the deeplink param is look
            if (p.CategoryId == 6) {
                SelectedTab = DressupTabEnum.Look;
            }
            else {
                SelectedTab = DressupTabEnum.Fashion;
            }


            // When the product exists, its item's category replaces p.CategoryId, and an accessory
            // item switches to the Look tab. With no product, p.CategoryId is used as given.
            Product prod = UserDataService.GetProduct(p.ProductId);
            int categoryId = 0;
            if (prod != null)
            {
                Item item = this.UserDataService.GetItem(prod.ItemId);
                if ( this.UserDataService.IsAccessory(item)){
                    SelectedTab = DressupTabEnum.Look;
                }
                if (item != null)
                {
                    categoryId = item.CategoryId;
                }
            }
            else {
                categoryId = p.CategoryId;
            }
            // Passes true only when no category was resolved. A resolved category is then selected
            // and scrolled to.
            _loadSubcategoryElements(categoryId == 0);
            if (categoryId > 0)
            {

                _onCategorySelected(categoryId);
                jumpToCategory(categoryId);
            }
            // Scrolls to the dressup object for the requested product. If the user has not
            // unlocked it, the quest-lock popup check runs with the item's unlock quest id.
            IDressupObject d = _dressupObjects.Where(x => x.GetProductId() == p.ProductId).FirstOrDefault();

            if (d != null) {
                int index = DressupObjects.IndexOf(d);
                jumpTo(index);

                if(!GameController.Instance.UserDataService.HasUserUnlockItem(d)) {
                    _checkDisplayQuestLockedPopup(d.GetUnlockQuestId());
                }
                Debug.Log("Selected index: " + index);
            }

        }
        else if (p.TargetObjectType == ChangeToDressUpStateParameter.DressupObjectType.DailySpecial)
        {
            // Goes through the tab command, so the background and sort handling for that tab is
            // applied here as well.
            OnTabSelectedCommand.Execute(8);
            UserDataService.IsWaitingToShowDailyDressupPanelForToday = false;
        }


        else {
            // Both the customization path and the plain-category path open the Look tab. The
            // category comes from the customization's item when one exists.
            int categoryId = 0;
            YouCustomization youCust = UserDataService.GetYouCustomization(p.YouCustomizationId);
            if (youCust != null) {
                Item item = UserDataService.GetItem(youCust.ItemId);
                if (item != null) {
                    categoryId = item.CategoryId;
                }
                SelectedTab = DressupTabEnum.Look;
            }
            else {
                categoryId = p.CategoryId;
                SelectedTab = DressupTabEnum.Look;
            }
            _loadSubcategoryElements(categoryId == 0);
            if (categoryId > 0)
            {
                _onYouCustomizationSelected(categoryId);
            }
            if (youCust != null)
            {
                // Scrolls to the first object whose item id matches the customization, and runs
                // the locked-item check for it.
                foreach (IDressupObject d in _dressupObjects)
                {
                    if (d.GetItemId() == youCust.GetItemId())
                    {
                        int index = DressupObjects.IndexOf(d);
                        jumpTo(index);

                        if (!GameController.Instance.UserDataService.HasUserUnlockItem(d))
                        {
                            _checkDisplayQuestLockedPopup(d.GetUnlockQuestId());
                        }
                        break;

                    }
                }
            }
            else
            {
                // With no customization, all items are re-initialised. The worn-item count is
                // logged before and after ReInitAllItems.
                List<UserCharacterWornItem> charWornItem2 = UserDataService.GetUserCharacterWornItemList(UserDataService.GetUserCharacterByCharacterId(p.Character.CharacterId)).ToList();
                Debug.Log(string.Format("UserDataService: ShowIsInitialization-online: should not happen online; Current Wearing item {0}", charWornItem2.Count));
                ReInitAllItems();
                charWornItem2 = UserDataService.GetUserCharacterWornItemList(UserDataService.GetUserCharacterByCharacterId(p.Character.CharacterId)).ToList();
                Debug.Log(string.Format("UserDataService: afterReInit: should not happen online; Current Wearing item {0}", charWornItem2.Count));

            }
        }
        _updateCategoryLock();
        _refreshMiscUI();
        _isEntered = true;

        #region Analytics Tracking
        SellaZo.Services.Tracking.Normal.EventTracking.TrackOpenDressupCharacter(GameController.Instance.CurrentBoutique.BoutiqueEquipmentId);
        #endregion

        PanLevel = 0;

        // Raises PanLevel explicitly after resetting it to 0.
        RaisePropertyChanged(() => PanLevel);

        OmgGoogleAnalyticsService.Instance.LogScreen("DressupStaff");
    }

    /// <summary>
    /// Show staff for product, youCustomize, contest
    /// </summary>
    public void ShowStaff(OmgCharacter character, bool selectDefault = true)
    {
        // Lighter entry used on its own and by ShowStaffWithBrand. When selectDefault is false,
        // the caller has already chosen the tab and list, so ReInitAllItems and _refreshMiscUI are
        // skipped. This overload leaves CanChangeLook and ShowZoomButton unchanged.
        TriggerAutoClose = false;
        if (GameController.Instance.MainMenuViewModel.CheatShowWhiteDressupBg)
        {
            ShowWhiteDressupBg = true;
            ShowDailyDressupBg = false;
            ShowVipShopDressupBg = false;
        }
        else
        {
            ShowWhiteDressupBg = false;
            ShowVipShopDressupBg = false;
            ShowDailyDressupBg = false;
            DressupBg = GameController.Instance.CurrentBoutique.DressupScreen;
        }

        DressupMode = DressupModeEnum.Staff;
        _didChange = false;

        // VIP sort orders belong only to the VipShop tab, so entering the screen resets them to
        // LevelAscending.
        if (this.AssetSortOrder == AssetSortOrder.VipLevelAscending || this.AssetSortOrder == AssetSortOrder.VipLevelDescending)
        {
            this.AssetSortOrder = AssetSortOrder.LevelAscending;
        }

        if (selectDefault)
        {
            SelectedTab = DressupTabEnum.Fashion;
            _loadSubcategoryElements();
        }

        TitleBarText = character.DisplayName;
        IsContest = false;
        ContestIcon = null;

        // Here the manager is built with a fourth argument of true, which the parameter overload
        // does not pass.
        _dressupManager = new CharacterDressupManager(UserDataService, character, this, true);
        _dressupManager.ReloadEquippedItems(true);


        _updateCategoryLock();

        if (selectDefault)
        {
            ReInitAllItems();
            _refreshMiscUI();
        }
        _isEntered = true;

        #region Analytics Tracking
        SellaZo.Services.Tracking.Normal.EventTracking.TrackOpenDressupCharacter(GameController.Instance.CurrentBoutique.BoutiqueEquipmentId);
        #endregion
        OmgGoogleAnalyticsService.Instance.LogScreen("DressupStaff");
    }
    /// <summary>
    /// Selects the Brand tab, loads its list, selects the brand and scrolls to it before ShowStaff
    /// runs with selectDefault false. That way ShowStaff creates the manager without replacing this
    /// tab and list.
    /// </summary>
    public void ShowStaffWithBrand(OmgCharacter character, int brandId) {

        TriggerAutoClose = false;
        Brand brand = UserDataService.GetBrand(brandId);
        SelectedTab = DressupTabEnum.Brand;
        _loadSubcategoryElements(false);

        _onBrandSelected(brandId);
        jumpToBrand(brandId);

        ShowStaff(character, false);
    }
    /// <summary>
    /// Enters dress-up for a contest entry. If the contest is not found, it returns after setting
    /// DressupMode and CanChangeLook but before _isEntered, so the back button will neither save
    /// nor change state. The contest's zoom and rotation are applied after the manager is created.
    /// </summary>
    public void ShowContestWithStaff(OmgCharacter character, int contestId, bool selectDefault = true, bool showContestTip = false) {
        UnityEngine.Debug.Log("Show contest staff");
        if (GameController.Instance.MainMenuViewModel.CheatShowWhiteDressupBg)
        {
            ShowWhiteDressupBg = true;
            ShowDailyDressupBg = false;
            ShowVipShopDressupBg = false;
        }
        else
        {
            ShowWhiteDressupBg = false;
            ShowVipShopDressupBg = false;
            ShowDailyDressupBg = false;
            DressupBg = string.Empty;
        }

        // Contest entries always start with a fresh dress-up filter.
        this.UserDataService.DressupFilterParm = new FilterParm(FilterParm.FilterTypeEnum.DRESS_UP);
        DressupMode = DressupModeEnum.Contest;
        _didChange = false;
        CanChangeLook = character.CharacterId == Constants.SM_CHARACTERID; 

        _contest = GameController.Instance.ContestService.GetContest(contestId);
        if (_contest == null) {
            return;
        }
        // Fills the share panel's default text with the contest title.
        AskForAdvice.DefaultText = string.Format("Like this look for {0}?", _contest.Title);

        if (selectDefault) {
            SelectedTab = DressupTabEnum.Fashion;
            _loadSubcategoryElements(true);
        }

        TitleBarText = _contest.Title;
        IsContest = true;
        ContestIcon = _contest.MoodboardIconPath;
        ContestBgTexture = _contest.FashionPath;
        ContestSubmissionCost = _contest.ReqKey;

        _dressupManager = new CharacterDressupManager(UserDataService, character, this, true);
        _dressupManager.ReloadEquippedItems(true);

        _updateCategoryLock();

        ReInitAllItems();
        _refreshMiscUI();
        _isEntered = true;
        ShowDownloadPanel = UserDataService.CurrentLevelConfig.UserLevel > 3;


        // A zoom level of 0 means the contest sets no zoom, so the zoom button stays available.
        // Any other value fixes the zoom and hides the button.
        ZoomLevel = _contest.OptionalZoomLevel;
        RaisePropertyChanged(() => ZoomLevel);
        Debug.Log("ZoomLevel: " + ZoomLevel);

        PanLevel = 0;

        if (ZoomLevel == 0)
        {
            ShowZoomButton = true;
        }
        else
        {
            ShowZoomButton = false;
        }
        // Rotates the character only when the contest gives a non-zero angle. This must come after
        // the manager is created above.
        if (_contest.OptionalRotateAngle != 0)
        {
            _dressupManager.rotateCharacter(_contest.OptionalRotateAngle);
        }

        CanContestSnapshot = true;
        OmgGoogleAnalyticsService.Instance.LogScreen("ContestDressupSnapshot");
        // The active contest id comes from ContestIndicatorViewModel and may differ from _contest.
        // Both must have onboarding enabled for the repeating swipe animation to play.
        int activeContestIdForPlayAnimation = ContestIndicatorViewModel.ActiveContestId;
        Contest activeContest = UserDataService.GetContest(activeContestIdForPlayAnimation);

        // Deferred through DelayFrame under DressupPlaySwipeRightAnimationId. The repeating
        // animation needs the SM character and both onboarding flags. Otherwise the SM character
        // gets the one-off coroutine when showContestTip is set. The submission tip depends only
        // on showContestTip, inside the null check.
        GameController.Instance.DelayFrame(DressupPlaySwipeRightAnimationId, () =>
        {

            if (_contest != null && activeContest != null)
            {
                if ((character.CharacterId == Constants.SM_CHARACTERID) && _contest.EnableOnboarding == 1 && activeContest.EnableOnboarding == 1)
                {
                    Debug.Log("---------Playing anim---------");
                    this.DressupPlaySwipeRightAnimation.DoRepeatWithDelay();
                }
                else if ((character.CharacterId == Constants.SM_CHARACTERID) && showContestTip)
                {
                    StartCoroutine(PlayContestTopSwipeRightAnim());
                }

                if (showContestTip)
                {
                    ShowContestDressupSubmissionTip(_contest);
                }
            }
        });
    }
    /// <summary>
    /// Enters dress-up for a mannequin furniture piece. It narrows the dialog camera's clip range,
    /// resolves the furniture and its view, and builds a category whitelist from the mannequin
    /// settings. It then picks the tab, creates a MannequinDressupManager and scrolls to any
    /// requested product. Finally it aligns the mannequin body with an idle bone if one is found.
    /// </summary>
    public void ShowMannequin(ChangeToDressUpStateParameter p) {
        ShowVipShopDressupBg = false;
        ShowDailyDressupBg = false;
        DressupBg = GameController.Instance.CurrentBoutique.DressupScreen;
        DressupMode = DressupModeEnum.Mannequin;
        ShowZoomButton = false;
        ShowDownloadPanel = false;
        _didChange = false;

        if (this.AssetSortOrder == AssetSortOrder.VipLevelAscending || this.AssetSortOrder == AssetSortOrder.VipLevelDescending)
        {
            this.AssetSortOrder = AssetSortOrder.LevelAscending;
        }

            // setup Mannequin
        GameController.Instance.DialogCamera.depth = 2;
        // Objects nearer than 2.9 or farther than 4 units from the dialog camera are clipped. The
        // early returns below leave these camera settings changed.
        GameController.Instance.DialogCamera.nearClipPlane = 2.9f;
        GameController.Instance.DialogCamera.farClipPlane = 4f;


        int userFurnitureId = p.UserFurnitureId;
        UserFurniture userFurniture = UserDataService.GetUserFurniture(userFurnitureId);
        // Each failure is logged and returns before _isEntered is set.
        if (userFurniture == null) {
            UnityEngine.Debug.LogError("Failed to setup Mannequin Dressup View: UserFuniutre is null");
            return;
        }
        Furniture furniture = UserDataService.GetFurniture(userFurniture.FurnitureId);

        _FurnitureView = GameController.Instance.FurnitureService.GetFurnitureView(userFurnitureId);

        if (furniture == null || _FurnitureView == null) {
            UnityEngine.Debug.LogError("Failed to setup Mannequin Dressup View: Furniture or FurnitureView is null");
            return;
        }

        // Rebuilt on each entry. Only settings with ListType "white" and DefinitionType "category"
        // count, and ids with no matching category are skipped.
        _whiteList = new List<Category>();

        List<MannequinSetting> mannequinSettings = UserDataService.GetMannequinSettingList(furniture.FurnitureId);
        foreach (var mannequinSetting in mannequinSettings) {
            if (mannequinSetting.ListType == "white" && mannequinSetting.DefinitionType == "category") {
                Category cat = UserDataService.GetCategory(mannequinSetting.DefinitionId);
                if (cat != null) {
                    _whiteList.Add(cat);
                }
            }
        }

        // A product target with a brand opens the Brand tab. Otherwise it opens Fashion, with the
        // product's item category overriding p.CategoryId when both the product and the item are
        // found.
        if (p.TargetObjectType == ChangeToDressUpStateParameter.DressupObjectType.Product) {

            // For AutoOpenDressup from SM or ShopStatusBarVM
            if (p.BrandId > 0) {
                SelectedTab = DressupTabEnum.Brand;
                _loadMannequinSubcategoryElements(_whiteList, false);
                _onBrandSelected(p.BrandId);
            }
            else {
                SelectedTab = DressupTabEnum.Fashion;
                var categoryId = p.CategoryId;

                Product product = UserDataService.GetProduct(p.ProductId);
                if (product != null) {
                    Item item = UserDataService.GetItem(product.ItemId);
                    if (item != null) {
                        categoryId = item.CategoryId;
                    }
                }

                _loadMannequinSubcategoryElements(_whiteList, categoryId == 0);
                if (categoryId > 0)
                {
                    _onCategorySelected(categoryId);
                }
                
            }

        }
        else
        {
            SelectedTab = DressupTabEnum.Fashion;
            _loadMannequinSubcategoryElements(_whiteList);
        }

        TitleBarText = furniture.DisplayName;
        IsContest = false;
        ContestIcon = null;

        _dressupManager = new MannequinDressupManager(UserDataService, _FurnitureView.FurnitureNew, this);
        _dressupManager.ReloadEquippedItems(true);

        CharacterComponent characterComponent = _FurnitureView.MannequinComponent;
        _updateCategoryLock();

        // Only a product target without a brand scrolls to the requested item. Brand targets,
        // missing products and other targets re-initialise all items instead.
        if (p.TargetObjectType == ChangeToDressUpStateParameter.DressupObjectType.Product && p.BrandId <= 0) {
            Product selProd;
            if ((selProd = UserDataService.GetProduct(p.ProductId)) != null) {
                foreach (var each in _dressupObjects) {
                    if (each.GetItemId() == selProd.ItemId) {
                        int index = DressupObjects.IndexOf(each);
                        jumpTo(index);

                        if(!GameController.Instance.UserDataService.HasUserUnlockItem(each)) {
                            _checkDisplayQuestLockedPopup(each.GetUnlockQuestId());
                        }
                        break;
                    }
                }
            }
            else {
                ReInitAllItems(); // Fix the issue that the fixed item is not showing when user switches to a mannequin with a default item for the first time
            }
        }
        else {
            ReInitAllItems(); // Fix the issue that the fixed item is not showing when user switches to a mannequin with a default item for the first time
        }

        UserFurnitureId = _FurnitureView.UserFurniture.UserFurnitureId;
        DisplayMannequin = true;
        _refreshMiscUI();

        // see if Idle animation is already playing
        string start_bone_name = string.Format("{0}_L01.Body", furniture.FurnitureName);
        // GameObject.Find looks up the body bone named after the furniture, for example
        // "Rack_L01.Body" for a furniture name "Rack".
        GameObject start_bone_gameobject = GameObject.Find(start_bone_name);
        if (start_bone_gameobject != null) {
            // Quaternion components lie between -1 and 1, so this check passes for any rotation
            // except one whose y component is exactly 1.
            if (start_bone_gameobject.transform.rotation.y < 1) {
                Vector3 angle = start_bone_gameobject.transform.localEulerAngles;
                if (Math.Ceiling(angle.y) != 90) {
                    // Counter-rotates the body by the bone's local yaw, so a bone at 30 degrees
                    // sets the body to -30. No change is made when that yaw rounds up to exactly
                    // 90.
                    characterComponent.Body.transform.localEulerAngles = new Vector3(0, start_bone_gameobject.transform.localEulerAngles.y * -1, 0);
                }
            }
        }
        _isEntered = true;

        // Subscribes OnOpenningChatWindow to the status bar's chat-window event once mannequin
        // setup has finished.
        GameController.Instance.StatusBarViewModel.OnOpenningChatWindow += OnOpenningChatWindow;

        OmgGoogleAnalyticsService.Instance.LogScreen("DressupMannequin");
    }



}
