/*
 * Drives the action bubble shown over one in-store character and the command behind it. The public
 * UpdateButton picks a PopoverState from the character's assist, advice and video-ad flags, and
 * ActionCommand reacts to that state through DoAction. An assist request queues a StaffTask on the
 * character service, and that task's success callback runs HelpShopper and then GetReward, which
 * credits coins or XP and passes the reward to the view through ShowRewardRequest. A video-ad
 * bubble either queues an opening dialog popup or plays the rewarded ad directly, and then
 * VideoRewardAction marks the character assisted. The one-shot flags ShowHelpBubbleBefore, hasWait
 * and hasNone stop each bubble change from repeating on later UpdateButton calls.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using EvdaFen.Diagnostics;
using EvdaFen.Threading;
using SellaZo.Services;
using UnityEngine;
using static AdsManager;
using SellaZo.Models.DB;

public class CharacterViewModel : BaseViewModel
{
    /// <summary>
    /// Taken from GameController in the constructor; GetReward uses it to compute the assist reward
    /// and its type number.
    /// </summary>
    private CharacterService _characterService;

    /// <summary>
    /// Set once a video-ad or normal help bubble has been shown, so later UpdateButton calls do not
    /// raise it again; with a forced occasion or icon cycling it stays false so the icon can keep
    /// refreshing.
    /// </summary>
    private bool ShowHelpBubbleBefore;

    /// <summary>
    /// Set when the video-ad bubble is shown or when the Waiting branch of UpdateButton first
    /// assigns Waiting; that branch assigns only while this is false.
    /// </summary>
    private bool hasWait;

    /// <summary>
    /// Becomes true when State is reset to None after a bubble was shown; from then on the fallback
    /// branch of UpdateButton no longer reassigns None.
    /// </summary>
    private bool hasNone;

    private bool _isStaff;

    private CharacterViewModel.PopoverState _state;

    private ICommand _ActionCommand;

    private ICommand _showDressupViewCommand;

    private string _assistIconName;

    private bool _updateContent;

    private UserDataService.Reward _ShowRewardRequest;

    /// <summary>
    /// Next occasion id to show when icon cycling is enabled; it starts at 1 and is incremented
    /// after each thumbnail lookup.
    /// </summary>
    private int index = 1;

    private bool _ShowText;

    private bool V4VCEventRegistered;

    /// <summary>
    /// Keeps the bubble-shown analytics event to at most one send per view model.
    /// </summary>
    private bool hasSentTenjin;

    /// <summary>
    /// GameTime of the last icon change while cycling; 0 means no icon has been shown yet, so the
    /// first cycle call shows one at once.
    /// </summary>
    private float LastUpdateTime;

    public CharacterListViewModel Parent
    {
        get
        {
            // A null base Parent stays null; any other type throws InvalidCastException.
            return (CharacterListViewModel)base.Parent;
        }
        protected set
        {
            base.Parent = value;
        }
    }

    public OmgCharacter Character { get; private set; }

    public string CharacterDisplayName { get; private set; }

    public int StyleScore { get; private set; }

    public string StyleName { get; private set; }

    public string StyleSpriteName { get; private set; }

    public bool IsStaff
    {
        get
        {
            return this._isStaff;
        }
        set
        {
            this._isStaff = value;
            // Notifies on every set, even when the value is unchanged.
            this.RaisePropertyChanged<bool>(() => this.IsStaff);
        }
    }

    public CharacterViewModel.PopoverState State
    {
        get
        {
            return this._state;
        }
        set
        {
            // Notifies only on a real change; ShowActionButton is raised as well because its value
            // is derived from State.
            if (this._state != value)
            {
                this._state = value;
                this.RaisePropertyChanged<CharacterViewModel.PopoverState>(() => this.State);
                this.RaisePropertyChanged<bool>(() => this.ShowActionButton);
            }
        }
    }

    public bool ShowActionButton
    {
        get
        {
            // Covers every state except None, Waiting included.
            return this.State != CharacterViewModel.PopoverState.None;
        }
    }

    public bool CanPerformAction
    {
        get
        {
            // Covers every state except None.
            return this.State == CharacterViewModel.PopoverState.Waiting || this.State == CharacterViewModel.PopoverState.Assist || this.State == CharacterViewModel.PopoverState.Advice || this.State == CharacterViewModel.PopoverState.VideoAd;
        }
    }

    public ICommand ActionCommand
    {
        get
        {
            // Created on first access and reused after that.
            return this._ActionCommand ?? (this._ActionCommand = new MvxCommand(new Action(this.DoAction)));
        }
    }

    public ICommand ShowDressupViewCommand
    {
        get
        {
            return this._showDressupViewCommand ?? (this._showDressupViewCommand = new MvxCommand(delegate
            {
                // The daily special dressup opens only when daily special items exist and today's
                // daily dressup panel is still pending; otherwise the regular staff dressup opens
                // for this character.
                if (GameController.Instance.MainMenuViewModel.UserDataService.DailySpecialItems.Count > 0 && GameController.Instance.MainMenuViewModel.UserDataService.IsWaitingToShowDailyDressupPanelForToday)
                {
                    Mvx.Resolve<StateService>().GoToDailySpecialDressupStaffState(this.Character);
                }
                else
                {
                    Mvx.Resolve<StateService>().GoToFashionDressUpStaffState(this.Character, 0, 0, 0);
                }
            }));
        }
    }

    public string AssistIconName
    {
        get
        {
            return this._assistIconName;
        }
        set
        {
            this._assistIconName = value;
            this.RaisePropertyChanged<string>(() => this.AssistIconName);
        }
    }

    /// <summary>
    /// The setter notifies even when the value is unchanged, so UpdateButton writing true again
    /// still re-notifies bindings that the bubble content changed.
    /// </summary>
    public bool UpdateContent
    {
        get
        {
            return this._updateContent;
        }
        set
        {
            this._updateContent = value;
            this.RaisePropertyChanged<bool>(() => this.UpdateContent);
        }
    }

    /// <summary>
    /// Holds the last reward computed by GetReward; assigning it notifies the view to display it.
    /// </summary>
    public UserDataService.Reward ShowRewardRequest
    {
        get
        {
            return this._ShowRewardRequest;
        }
        set
        {
            this._ShowRewardRequest = value;
            this.RaisePropertyChanged<UserDataService.Reward>(() => this.ShowRewardRequest);
        }
    }

    /// <summary>
    /// Set to true by the assist task's start action in RequestHelpShopper.
    /// </summary>
    public bool ShowText
    {
        get
        {
            return this._ShowText;
        }
        set
        {
            this._ShowText = value;
            this.RaisePropertyChanged<bool>(() => this.ShowText);
        }
    }

    /// <summary>
    /// Both arguments must be non-null, because parent.UserDataService and the character's members
    /// are read at once.
    /// </summary>
    public CharacterViewModel(CharacterListViewModel parent, OmgCharacter character)
    {
        this.Parent = parent;
        this.UserDataService = parent.UserDataService;
        this.Character = character;
        // Any character that is not a customer is treated as staff.
        this.IsStaff = !this.Character.IsCustomer();
        this.CharacterDisplayName = character.DisplayName;
        this.StyleScore = character.StyleScore;
        this.StyleName = character.StyleName;
        // For example, a StyleName of "Casual" gives the sprite name "02merchandize/Casual".
        this.StyleSpriteName = string.Format("02merchandize/{0}", this.StyleName);
        this._characterService = GameController.Instance.CharacterService;
        // Runs the first bubble evaluation; it also clears Character.Assisted. The flag
        // assignments below run after it, so any one-shot flag this call set is cleared again and
        // ShowText starts false.
        this.NextHelpTimeChanged(null, null);
        this.ShowHelpBubbleBefore = false;
        this.hasWait = false;
        this.hasNone = false;
        this.ShowText = false;
    }

    /// <summary>
    /// Finishes a video-ad bubble. When no reward can be given, a not-ready alert is queued; in
    /// both cases the character is marked assisted and no longer needing help, so UpdateButton's
    /// assist branch stops matching it.
    /// </summary>
    private void VideoRewardAction(bool canGetReward = true)
    {
        if (this.Character == null)
        {
            return;
        }
        // Queued onto the main thread so the alert is raised there, whichever thread runs this
        // method.
        UIThreadDispatcher.Instance.EnqueueOnMainThread((System.Action)delegate
        {
            if (!canGetReward)
            {
                this.ShowAlert(AlertFactory.CreateVideoAdsNotReadyAlert(), null, null);
            }
        });
        this.Character.Assisted = true;
        this.Character.NeedAssist = false;
    }

    /// <summary>
    /// Handler behind ActionCommand. Taps are ignored while an assist is pending (Waiting) or while
    /// the parent list forbids normal actions; VideoAd, Assist and Advice each take their own path,
    /// and None does nothing.
    /// </summary>
    private void DoAction()
    {
        if (this.State == CharacterViewModel.PopoverState.Waiting || !this.Parent.CanDoNormalAction)
        {
            return;
        }
        if (this.State == CharacterViewModel.PopoverState.VideoAd)
        {
            StatisticsService.LogVideoAdBubbleStatus("pressed_button");
            this.Character.WaitForAssist = true;
            GameController.Instance.EnableVideoAdDialog = true;
            // EnableVideoAdDialog has just been set, so the dialog path is taken whenever
            // VideoRequestOpenDialogId is positive.
            if (GameController.Instance.VideoRequestOpenDialogId > 0 && GameController.Instance.EnableVideoAdDialog)
            {
                // Deferred to the opening dialog: when it runs, it stores the dialog-opened flag,
                // then either plays the ad with VideoRewardAction(true) as the after-play callback
                // or goes straight to the not-ready path.
                GameController.Instance.PlayVideoAdAction = delegate
                {
                    UserConfigService.Instance.SetBool(GameController.Instance.VideoAdOpeningDialogKey, true);
                    if (this.UserDataService.RewardedVideoAvailble)
                    {
                        StatisticsService.LogVideoAdBubbleStatus("before_play_ad");
                        GameController.Instance.CurrentRewardAdsMode = GameController.RewardAdsMode.CustomerVideoAd;
                        OmgGameEvents.showRewardBasedAd(OmgGameEvents.OmgRewardType.CharacterVideo, OmgGameEvents.BoostType.None);
                        GameController.Instance.AfterPlayVideoAdAction = delegate
                        {
                            this.VideoRewardAction(true);
                        };
                    }
                    else
                    {
                        this.VideoRewardAction(false);
                    }
                };
                StatisticsService.LogVideoAdBubbleStatus("before_play_ad");
                // The dialog is always queued, but popup state is entered here only when the
                // controller allows it at this moment.
                GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.VideoAdOpeningDialog);
                if (GameController.Instance.CanGoPopupState())
                {
                    StateService.Instance.GoToPopupState();
                }
            }
            else
            {
                StatisticsService.LogVideoAdBubbleStatus("before_play_ad");
                if (this.UserDataService.RewardedVideoAvailble)
                {
                    // The after-play callback is assigned before showRewardBasedAd is called, so
                    // it is already set when the ad is requested.
                    GameController.Instance.AfterPlayVideoAdAction = delegate
                    {
                        this.VideoRewardAction(true);
                    };
                    GameController.Instance.CurrentRewardAdsMode = GameController.RewardAdsMode.CustomerVideoAd;
                    OmgGameEvents.showRewardBasedAd(OmgGameEvents.OmgRewardType.CharacterVideo, OmgGameEvents.BoostType.None);
                }
                else
                {
                    this.VideoRewardAction(false);
                }
            }
        }
        else if (this.State == CharacterViewModel.PopoverState.Assist)
        {
            // WaitForAssist stays true until the staff task starts or fails.
            this.Character.WaitForAssist = true;
            this.RequestHelpShopper();
        }
        else if (this.State == CharacterViewModel.PopoverState.Advice)
        {
            // Advice completes at once, with no staff task and no reward.
            this.HelpShopper();
        }
    }

    /// <summary>
    /// Puts the bubble into Waiting, which makes DoAction ignore further taps, logs the tap by
    /// customer type, and hands a staff assist task for this character to the character service;
    /// the task's callbacks decide how the request ends.
    /// </summary>
    private void RequestHelpShopper()
    {
        this.State = CharacterViewModel.PopoverState.Waiting;
        // Only these two exact type strings log an event; any other type logs nothing.
        if (Character.CharacterTypeInCharacter == "unique customer")
        {
            TenjinService.SendEvent(string.Format("assist_shopper_player_tap_unique_shopper_{0}_lv{1}", 
                GameController.Instance.CurrentBoutique.BoutiqueNameShort, 
                UserDataService.UserData.UserLevel));
        }
        else if (Character.CharacterTypeInCharacter == "customer")
        {
            TenjinService.SendEvent(string.Format("assist_shopper_player_tap_normal_shopper_{0}_lv{1}", 
                GameController.Instance.CurrentBoutique.BoutiqueNameShort,  
                UserDataService.UserData.UserLevel));
        }
        // On start the wait flag is cleared, the character is marked for sync and the text is
        // shown; on failure the assist is recorded as unsuccessful, the bubble drops to None and
        // an unreachable alert is shown; on success the reward path runs.
        StaffTask task = StaffTask.Create(HandleActionType.Assist, 0, this.Character.CharacterCount).AddStartAction(delegate
        {
            this.Character.WaitForAssist = false;
            this.Character.Sync = true;
            this.ShowText = true;
        }).AddFailureAction(delegate
        {
            this.Character.Assisted = true;
            this.Character.WaitForAssist = false;
            // AssistTask chooses which success flag is recorded, in the same way HelpShopper does.
            if (this.Character.AssistTask)
            {
                GameController.Instance.CharacterService.LastAssistTaskSuccessful = false;
            }
            else
            {
                GameController.Instance.CharacterService.LastAssistSuccessful = false;
            }
            this.State = CharacterViewModel.PopoverState.None;
            UIThreadDispatcher.Instance.EnqueueOnMainThread((System.Action)delegate
            {
                this.ShowAlert(AlertFactory.CreateStaffCannotReachCharacterAlert(), null, null);
            });
        }).AddSuccessAction(delegate
        {
            // HelpShopper updates the counters and the state before GetReward computes and shows
            // the reward.
            this.HelpShopper();
            this.GetReward();
        });
        GameController.Instance.CharacterService.RequestStaffTask(task);
    }

    /// <summary>
    /// Records a successful assist. Task assists only set LastAssistTaskSuccessful, while normal
    /// assists also increment SuccessfulAssistCount; then the character is marked assisted and the
    /// bubble is hidden.
    /// </summary>
    private void HelpShopper()
    {
        if (this.Character.AssistTask)
        {
            GameController.Instance.CharacterService.LastAssistTaskSuccessful = true;
        }
        else
        {
            GameController.Instance.CharacterService.LastAssistSuccessful = true;
            GameController.Instance.UserDataService.UserData.SuccessfulAssistCount += 1;
        }
        this.Character.Assisted = true;
        this.State = CharacterViewModel.PopoverState.None;
        // Equality test, so the cap event fires on each call where the count equals MaxAssistCap;
        // for example, with a cap of 5 it fires on the normal assist that moves the count from 4
        // to 5.
        if (this.UserDataService.UserData.SuccessfulAssistCount == this.UserDataService.CurrentLevelConfig.MaxAssistCap)
        {
            TenjinService.SendEvent(
                string.Format("assist_shopper_reache_max_assist_cap_lv{0}", 
                    UserDataService.UserData.UserLevel));
        }
    }

    /// <summary>
    /// Gets the reward and type number for this assist and credits it with transaction and
    /// analytics logging. It then plays a sound or offers a gem or ticket reward view, advances
    /// quest progress and publishes the reward. Any exception is logged with a character breadcrumb
    /// instead of being propagated.
    /// </summary>
    private void GetReward()
    {
        try
        {
            int assistTypeNumber;
            UserDataService.Reward assistReward = this._characterService.HelpShopper(Character, out assistTypeNumber);
            // Every type number falls into the default branch.
            switch (assistTypeNumber)
            {
                default:
                    // Coins come first: a reward that carries both coins and XP credits only the
                    // coins here.
                    if (assistReward.TotalCoinGain > 0)
                    {
                        UserDataService.EarnCoin(assistReward.TotalCoinGain, TransactionPlace.ASSIST);
                        StatisticsService.LogTransaction(StatisticsService.TransactionType.coins_in, StatisticsService.TransactionSubType.assist_shopper, StatisticsService.TransactionSubSubType.customer, assistReward.TotalCoinGain, 0, string.Empty, 0, string.Empty);
                        OmgGoogleAnalyticsService.Instance.LogEconomyCoinInEvent("AssistShopper", UserDataService.UserData.UserLevel, assistReward.TotalCoinGain);
                        // Both the assisting staff and the shopper are needed to build the event
                        // name; if either is missing, only a warning is logged and the credit
                        // still stands.
                        if (GameController.Instance.CharacterService.AssistStaff != null && this.Character != null)
                        {
                            TenjinService.SendEvent(
                                string.Format("assist_shopper_reward_{0}_staff{1}_shopper{2}_occasion{3}_{4}_lv{5}", 
                                    "cash", 
                                    GameController.Instance.CharacterService.AssistStaff.CharacterId, 
                                    this.Character.CharacterId,
                                    this.Character.AssistMode.OccasionId,
                                    GameController.Instance.CurrentBoutique.BoutiqueNameShort, 
                                    UserDataService.UserData.UserLevel), assistReward.TotalCoinGain);
                        }
                        else
                        {
                            Debug.LogWarning("AssistStaff or Shopper are null");
                        }
                    }
                    else if (assistReward.TotalXpGain > 0)
                    {
                        UserDataService.EarnXp(assistReward.TotalXpGain, StatisticsService.TransactionSubType.assist_shopper, StatisticsService.TransactionSubSubType.customer);
                        if (GameController.Instance.CharacterService.AssistStaff != null && this.Character != null)
                        {
                            TenjinService.SendEvent(
                                string.Format("assist_shopper_reward_{0}_staff{1}_shopper{2}_occasion{3}_{4}_lv{5}",
                                    "xp",
                                    GameController.Instance.CharacterService.AssistStaff.CharacterId,
                                    this.Character.CharacterId,
                                    this.Character.AssistMode.OccasionId,
                                    GameController.Instance.CurrentBoutique.BoutiqueNameShort,
                                    UserDataService.UserData.UserLevel), assistReward.TotalXpGain);
                        }
                        else
                        {
                            Debug.LogWarning("AssistStaff or Shopper are null");
                        }
                    }
                    break;
            }
            // The sound plays for any coin or XP gain; the gem view (type 1) and the ticket view
            // (type 3) are offered only when neither was gained.
            if (assistReward.TotalCoinGain > 0 || assistReward.TotalXpGain > 0)
            {
                GameController.Instance.SoundService.PlaySoundEffect("CollectMoney", false);
            }
            else if (assistTypeNumber == 1)
            {
                GameController.Instance.MainMenuViewModel.TryShowAssistRewardGemViewModel(UserDataService.assistGemBonus(this.Character), Character.CharacterId, Character.AssistMode.OccasionId);
            }
            else if (assistTypeNumber == 3)
            {
                GameController.Instance.MainMenuViewModel.TryShowAssistRewardTicketViewModel(Character);
            }
            GameController.Instance.QuestService.AssistShopper(Character);
            this.ShowRewardRequest = assistReward;
        }
        catch (Exception ex)
        {
            // The breadcrumb records which character failed before the exception is logged.
            if (Character == null)
            {
                EvdaFenCrashReporter.StaticLogBreadCrumbs("Character is null");
            }
            else
            {
                EvdaFenCrashReporter.StaticLogBreadCrumbs("Character : " + Character.CharacterId);
            }
            Debug.LogException(ex);
        }
    }

    /// <summary>
    /// Clears Assisted so the character can ask for help again, then re-evaluates the bubble; the
    /// constructor calls it with both arguments null.
    /// </summary>
    private void NextHelpTimeChanged(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null)
    {
        this.Character.Assisted = false;
        this.UpdateButton();
    }

    public void UpdateButton()
    {
        // Nothing changes before game time has started: a GameTime of 0 or less leaves State and
        // the flags as they are.
        if (UserDataService.GameTime <= 0)
            return;

        // Only customers get bubbles, and nothing is re-evaluated while a staff assist is pending.
        if (this.Character != null && this.Character.IsCustomer() && this.State != CharacterViewModel.PopoverState.Waiting)
        {
            if (this.Character.HasShopperAssist() && !this.Character.Assisted && this.State != CharacterViewModel.PopoverState.Waiting)
            {
                // Once the bubble has been shown, this branch does nothing, and the advice and
                // None branches are skipped too because they are else-ifs.
                if (!this.ShowHelpBubbleBefore)
                {
                    // Video-ad customers take priority: an empty icon, the VideoAd state, one
                    // sound and one logged show, and the bubble is marked shown so it is not
                    // raised again.
                    if (this.Character.HasVideoAd && !this.Character.Assisted)
                    {
                        this.AssistIconName = string.Empty;
                        this.UpdateContent = true;
                        State = CharacterViewModel.PopoverState.VideoAd;
                        this.hasWait = true;
                        GameController.Instance.SoundService.PlaySoundEffect("AssistRequest", false);
                        ShowHelpBubbleBefore = true;
                        StatisticsService.LogVideoAdBubbleStatus("show_bubble");
                        return;
                    }
                    // A nonzero CheatOccasionId forces that occasion's thumbnail; otherwise the
                    // customer's own occasion is used, unless CheckIconEnabled switches to cycling
                    // by index.
                    if (GameController.Instance.CheatOccasionId == 0)
                    {
                        if (!GameController.Instance.CharacterService.CheckIconEnabled)
                        {
                            this.AssistIconName = GameController.Instance.UserDataService.GetOccasionThumbnail(this.Character.AssistMode.OccasionId);
                            GameController.Instance.SoundService.PlaySoundEffect("AssistRequest", false);
                        }
                        else
                        {
                            // The first call shows occasion 1 at once; later calls move to the
                            // next index only when at least 3.0 of GameTime has passed. For
                            // example, with LastUpdateTime 10, GameTime 12.5 keeps the icon and 13
                            // shows the next one.
                            if (this.LastUpdateTime == 0.0f)
                            {
                                Debug.Log("OccasionId = " + this.index);
                                this.AssistIconName = GameController.Instance.UserDataService.GetOccasionThumbnail(this.index++);
                                this.LastUpdateTime = UserDataService.GameTime;
                            }
                            else
                            {
                                if (UserDataService.GameTime - this.LastUpdateTime >= 3.0f)
                                {
                                    Debug.Log("OccasionId = " + this.index);
                                    this.AssistIconName = GameController.Instance.UserDataService.GetOccasionThumbnail(this.index++);
                                    this.LastUpdateTime = UserDataService.GameTime;
                                }
                            }
                        }
                    }
                    else
                    {
                        this.AssistIconName = GameController.Instance.UserDataService.GetOccasionThumbnail(GameController.Instance.CheatOccasionId);
                    }
                    this.UpdateContent = true;
                    if (!hasSentTenjin)
                    {
                        if (Character.CharacterTypeInCharacter == "unique customer")
                        {
                            TenjinService.SendEvent(
                                string.Format("assist_shopper_unique_shopper_show_bubble_{0}_lv{1}", 
                                    GameController.Instance.CurrentBoutique.BoutiqueNameShort,
                                    UserDataService.UserData.UserLevel));
                        }
                        else if (Character.CharacterTypeInCharacter == "customer")
                        {
                            TenjinService.SendEvent(
                                string.Format("assist_shopper_normal_shopper_show_bubble_{0}_lv{1}", 
                                    GameController.Instance.CurrentBoutique.BoutiqueNameShort, 
                                    UserDataService.UserData.UserLevel));
                        }
                        hasSentTenjin = true;
                    }
                    // Assigned after the icon and analytics, so bindings see the new
                    // AssistIconName when State changes.
                    this.State = CharacterViewModel.PopoverState.Assist;
                    // Only the normal path marks the bubble as shown; with a forced occasion or
                    // icon cycling, each UpdateButton call comes back here and can refresh the
                    // icon.
                    if (GameController.Instance.CheatOccasionId == 0 && !GameController.Instance.CharacterService.CheckIconEnabled)
                    {
                        this.ShowHelpBubbleBefore = true;
                    }
                    CharacterInfoView characterInfoView = GameController.Instance.CurrentCharacterInfoView;
                    // When the open info view belongs to this character (same CharacterCount), its
                    // bindings and follow target are cleared before its game object is destroyed.
                    if (characterInfoView != null && (characterInfoView).CharacterView.Character.CharacterCount == this.Character.CharacterCount)
                    {
                        (characterInfoView).DataContext = null;
                        (characterInfoView).Follow.Target = null;
                        UnityEngine.Object.Destroy((characterInfoView).gameObject);
                        characterInfoView = null;
                    }
                    return;
                }
            }
            else if (this.Character.HasShopperAdvice() && !this.Character.Adviced && this.State != CharacterViewModel.PopoverState.Waiting)
            {
                // There is no one-shot flag here, so State is reassigned on each call; after the
                // first, the setter's change check keeps this silent.
                this.State = CharacterViewModel.PopoverState.Advice;
            }
            else if (this.State == CharacterViewModel.PopoverState.Waiting && this.Character.NeedAssist)
            {
                if (!this.hasWait)
                {
                    this.State = CharacterViewModel.PopoverState.Waiting;
                    this.hasWait = true;
                }
            }
            else if (!this.hasNone)
            {
                // After a shown bubble has been reset once, hasNone stops further resets; for a
                // video-ad customer, the controller's video-ad spawning flag is also cleared.
                this.State = CharacterViewModel.PopoverState.None;
                if (this.ShowHelpBubbleBefore)
                {
                    this.hasNone = true;
                }
                if (this.Character.HasVideoAd && this.ShowHelpBubbleBefore)
                {
                    GameController.Instance.IsSpawningVideoAdCustomer = false;
                }
            }
        }
    }

    protected override bool DoClose()
    {
        return base.DoClose();
    }

    /// <summary>
    /// None hides the action button; Waiting marks a pending staff assist and blocks DoAction.
    /// </summary>
    public enum PopoverState
    {
        None,
        Waiting,
        Assist,
        Advice,
        VideoAd
    }
}
