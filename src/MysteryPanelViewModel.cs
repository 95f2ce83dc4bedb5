/*
 * Drives the mystery panel for MvvmCross bindings: boxes the player opens with limited picks, and
 * collection sets whose items are bought with tickets or gems. Init hides the main menu bar and
 * any shown characters and builds the set list at once. It builds the box list only after the
 * server-time check calls back. Box opens, purchases and refreshes go through GameController's
 * mystery and currency services, and their outcomes come back as bound properties such as
 * RewardUserMysteryBox, RemainingTicket and SelectedRewardMysterySet. A PauseGameMessage closes
 * the panel, and DoClose restores the bar and characters that Init hid.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;

using SellaZo.Models.DB;
using SellaZo.Services;

using UnityEngine;

using Cirrious.CrossCore.WeakSubscription;

public class MysteryPanelViewModel : BaseViewModel
{
    #region Parameter

    /// <summary>
    /// Stored by Init; nothing else in this class reads it.
    /// </summary>
    public Parameters Para;
    public class Parameters
    {
        public int SelectedSetId { get; set; }
    }

    bool _IsServerTimeReady = false;
    /// <summary>
    /// False from the start of Init until the server-time check calls back, which is also when
    /// MysteryBoxList is filled.
    /// </summary>
    public bool IsServerTimeReady {
        get {
            return _IsServerTimeReady;
        }
        set {
            _IsServerTimeReady = value; RaisePropertyChanged(() => IsServerTimeReady);
        }
    }

    MysteryPanelTab _MysteryPanelTab = MysteryPanelTab.NONE;
    public MysteryPanelTab MysteryPanelTab {
        get { 
            return _MysteryPanelTab;
        }
        set { 
            _MysteryPanelTab = value; RaisePropertyChanged(() => MysteryPanelTab);
        }
    }

    private string _RewardThumbnail;

    public string RewardThumbnail {
        get { return _RewardThumbnail; }
        set { _RewardThumbnail = value; RaisePropertyChanged(() => RewardThumbnail); }
    }

    private string _CollectionImage;

    public string CollectionImage {
        get { return _CollectionImage; }
        set { _CollectionImage = value; RaisePropertyChanged(() => CollectionImage); }
    }

    private string _CollectionRewardImage;

    public string CollectionRewardImage {
        get { return _CollectionRewardImage; }
        set { _CollectionRewardImage = value; RaisePropertyChanged(() => CollectionRewardImage); }
    }

    private string _CollectionThumbnail;
    /// <summary>
    /// Holds the FullIconPath of the set that the current reward box belongs to, or an empty string
    /// when the box maps to no set; only the _RewardUserMysteryBox setter assigns it.
    /// </summary>
    public string AssetRewardCollectionThumbnail {
        get { return _CollectionThumbnail; }
        set { _CollectionThumbnail = value; RaisePropertyChanged(() => AssetRewardCollectionThumbnail); }
    }

    #endregion

    #region Box/Set

    private UserMysterySet _SelectedUserMysterySet;
    public UserMysterySet SelectedUserMysterySet {
        get { return _SelectedUserMysterySet; }
        set { 
            _SelectedUserMysterySet = value; RaisePropertyChanged(() => SelectedUserMysterySet);
        
        }
    }

    /// <summary>
    /// Set together with RewardThumbnail whenever the reward box changes;
    /// OnFinishRewardItemUICommand uses it to jump to that set once the reward UI ends.
    /// </summary>
    public MysterySet RewardAssetSet { get; private set; }
    /// <summary>
    /// Screen position of the box last opened with a pick; OnBoxOpen records it just before setting
    /// RewardUserMysteryBox.
    /// </summary>
    public Vector3 OpenBoxPosition { get; private set; } 

    private UserMysteryBox _InnerRewardUserMysteryBox;
    /// <summary>
    /// Assigning here derives RewardThumbnail, RewardAssetSet and AssetRewardCollectionThumbnail
    /// from the box but raises no change for RewardUserMysteryBox itself; the public property and
    /// OnRewardBoxChangeCommand both write through this setter.
    /// </summary>
    public UserMysteryBox _RewardUserMysteryBox  {
        get { return _InnerRewardUserMysteryBox;  }
        set {
            _InnerRewardUserMysteryBox = value;
            RewardThumbnail = value.GetThumbnail(UserDataService);
            RewardAssetSet = GameController.Instance.MysteryService.GetMysterySet(value);
            if (RewardAssetSet != null) {
                AssetRewardCollectionThumbnail = RewardAssetSet.FullIconPath;
            } else {
                AssetRewardCollectionThumbnail = string.Empty;
            }
        }
    }

    public UserMysteryBox RewardUserMysteryBox {
        get { return _InnerRewardUserMysteryBox; }
        set {
            // Writing through the inner setter first ensures the thumbnail and set data are
            // already updated when bindings react to this change.
            _RewardUserMysteryBox = value;  RaisePropertyChanged(() => RewardUserMysteryBox);    
        }
    }

    private MysterySet _SelectedRewardMysterySet;
    public MysterySet SelectedRewardMysterySet {
        get { return _SelectedRewardMysterySet; }
        set { _SelectedRewardMysterySet = value; RaisePropertyChanged(() => SelectedRewardMysterySet); }
    }

    #endregion

    #region Content

    /// <summary>
    /// Remembers the content whose ticket purchase failed, so OnNotEnoughCurrencyBuyCLicked can
    /// retry that same purchase after converting gems.
    /// </summary>
    MysteryContentElementViewModel _ContentForRemainingTicket = null;

    private MysteryContentElementViewModel _SelectedMysterySetContent;
    public MysteryContentElementViewModel SelectedMysterySetContentVM {
        get {
            return _SelectedMysterySetContent;
        }
        set {
            _SelectedMysterySetContent = value; RaisePropertyChanged(() => SelectedMysterySetContentVM);
        }
    }
    private int _RemainingTicket;
    /// <summary>
    /// Ticket shortfall from the last failed ticket purchase, and the count
    /// OnNotEnoughCurrencyBuyCLicked converts from gems; reset to 0 after a successful conversion.
    /// </summary>
    public int RemainingTicket { 
        get {
            return _RemainingTicket;
        }
        set {
            _RemainingTicket = value; RaisePropertyChanged(() => RemainingTicket);
        }
    }

    #endregion

    /// <summary>
    /// Used as a gate: content selection and the box-refresh alert only happen while the player's
    /// gems are below this value.
    /// </summary>
    public int MaxGemAmount { get { return GameController.Instance.MaxGemAmount; } }

    #region Collection

    private ObservableCollection<MysterySetElementViewModel> _MysterySetList = new ObservableCollection<MysterySetElementViewModel>();
    /// <summary>
    /// Ordered by Init: sets with a running time limit come first, then the rest, each group in
    /// unlock-level order.
    /// </summary>
    public ObservableCollection<MysterySetElementViewModel> MysterySetList {
        get {
            return _MysterySetList;
        }
        set {
            _MysterySetList = value; RaisePropertyChanged(() => MysterySetList);
        }
    }

    private ObservableCollection<MysteryBoxElementViewModel> _MysteryBoxList = new ObservableCollection<MysteryBoxElementViewModel>();
    public ObservableCollection<MysteryBoxElementViewModel> MysteryBoxList {
        get {
            return _MysteryBoxList;
        }
        set {
            _MysteryBoxList = value; RaisePropertyChanged(() => MysteryBoxList);
        }
    }

    private ObservableCollection<MysteryContentElementViewModel> _MysterySetContentList = new ObservableCollection<MysteryContentElementViewModel>();
    public ObservableCollection<MysteryContentElementViewModel> MysterySetContentList {
        get {
            return _MysterySetContentList;
        }
        set {
            _MysterySetContentList = value; RaisePropertyChanged(() => MysterySetContentList);
        }
    }
    #endregion


    #region Command
    /// <summary>
    /// Each command getter builds a new MvxCommand on every read, so bindings get a fresh instance
    /// each time they ask.
    /// </summary>
    public ICommand MysteryPanelTabCommand {
        get {
            return new MvxCommand<MysteryPanelTab>(tab => { MysteryPanelTab = tab; });
        }
    }
    public ICommand InfoCommand {
        get {
            return new MvxCommand(OnInfoClicked);
        }
    }
    public ICommand RefreshCommand {
        get {
            return new MvxCommand(OnRefreshCLicked);
        }
    }

    public ICommand NotEnoughCurrencyBuyCommand {
        get {
            return new MvxCommand(OnNotEnoughCurrencyBuyCLicked);
        }
    }

    public ICommand FinishRewardItemUICommand {
        get { return new MvxCommand(OnFinishRewardItemUICommand); }
    }

    public ICommand TopTicketButtonClickedCommand {
        get {
            return new MvxCommand(OnTopTicketButtonClickedCommand);
        }
    }

    public ICommand SetContentChangeCommand {
        get {
            return new MvxCommand(OnSetContentChangeCommand);
        }
    }

    public ICommand RewardBoxChangeCommand {
        get {
            return new MvxCommand(OnRewardBoxChangeCommand);
        }
    }


    public ICommand UnlockPressedCommand {
        get {
            return new MvxCommand(OnUnlockPressedCommand);
        }
    }
    private void OnUnlockPressedCommand()
    {
        // Every content item of the selected set is added through the mystery service, and any
        // resulting user set still in PROGRESS or NEWS is moved to READY.
        var mysterySet = GameController.Instance.MysteryService.GetMysterySet(SelectedUserMysterySet);
        var ms = GameController.Instance.MysteryService.FullMysterySetDict.Where(x => x.Key.MysterySetId == mysterySet.MysterySetId).FirstOrDefault().Value;
        foreach (var v in ms)
        {
            var userMysterySet = GameController.Instance.MysteryService.AddMysterySetContentItem(v);

            if (userMysterySet != null)
            {
                if (userMysterySet.State == MysteryService.UserMysterySetState.PROGRESS ||
                    userMysterySet.State == MysteryService.UserMysterySetState.NEWS)
                {
                    GameController.Instance.MysteryService.SetMysterySetState(userMysterySet, MysteryService.UserMysterySetState.READY);
                }
            }
        }
    }
   

    /// <summary>
    /// Finds the list entry whose id matches the current reward box, opens it through the service,
    /// and stores the list's instance through the inner setter, which refreshes the derived reward
    /// data without raising a RewardUserMysteryBox change.
    /// </summary>
    private void OnRewardBoxChangeCommand()
    {
        foreach (var mystery in MysteryBoxList)
        {
            if (mystery.UserMysteryBox.UserMysteryBoxId == RewardUserMysteryBox.UserMysteryBoxId)
            {
				GameController.Instance.MysteryService.OpenMysteryBox(mystery.UserMysteryBox,false);
                _RewardUserMysteryBox = mystery.UserMysteryBox;
            }
        }
    }

    /// <summary>
    /// Re-raises MysterySetContent on each content element so that bound views read their data
    /// again without the list being rebuilt.
    /// </summary>
    private void OnSetContentChangeCommand()
    {
        foreach (var contentVM in MysterySetContentList)
        {
            contentVM.RaisePropertyChanged(() => contentVM.MysterySetContent);
        }
    }

    void OnTopTicketButtonClickedCommand()
    {
        // Grants tickets only when the user data is flagged as cheating; otherwise the button does
        // nothing.
        if (UserDataService.UserData.IsCheating)
        {
            UserDataService.EarnTicket(5, TransactionPlace.CHEAT);
        }
    }

    void OnFinishRewardItemUICommand()
    {
        // When the reward belongs to a set, the matching user set is looked up by id and selected,
        // so the panel shows the collection the reward counts toward.
        if (RewardAssetSet != null)
        {
            var userMysterySet = GameController.Instance.MysteryService.UserMysterySetList
                .Where(x => x.MysterySetId == RewardAssetSet.MysterySetId).FirstOrDefault();
            OnSetSelected(userMysterySet);
        }
    }

    void OnNotEnoughCurrencyBuyCLicked()
    {
        // Converts gems into exactly the ticket shortfall, then retries the saved content purchase
        // with tickets. For example, with a cost of 30 tickets and 12 held, RemainingTicket is 18
        // and 18 tickets are bought with gems.
        GameController.Instance.MysteryService.ConvertCurrency(CurrencyType.CURRENCY_GEM, CurrencyType.CURRENCY_TICKET, RemainingTicket, delegate (bool success) {
            if (success)
            {
                RemainingTicket = 0;
                BuyMysterySetContent(CurrencyType.CURRENCY_TICKET, _ContentForRemainingTicket);
            }
        });
    }

    void OnInfoClicked()
    {
    }

    void OnRefreshCLicked()
    {
        // The refill, box refresh and event only happen if the gem payment at
        // MysteryBoxRefreshGemCost succeeds; a failed payment changes nothing here.
        GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_GEM, GameController.Instance.MysteryService.MysteryBoxRefreshGemCost, delegate (bool success) {
            if (success)
            {
                UserDataService.RefillMysteryPicks(true);
                GameController.Instance.MysteryService.RefreshBoxes(9);
                TenjinService.SendEvent("reset_mystery_box",1);
            }
        }, TransactionPlace.MYSTERY_BOX);
    }
#endregion

    #region Init && Close

    public void Init(Parameters para)
    {
        Debug.Log("init mystery panel view model");
        using(new UnityAutoProfiler("mystery panel view model init", true)) { 
            using(new UnityAutoProfiler("_wasShowingCustomers", true)) { 
            // The PauseGameMessage subscription token is kept so that ResumeGame can unsubscribe
            // before closing the panel.
            _Token = this.Subscribe<PauseGameMessage>(ResumeGame);
            GameController.Instance.MainMenuViewModel.ShowMainMenuBar = false;

            // With no picks left when the panel opens, the boxes are refreshed before the box list
            // is built.
            if (this.UserDataService.UserData.MysteryBoxPick == 0)
            {
                GameController.Instance.MysteryService.RefreshBoxes(9);
            }

               
            // Whether characters could be selected is recorded before hiding them, so DoClose
            // brings them back only if they were showing.
            _wasShowingCustomers = GameController.Instance.CharacterService.CanSelectCharacter;
            if (_wasShowingCustomers) { 
                GameController.Instance.CharacterService.HideCharacters();
            }
            this.Para = para;

            IsServerTimeReady = false;
        }
            using (new UnityAutoProfiler("CheckAndUpdateNextGachaDate", true)) { 
        // The box list and the pick watcher are set up only in this callback, so MysteryBoxList
        // stays empty until server time is ready.
        UserDataService.CheckAndUpdateNextGachaDate(dt => {
            GameController.Instance.Log("Server time ready");
            IsServerTimeReady = true;
            // stop auto pop panel callby master scene
            GameController.Instance.CanAutoShowMysteryPenal = false;
            MysteryBoxList = new ObservableCollection<MysteryBoxElementViewModel>
                        (GameController.Instance.MysteryService.UserMysteryBoxList
                                       .Select(x => CreateMysteryBoxElementViewModel(x)));
            // watch mysterybox picks while user click
            AddDisposable(UserDataService.UserData.WeakSubscribe<int>(
                () => UserDataService.UserData.MysteryBoxPick,
            (s, e) => OnMysteryBoxPickChanged()));
        });
            }

            using (new UnityAutoProfiler("set mystery list", true)) { 
            List<MysterySetElementViewModel> unlockSets = new List<MysterySetElementViewModel>();
            List<MysterySetElementViewModel> lockedSet = new List<MysterySetElementViewModel>();
            
            // Sets are sorted by the UnlockLevel of their definition, and a set with no definition
            // sorts as level 0. OrderBy is stable, so sets with the same level keep their list
            // order.
            var orderedSets = GameController.Instance.MysteryService.UserMysterySetList.OrderBy(x => { var s = GameController.Instance.MysteryService.GetMysterySet(x); return s != null ? s.UnlockLevel : 0; }).ToList();
            foreach (UserMysterySet set in orderedSets) {
                // Sets that are OUTDATE, HIDDEN or NONE are never listed, and neither is a set
                // whose definition is missing.
                if(set.State == MysteryService.UserMysterySetState.OUTDATE ||
                  set.State == MysteryService.UserMysterySetState.HIDDEN ||
                    set.State == MysteryService.UserMysterySetState.NONE) continue;

                var mySet = GameController.Instance.MysteryService.GetMysterySet(set);

                if (mySet != null) { 
                    var element = CreateMysterySetElementViewModel(set);
                    // Only a time-limited or duration set that is not outdated goes into the first
                    // group. For example, sets at levels 1, 3 and 5, where only the level-5 set is
                    // a running event, are listed as 5, 1, 3.
                    if (mySet.IsTimeLimitSet || mySet.IsDurationSet) { 
                        // check maybe event outdated
                        if (!GameController.Instance.MysteryService.IsLimitSetOutdated(mySet)) {
                            unlockSets.Add(element);
                            continue;
                        }
                    }
                    lockedSet.Add(element);

                }

            }
            // Appending the other group after the running events keeps each group in level order.
            unlockSets.AddRange(lockedSet);
            MysterySetList = new ObservableCollection<MysterySetElementViewModel>(unlockSets);
            }
        }
    }
    MvxSubscriptionToken _Token;
    bool _wasShowingCustomers = false;

    /// <summary>
    /// Runs on a PauseGameMessage: the tick action stored under the view's TIME_KEY is removed and
    /// the subscription is dropped before closing.
    /// </summary>
    void ResumeGame(PauseGameMessage obj)
    {
        GameController.Instance.RemoveGameTickAction(MysteryPanelView.TIME_KEY);
        Unsubscribe(_Token);
        DoClose();
    }



    /// <summary>
    /// Runs when MysteryBoxPick changes. Once picks reach 0, every still-closed box gets a reward
    /// generated and is set to SHOW. The boxes are visited in a shuffled order drawn from the
    /// service's Random.
    /// </summary>
    void OnMysteryBoxPickChanged()
    {
        if (UserDataService.UserData.MysteryBoxPick == 0)
        {
            foreach (var element in MysteryBoxList.OrderBy(item => GameController.Instance.MysteryService.Random.Next()))
            {
                if (element.UserMysteryBox.State == UserMysteryBox.BoxState.CLOSE)
                {
                    GameController.Instance.MysteryService.GenerateRewardItem(element.UserMysteryBox);
                    GameController.Instance.MysteryService.SetBoxState(element.UserMysteryBox, UserMysteryBox.BoxState.SHOW);
                }
            }
        }
    }

    MysterySetElementViewModel CreateMysterySetElementViewModel(UserMysterySet set)
    {
        var element = new MysterySetElementViewModel();
        element.UserMysterySet = set;
        element.OnSelectedCallback = (uSet) => OnSetSelected(uSet);
        return element;
    }
    /// <summary>
    /// There are three gates before a set can be shown. A level lock returns silently and a quest
    /// lock shows an alert; cheating skips both. A set that is not downloaded always returns
    /// silently.
    /// </summary>
    public void OnSetSelected(UserMysterySet uset)
    {
        var set = GameController.Instance.MysteryService.GetMysterySet(uset);
        if (!UserDataService.UserData.IsCheating && !set.IsLevelUnlocked(UserDataService))
            return;
        if (!UserDataService.UserData.IsCheating && !set.IsQuestUnlocked(GameController.Instance.QuestService))
        {
            ShowAlert(AlertFactory.CreateCollectionLockedByQuestPopup(GameController.Instance.QuestService.GetQuestTitle(set.RequiredQuestId)));
            return;
        }
        
        if (!set.IsMysterySetDownloaded)
            return;
        if (uset.State == MysteryService.UserMysterySetState.PROGRESS ||
            uset.State == MysteryService.UserMysterySetState.NEWS)
        {
            GameController.Instance.MysteryService.SetMysterySetState(uset, MysteryService.UserMysterySetState.READY);
        }

        // A failure while sending the view event is logged and does not stop the set from being
        // shown.
        try
        {
            TenjinService.SendEvent("view_collection", set.MysterySetId);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
        CollectionRewardImage = UserDataService.GetThumbnail(
            UserUnlockItem.GetUnlockTypeEnum(set.RewardContentTypeName), set.RewardContentId
        );
        CollectionImage = set.FullImagePath;
        // The set's content list is taken from FullMysterySetDict by matching MysterySetId, then
        // shown in a per-device shuffled order.
        var contentList = GameController.Instance.MysteryService.FullMysterySetDict.Where(x => x.Key.MysterySetId == set.MysterySetId).FirstOrDefault().Value;
        MysterySetContentList = new ObservableCollection<MysteryContentElementViewModel>
                                    (GetRandomMysterySetContent(contentList)
                                                                .Select(x => CreateMysteryContentElementViewModel(x)));
        // Runs last, so SelectedUserMysterySet is only set after the content list and images are
        // ready.
        CheckSetFinish(uset);
    }

    /// <summary>
    /// A set in FINISH is moved to REWARD before the item and gems are granted. Because the state
    /// leaves FINISH, calling this again does not grant the reward twice.
    /// </summary>
    public void CheckSetFinish(UserMysterySet uset)
    {
        var set = GameController.Instance.MysteryService.GetMysterySet(uset);
        if (uset.State == MysteryService.UserMysterySetState.FINISH)
        {
            GameController.Instance.MysteryService.SetMysterySetState(uset, MysteryService.UserMysterySetState.REWARD);
            UserDataService.AddUserUnlockItem(set.RewardContentTypeName, set.RewardContentId);
            UserDataService.EarnGem(set.RewardGem, TransactionPlace.MYSTERY_SET_REWARD);
            SelectedRewardMysterySet = set;
            TenjinService.SendEvent("get_collection_final_reward",set.MysterySetId);
        }

        SelectedUserMysterySet = uset;
    }

    /// <summary>
    /// Draws items one by one without repeats from a Random seeded with DeviceIdNum, so the same
    /// device always gets the same order for the same input. For example, from [A, B, C], a draw of
    /// 1 takes B, which leaves [A, C]; a draw of 0 then takes A, and C comes last.
    /// </summary>
    List<MysterySetContent> GetRandomMysterySetContent (List<MysterySetContent> mysterySetContentList)
    {
        List<MysterySetContent> res = new List<MysterySetContent>();

        List<MysterySetContent> toBeChoose = new List<MysterySetContent>(mysterySetContentList);
        System.Random rnd = new System.Random(GameController.Instance.DeviceIdNum);
        while(toBeChoose.Count > 0)
        {
            int choosed = rnd.Next(0, toBeChoose.Count);
            res.Add(toBeChoose[choosed]);
            toBeChoose.RemoveAt(choosed);
        }
        return res;
    }

    MysteryContentElementViewModel CreateMysteryContentElementViewModel(MysterySetContent content)
    {
        var element = new MysteryContentElementViewModel();
        element.MysterySetContent = content;
        element.OnSelectedCallback = (vm) => OnMysteryContentSelected(vm);
        return element;
    }
    /// <summary>
    /// Content already owned is ignored. Otherwise it is selected for purchase only while gems are
    /// below MaxGemAmount.
    /// </summary>
    void OnMysteryContentSelected(MysteryContentElementViewModel vm)
    {
        if (UserDataService.HasUserUnlockItem(vm.MysterySetContent))
            return;
        if (UserDataService.UserData.UserGem < MaxGemAmount)
            SelectedMysterySetContentVM = vm;

    }
    public void BuySelectedMysterySetContent(CurrencyType type)
    {
        BuyMysterySetContent(type, SelectedMysterySetContentVM);
    }
    /// <summary>
    /// Gems cost the ticket price converted through GetGemAmount, while tickets cost TicketCost
    /// directly. Any other currency leaves the amount at 0 and the event suffix empty.
    /// </summary>
    void BuyMysterySetContent(CurrencyType type, MysteryContentElementViewModel contentVM)
    {
        var temp = contentVM;
        int amount = 0;
        string currencyType = string.Empty;
        switch (type)
        {
            case CurrencyType.CURRENCY_GEM:
                amount = GameController.Instance.MysteryService.GetGemAmount(CurrencyType.CURRENCY_TICKET, temp.MysterySetContent.TicketCost);
                currencyType = "gem";
                break;
            case CurrencyType.CURRENCY_TICKET:
                amount = temp.MysterySetContent.TicketCost;
                currencyType = "ticket";
                break;
        }
        GameController.Instance.SpendCurrency(type, amount, delegate (bool success)
        {
            if (success)
            {
                GameController.Instance.Log("temp");
                GameController.Instance.Log("MysterySetContentId: " + temp.MysterySetContent.MysterySetContentId);
                GameController.Instance.Log("MysterySetId: " + temp.MysterySetContent.MysterySetId);
                var userMysterySet = GameController.Instance.MysteryService.AddMysterySetContentItem(temp.MysterySetContent);
                SelectedMysterySetContentVM = null;

                // A synthetic box of Item type with the bought content's id is assigned to
                // RewardUserMysteryBox, so the bought item shows through the same reward UI as an
                // opened box.
                UserMysteryBox box = new UserMysteryBox();
                box.UserMysteryBoxId = 99;
                box.ContentTypeName =  UserUnlockItem.GetUnlockType(UnlockTypeEnum.Item);
                box.ContentId = temp.MysterySetContent.ContentId;
                RewardUserMysteryBox = box;

                if (userMysterySet != null)
                {
                    if (userMysterySet.State == MysteryService.UserMysterySetState.PROGRESS ||
                        userMysterySet.State == MysteryService.UserMysterySetState.NEWS)
                    {
                        GameController.Instance.MysteryService.SetMysterySetState(userMysterySet, MysteryService.UserMysterySetState.READY);
                    }
                }

                TenjinService.SendEvent(string.Format("unlock_collection_item_by_{0}", currencyType),temp.MysterySetContent.MysterySetId);
            }
            else
            {
                // Only a failed ticket payment records the shortfall and the pending content; a
                // failed gem payment only leaves the selection as it was.
                if (type != CurrencyType.CURRENCY_GEM)
                {
                    // Shortfall is the cost minus the tickets held; for example, a cost of 30 with
                    // 12 held gives 18.
                    RemainingTicket = amount -UserDataService.UserData.UserTicket;
                    _ContentForRemainingTicket = temp;
                    SelectedMysterySetContentVM = null;
                }
            }
        } ,TransactionPlace.UNLOCK_MYSTERY_CONTENT);
    }

    MysteryBoxElementViewModel CreateMysteryBoxElementViewModel(UserMysteryBox box)
    {
        var element = new MysteryBoxElementViewModel();
        element.UserMysteryBox = box;
        element.OnOpenCallback = (uBox, position) => OnBoxOpen(uBox, position);
        return element;
    }
    /// <summary>
    /// With a pick left, a closed box becomes the reward box and its position is stored. With no
    /// picks and gems below MaxGemAmount, a closed box instead raises the refresh alert. A box that
    /// is not closed does nothing.
    /// </summary>
    void OnBoxOpen(UserMysteryBox box, Vector3 position)
    {
        if (GameController.Instance.MysteryService.HasMysteryBoxPickLeft && box.State == UserMysteryBox.BoxState.CLOSE)
        {
            try
            {
                TenjinService.SendEvent("open_mystery_box",1);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }


            OpenBoxPosition = position; 

            RewardUserMysteryBox = box;
        }
        else if (box.State == UserMysteryBox.BoxState.CLOSE && UserDataService.UserData.UserGem < MaxGemAmount)
        {
            // The alert shows the time until the next refresh and its gem cost. The callback waits
            // half a second and then runs the same paid refresh as RefreshCommand.
            ShowAlert(AlertFactory.CreateMysteryBoxRefreshAlert(GetTimeString(GameController.Instance.MysteryService.RefreshRemainTime), GameController.Instance.MysteryService.MysteryBoxRefreshGemCost),
                () =>
                {
                    GameController.Instance.Delay(0.5f, () =>
                    {
                        OnRefreshCLicked();

                    });
                }
            );
        }
    }
    #endregion

    /// <summary>
    /// Undoes what Init changed: the main menu bar is shown again, and characters come back only if
    /// they were showing when the panel opened.
    /// </summary>
    protected override bool DoClose()
    {
        GameController.Instance.MainMenuViewModel.ShowMainMenuBar = true;
        // resume state if back
        if (_wasShowingCustomers) { 
            GameController.Instance.CharacterService.ShowCharacters(true);
        }
        return base.DoClose();
    }
    protected override void Dispose (bool disposing)
    {
        // Any requester's callback is invoked with null before base disposal.
        if (RequestedBy != null && RequestedBy.CallBack != null)
            RequestedBy.CallBack(null);
        base.Dispose(disposing);
    }
  
    /// <summary>A remaining time as hours:minutes:seconds.</summary>
    public string GetTimeString(System.TimeSpan time)
    {
        return StringFormat.HoursMinutesSeconds(time);
    }
}
