/*
 * Drives the contest screen's NGUI widgets from a ContestViewModel. ViewDidLoad wires buttons,
 * labels and lists to view-model commands and properties through one binding set, then weakly
 * subscribes to many view-model properties whose handlers switch panels and fill widgets by hand.
 * The view-model's State picks which of the main menu, voting, result or shop-snapshot panels is
 * active. Its sub-states (MainTag, ResultNowTag, ResultSelectState, VoteIndex) then steer what
 * that panel shows. Entry images arrive as raw bytes and are decoded into textures here, and the
 * widgets holding them destroy those textures when they are replaced. A vote round-trips through
 * the view: VotingState animates the progress bar and then calls NextVote on the view-model.
 */
using EvdaFen.Imaging;
using SellaZo.Services;
using System;
using System.Collections;
using Cirrious.MvvmCross.Unity.Views;
using UnityEngine;
using DG.Tweening;
using System.ComponentModel;
using SellaZo.Services;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;
using Cirrious.CrossCore.WeakSubscription;
using System.IO;
using UIKit;

/// <summary>
/// Registers the view with the MvvmCross Unity view system under this resource path. The generic
/// base ties it to ContestViewModel, whose ViewModel property every handler below reads directly
/// instead of using event arguments.
/// </summary>
[MvxUnityView("Views/UI/ContestView")]
public class ContestView : BaseNetworkViewController<ContestViewModel>
{
    /// <summary>
    /// Inspector-assigned main-menu widgets follow. Bindings and handlers reference them directly,
    /// so a field left unassigned throws as soon as ViewDidLoad or a handler touches it.
    /// </summary>
    [Header("MainMenu")]
    public UIPanel MainMenuPanel;
    /// <summary>
    /// EnterRewardContainer and VotingRewardContainer are swapped by MainMenuTagChanged, so exactly
    /// one is visible for the Enter or Vote tab while the main menu is active.
    /// </summary>
    public UIWidget EnterRewardContainer;
    public UIWidget VotingRewardContainer;
    public UIButton BtnGlobal;
    public UIButton BtnBack;
    public UIButton BtnInfo;
    public UIButton BtnEnterWebSearch;
    public UIButton BtnVoteRewardWebSearch;
    public UIButton BtnVotingWebSearch;
    public UIButton BtnEnter;
    /// <summary>
    /// Each tab button has a cover sprite that marks it as selected. MainMenuTagChanged and
    /// ResultTagChanged show the cover of the current tab and hide the other.
    /// </summary>
    public UISprite ImageEnterCover;
    public UIButton BtnVote;
    public UISprite ImageVoteCover;
    public UIButton BtnResult;
    public UISprite ImageResultCover;
    public UILabel LabelKeyRemain;
    public UITexture TextureMoodboard;
    public UILabel LabelDetail;
    public UISprite SpriteAwardIcon;
    public UITexture TextureRewardItemBg;
    public UILabel LabelRewardItemName;
    /// <summary>
    /// ViewDidLoad overwrites its cellWidth from the screen ratio. Between ratios 1.5 and 1.7 the
    /// value set in the inspector is kept.
    /// </summary>
    public UIGrid infoGrid;
    public UILabel LabelScoreEntry;
    public UILabel LabelScoreGood;
    public UILabel LabelScoreGreat;
    public UILabel LabelTopLow;
    public UILabel LabelTopMid;
    public UILabel LabelTopHigh;
    public UILabel LabelTopLowGems;
    public UILabel LabelTopMidGems;
    public UILabel LabelTopHighGems;
    public UISprite ImageRewardEntryCurrent;
    public UILabel LabelRewardEntry;
    public UISprite ImageRewardGoodCurrent;
    public UILabel LabelRewardGood;
    /// <summary>
    /// LabelViewResultLater is written by ContestSelected ("Coming Soon" or "View Result Later")
    /// and also by UpdateEnterButtonTimerText, whichever runs last.
    /// </summary>
    public UILabel LabelViewResultLater;
    public UITexture TextureRewardGreat;
    /// <summary>
    /// ContestSelected shows this container only when the selected contest is in the AlreadySubmit
    /// state.
    /// </summary>
    public GameObject ButtonsAfterSubmittedContainer;
    /// <summary>
    /// BtnReEntry and BtnGo are both bound to EnterContestCommand. ContestSelected shows BtnGo only
    /// for CanFirstTimeEnter, and the re-entry button lives inside ButtonsAfterSubmittedContainer.
    /// </summary>
    public UIButton BtnReEntry;
    public UILabel LabelReEnterContestKeyReq;
    public UIButton BtnGo;
    public UIButton BtnVotingNow;

    public UIWidget RewardEnterContainer;
    public UIWidget RewardVotingContainer;
    public UILabel LabelVotingEntryReward;
    public UISprite ImageVotingEntryCurrent;
    public UILabel LabelKeyReward;

    /// <summary>
    /// These are the reward-type strings the view-model reports. ChangeCurrentSprite also uses them
    /// as sprite names, so the atlas needs sprites with exactly these names.
    /// </summary>
    private const string CoinSprite = "coin";
    private const string GemSprite = "gem";

    /// <summary>
    /// Cells come from an MvxCollectionViewSource bound in ViewDidLoad to the view-model's
    /// MainMenuContestList.
    /// </summary>
    public UICollectionView MainMenuContestList;

    public UISprite ImageResultCount;
    public UILabel LabelResultCount;
    public UISprite ImageLevelLock;
    public UILabel LabelUnlockLevel;
    /// <summary>
    /// GotoIndexChanged moves this scroll view with a SpringPanel, and _resetScroll snaps it back
    /// to the start.
    /// </summary>
    public UIScrollView ScrollView;
    public UIGrid LeftPanelGrid;
    public UIGrid Grid;

    public UISprite ImageCanEnterCount;
    public UILabel LabelCanEnterCount;
    public UILabel LabelEnterContestKeyReq;
    public UISprite KeySprite;
    public UIWidget KeyContainer;
    public UIButton BtnKey;
    public UIButton BtnResetKey;
    /// <summary>
    /// StateChanged re-anchors the back buttons and the key container to this panel on every state
    /// change.
    /// </summary>
    public UIPanel InnerView;
    public UIButton ShareBouttiqueBtn;
    public GameObject RequirementPreviewPanel;
    /// <summary>
    /// This is a recycling grid. Its onInitializeItem callback is routed to the view-model and its
    /// maxIndex follows ContentLength.
    /// </summary>
    public UIWrapGridContent WrapContent;

    [Header("ViewEntry")]
    public UIButton BtnViewEntry;
    /// <summary>
    /// Boutique entries are viewed in the landscape viewer and all other contest types in the
    /// portrait viewer. OnViewEntryTextureChanged picks the target texture by contest type.
    /// </summary>
    public GameObject LandScapeEntryView;
    public UILabel LandScapeEntryViewContestName;
    public UITexture LandScapeEntryViewTexture;
    public UIButton LandScapeEntryViewCloseBtn;
    public UISprite LandScapeImageContestType;
    public GameObject PortraitEntryView;
    public UILabel PortraitEntryViewContestName;
    public UITexture PortraitEntryViewTexture;
    public UIButton PortraitEntryViewCloseBtn;
    public UISprite PortraitImageContestType;
    [Header("NotEnoughKeysAlert")]
    public GameObject NotEnoughKeysAlert;
    public UIButton BtnCloseNotEnoughKeysAlert;
    public UIButton BtnVoteInNotEnoughKeysAlert;
    public UIButton BtnBuyKeys;
    public UILabel LabelNotEnoughKeys;
    public UILabel LabelGemNeededForKeys;

    [Header("Voting")]
    public UILabel LabelVotingContestDetail;
    public UILabel LabelContestRewardHeader;
    public UIPanel VotingPanel;
    /// <summary>
    /// Fashion, makeup and daily entries use TextureVot1/2, while boutique entries use
    /// TextureBoutiqueVot1/2. LoadTexture and RemoveTexture manage both pairs.
    /// </summary>
    public UITexture TextureVot1;
    public UITexture TextureVot2;
    public UITexture TextureBoutiqueVot1;
    public UITexture TextureBoutiqueVot2;
    /// <summary>
    /// These spinners are hidden at load. Vot1RawDataChanged and Vot2RawDataChanged show them while
    /// that side's image bytes are still null.
    /// </summary>
    public GameObject Vot1Loading;
    public GameObject Vot2Loading;
    public UIButton BtnVote1;
    public UIButton BtnVote2;
    public UIButton BtnSkipVote;
    /// <summary>
    /// The progress bar's width is a fraction of ImageVoteProcessBarBg's width, equal to VotedCount
    /// over MaxVotedCount (see UpdateVotingBar).
    /// </summary>
    public UISprite ImageVoteProcessBar;
    public UISprite ImageVoteProcessBarBg;
    
    public UILabel LabelVote1Result;
    public UILabel LabelVote2Result;
    public UISprite ImageVote1ScoreBg;
    public UISprite ImageVote2ScoreBg;
    public UILabel LabelVotingTitle;

    public UIWidget VoteRewardContainer;
    public GameObject RewardHeader;
    public GameObject RewardBg;
    public UILabel LabelVoteRewardCoin;
    public UILabel LabelVoteRewardKey;
    public UIButton BtnVoteRewardOk;

    public UISprite ImageVotingBg;

    /// <summary>
    /// LoadTexture shows this texture when decoding fails. RemoveTexture never destroys it, so the
    /// same texture can be swapped in and out many times.
    /// </summary>
    public UnityEngine.Texture MissingImagePlaceHolder;
    public UISprite ImageFinalRound;
    public UILabel LabelEarlyVoting;

    [Header("Result")]
    public UIPanel ResultPanel;
    public UIButton BtnAll;
    public UISprite ImageAllCover;
    public UIButton BtnJoined;
    public UISprite ImageJoinedCover;
    public UIButton BtnResultBack;
    public UILabel LabelCollect;
    public UISprite ImageCollect;
    /// <summary>
    /// The fashion container serves fashion, makeup and daily contests, and the boutique container
    /// serves boutique contests. ResultSelectStateChanged shows at most one of them.
    /// </summary>
    public UIWidget FashionResultContainer, BoutiqueResultContainer;
    public UIButton BtnFashionSaveToDevice;
    public UIButton BtnFashionSaveToFacebook;
    public UIButton BtnFashionSaveToTwitter;
    public UIButton BtnFashionSaveToPinterest;
    public UIButton BtnFashionSaveToInstagram;
    public UILabel LabelFashionScore;
    public UITexture TextureFashion;
    public UILabel LabelFashionRewardEntry;
    public UISprite ImageFashionRewardEntryCurrent;
    public UILabel LabelFashionRewardGood;
    public UISprite ImageFashionRewardGoodCurrent;
    public UITexture TextureFashionRewardGreat;
    public UIButton BtnFashionCollect;
    public UIButton BtnFashionWinner;
    public UILabel LabelFashionTop;
    public UIButton BtnBoutiqueSaveToDevice;
    public UIButton BtnBoutiqueSaveToFacebook;
    public UIButton BtnBoutiqueSaveToTwitter;
    public UIButton BtnBoutiqueSaveToPinterest;
    public UIButton BtnBoutiqueSaveToInstagram;
    public UILabel LabelBoutiqueScore;
    public UITexture TextureBoutique;
    public UILabel LabelBoutiqueRewardEntry;
    public UISprite ImageBoutiqueRewardEntryCurrent;
    public UILabel LabelBoutiqueRewardGood;
    public UISprite ImageBoutiqueRewardGoodCurrent;
    public UITexture TextureBoutiqueRewardGreat;
    public UIButton BtnBoutiqueCollect;
    public UIButton BtnBoutiqueWinner;
    public UILabel LabelBoutiqueTop;

    /// <summary>
    /// Cells come from an MvxCollectionViewSource bound to ResultContestList.
    /// _resultContentScrollTo uses its ChildList count to range-check a scroll target.
    /// </summary>
    public UICollectionView ResultContestList;

    public UIButton BtnTopTenSaveToDevice;
    public UIButton BtnTopTenSaveToFacebook;
    public UIButton BtnTopTenSaveToTwitter;
    public UIButton BtnTopTenSaveToPinterest;
    public UIButton BtnTopTenSaveToInstagram;
    public UIWidget TextureContainer;
    public UIWidget TopTenContainer;
    public UIButton BtnTopTenLeft;
    public UIButton BtnTopTenRight;
    /// <summary>
    /// One texture serves both layouts. ResizeContestTopTen re-anchors it to the fashion or the
    /// boutique area for the selected contest.
    /// </summary>
    public UITexture TextureTopTen;
    public UIWidget TopTenFashionTextureArea;
    public UIWidget TopTenBoutiqueTextureArea;
    public UILabel LabelTopTenRanking;
    public UIButton BtnBoutiquePreview;
    public UIButton BtnFashionPreview;
    public UIButton BtnTopTenPreview;
    public UIButton BtnTopTenYourEntry;

    /// <summary>
    /// PreviewInResult shows this panel and copies the texture of whichever result view is current
    /// into TextureResultPreview.
    /// </summary>
    public UIPanel PreviewPanel;
    public UITexture TextureResultPreview;
    public UIButton BtnSwitchOffPreview;
    public UISprite ImagePreviewBg;

    public UIScrollView ResultTabScrollView;
    public UIGrid ResultTabGrid;

    public UIButton BtnTopTenShowMeta;
    public UILabel LabelMeta;

    public UIButton BtnJoinedShowMeta;

    public UIButton BtnBuyWinnerItems;
    public UIButton BtnSendEmail;
    public UIButton BtnDownloadUserDb;
    /// <summary>
    /// This UITable is repositioned when the buy-winner-items button toggles. Its UIAnchor is
    /// switched on after a delay when a top-ten winner's name is shown.
    /// </summary>
    public UITable BtnBuyWinnerItemGrid;

    public UILabel UserName;
    public UITable BottomLeftTable;

    [Header("Loading")]
    public UIPanel ContestLoadingPanel;
    public UILabel LabelLoading;
    public UISprite ImageLoading;
    public UIButton BtnCancelLoading;

    [Header("Requirement preview panel")]
    public UIGrid PreviewPanelGrid;
    public UIButton PreviewPanelCloseButton;
    /// <summary>
    /// ContestSelected sizes and positions the requirement window from the number of requirement
    /// cells.
    /// </summary>
    public UISprite PreviewPanelImageWindow;
    public UICollectionView previewRequirement;
    public UISprite PreviewRequirementImageWindow;
    public UILabel voteDescriptionLabel;

    [Header("Snapshot boutique")]
    public UIPanel SnapshotBoutiquePanel;
    public UIButton BtnSnapshotBack;
    public UIButton BtnSnap;
    public UIButton BtnSubmit;
    public UISprite ImageBg;
    public UILabel LabelReqKey;
    public UITexture TexturePreview;
    public UILabel LabelSnapshotTitle;
    public UIPanel SnapshotPanel;
    public UIPanel SnapshotResultPanel;
    public UIButton BtnSnapshotCancel;
    public UIWidget FrameContainer;
    public UIPanel SubmitYesNoPanel;
    public UIButton BtnSubmitYes;
    public UIButton BtnSubmitNo;
    public UILabel LabelSubmitMessage;
    public UIButton BtnGoToDecorate;

    /// <summary>
    /// These placeholder sprites stand in for a missing great-reward texture. The main-menu one
    /// follows a null texture name, and the result ones follow their own view-model flags.
    /// </summary>
    public UISprite ImageHiddenMainMenuRewardGreatTexture;
    public UISprite ImageHiddenBoutiqueRewardGreatTexture;
    public UISprite ImageHiddenFashionRewardGreatTexture;

    /// <summary>
    /// Cheat buttons are shown only when the user's IsCheating flag is set (see StateChanged). All
    /// of them send CheatCommand with parameters 0 to 6.
    /// </summary>
    [Header("Cheat")]
    public UIButton BtnCheatShowAllContestInMain;
    public UIButton BtnCheatAllContestInResult;
    public UIButton BtnCheatSnapshot;
    public UIButton BtnCheatShowFashionContestInMain;
    public UIButton BtnCheatShowBoutiqueContestInMain;
    public UIButton BtnCheatShowFashionContestInResult;
    public UIButton BtnCheatShowBoutiqueContestInResult;
    /// <summary>
    /// ViewDidAppear resizes this area to the view-model's BoutiqueSnapshotRect, converted into
    /// UI-root units.
    /// </summary>
    public UIWidget SnapshotArea;

    [Header("Vote Theme Reminder")]
    public UIWidget VoteThemeReminderContainer;
    public UISprite ImageVoteThemeReminderWindowBg;
    public UITexture TextureVoteThemeMoodboard;
    public UILabel LabelVoteTheme;
    public UILabel LabelVoteReminderTitle;
    public UISprite ImageFinalRoundReminder;

    [Header("Global Groups")]
    public UIPanel GlobalGroupsPanel;
    public UIButton BtnGlobalPanelClose;
    public UICollectionView GlobalGroupCollectionView;

    /// <summary>
    /// StateChanged gives each of these widgets a top anchor offset of -50 on every state change.
    /// </summary>
    public UIWidget[] UIContainers;

    /// <summary>
    /// Overrides the base property so this screen always reports false.
    /// </summary>
    public override bool CanRegisterClubPanel
    {
        get
        {
            return false;
        }
    }

    public void OnGUI()
    {
    }

    /// <summary>
    /// Clears the widget's reference to the Resources-loaded reward background first, so the
    /// texture is no longer held by this widget when UnloadUnusedAssets runs.
    /// </summary>
    protected override void OnDestroy()
    {
        this.TextureRewardItemBg.mainTexture = null;
        Resources.UnloadUnusedAssets();
        base.OnDestroy();
    }

    /// <summary>
    /// Builds all bindings and subscriptions once. Bindings are declared on one set and go live at
    /// Apply. Subscriptions go through AddDisposable so they share the view's disposal. The panels
    /// are then forced inactive, so nothing appears until the first StateChange notification
    /// reaches StateChanged.
    /// </summary>
    protected override void ViewDidLoad()
    {
        base.ViewDidLoad();
        // With no view-model, nothing is bound or subscribed and every panel keeps the active
        // state it has in the prefab.
        if (this.ViewModel == null)
        {
            return;
        }
        var bindingSet = this.CreateBindingSet<ContestView, ContestViewModel>();
        // The source is attached to the collection view before its item list is bound, so the
        // view-model collection supplies this list's cells.
        MvxCollectionViewSource viewMain = new MvxCollectionViewSource(this.MainMenuContestList);
        this.MainMenuContestList.Source = viewMain;
        bindingSet.Bind(viewMain).To(vm => vm.MainMenuContestList);

        MvxCollectionViewSource viewResult = new MvxCollectionViewSource(this.ResultContestList);
        this.ResultContestList.Source = viewResult;
        bindingSet.Bind(viewResult).To(vm => vm.ResultContestList);

        bindingSet.Bind(this.BtnEnter).To(vm => vm.EnterCommand);
        bindingSet.Bind(this.BtnVote).To(vm => vm.VoteCommand);
        bindingSet.Bind(this.BtnResult).To(vm => vm.ResultCommand);

        bindingSet.Bind(this.ShareBouttiqueBtn).To(vm => vm.SnapshotSnapCommand);

        bindingSet.Bind(this.BtnBack).To(vm => vm.BackCommand);
        bindingSet.Bind(this.BtnCancelLoading).To(vm => vm.CancelLoadingCommand);
        bindingSet.Bind(BtnGlobal).To(vm => vm.ShowGlobalGroupsCommand);

        bindingSet.Bind(BtnGlobalPanelClose).To(vm => vm.CloseGlobalGroupsCommand);
        // Converters.BooleanToGameObjectActive turns the bool into the GameObject's active flag.
        // The same pattern shows and hides every popup bound below.
        bindingSet.Bind(GlobalGroupsPanel.gameObject).For("active").To(vm => vm.ShowGlobalPanel).WithConversion(Converters.BooleanToGameObjectActive);

        MvxCollectionViewSource globalGroupCollectionView = new MvxCollectionViewSource(this.GlobalGroupCollectionView);
        this.GlobalGroupCollectionView.Source = globalGroupCollectionView;
        bindingSet.Bind(globalGroupCollectionView).To(vm => vm.GlobalGroupList);

        //ViewEntry
        bindingSet.Bind(BtnViewEntry).To(vm => vm.ShowViewEntryCommand);
        bindingSet.Bind(LandScapeEntryViewContestName).To(vm => vm.ViewEntryContestTitle);
        bindingSet.Bind(PortraitEntryViewContestName).To(vm => vm.ViewEntryContestTitle);

        bindingSet.Bind(LandScapeEntryView).For("active").To(vm => vm.ShowLandScapeEntryView).WithConversion(Converters.BooleanToGameObjectActive);
        bindingSet.Bind(PortraitEntryView).For("active").To(vm => vm.ShowPortraitEntryView).WithConversion(Converters.BooleanToGameObjectActive);

        bindingSet.Bind(LandScapeEntryViewCloseBtn).To(vm => vm.CloseLandScapeEntryViewCommand);
        bindingSet.Bind(PortraitEntryViewCloseBtn).To(vm => vm.ClosePortraitEntryViewCommand);

        // The entry texture is not bound. OnViewEntryTextureChanged assigns it by hand to the
        // landscape or portrait widget.
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(
            () => ViewModel.ViewEntryTexture,
            this.OnViewEntryTextureChanged));

        //Requirement preview panel
        bindingSet.Bind(PreviewPanelCloseButton).To(vm => vm.ShowRequirementPreviewPanel);
        // The close button and BtnInfo both run ShowRequirementPreviewPanel. The panel is set
        // inactive here and again after Apply, so it starts hidden whatever the flag's first value
        // is.
        bindingSet.Bind(RequirementPreviewPanel.gameObject).For("active").To(vm => vm.showRequirementPreviewPan).WithConversion(Converters.BooleanToGameObjectActive);
        RequirementPreviewPanel.gameObject.SetActive(false);

        MvxCollectionViewSource requirementPreviewCollection = new MvxCollectionViewSource(this.previewRequirement);
        previewRequirement.Source = requirementPreviewCollection;
        // ContestSelected later sizes the requirement window from
        // previewRequirement.ChildList.Count, which is filled from this collection.
        bindingSet.Bind(requirementPreviewCollection).To(vm => vm.Collection);

        //notenoughkeys
        bindingSet.Bind(NotEnoughKeysAlert).For("active").To(vm => vm.ShowNotEnoughKeysAlert).WithConversion(Converters.BooleanToGameObjectActive);
        bindingSet.Bind(BtnCloseNotEnoughKeysAlert).To(vm => vm.CloseNotEnoughKeysCommand);
        bindingSet.Bind(BtnVoteInNotEnoughKeysAlert).To(vm => vm.VoteInNotEnoughKeysCommand);
        bindingSet.Bind(BtnBuyKeys).To(vm => vm.BuyKeysAndCloseNotEnoughKeysCommand);
        bindingSet.Bind(LabelGemNeededForKeys).To(vm => vm.GemNeedForKeysMessage);
        bindingSet.Bind(LabelNotEnoughKeys).To(vm => vm.NotEnoughKeysMessage);

        bindingSet.Bind(BtnInfo).To(vm => vm.ShowRequirementPreviewPanel);
        bindingSet.Bind(BtnEnterWebSearch).To(vm => vm.EnterShowWebSearch);
        bindingSet.Bind(BtnVoteRewardWebSearch).To(vm => vm.VoteRewardShowWebSearch);
        bindingSet.Bind(BtnVotingWebSearch).To(vm => vm.VoteShowWebSearch);

        bindingSet.Bind(TextureMoodboard).To(vm => vm.MoodboardTextureName);

        bindingSet.Bind(TextureRewardGreat).To(vm => vm.MainMenuRewardGreatTextureName);
        // The reward image and its placeholder read the same name through opposite converters. A
        // null name shows the placeholder and any other value shows the texture. The SetActive
        // call below runs before Apply, so the binding sets the first state.
        bindingSet.Bind(ImageHiddenMainMenuRewardGreatTexture.gameObject).For("active").To(vm => vm.MainMenuRewardGreatTextureName).WithConversion(Converters.IsNull);
        bindingSet.Bind(TextureRewardGreat.gameObject).For("active").To(vm => vm.MainMenuRewardGreatTextureName).WithConversion(Converters.NotNull);
        ImageHiddenMainMenuRewardGreatTexture.gameObject.SetActive(false);

        bindingSet.Bind(BtnGo).To(vm => vm.EnterContestCommand);
        bindingSet.Bind(BtnReEntry).To(vm => vm.EnterContestCommand);
        bindingSet.Bind(BtnVotingNow).To(vm => vm.BeginVoteCommand);

        // The key count is a plain text binding. BtnKey and BtnResetKey send their own commands.
        bindingSet.Bind(LabelKeyRemain).To(vm => vm.KeyRemain);
        bindingSet.Bind(BtnKey).To(vm => vm.BtnKeyCommand);
        bindingSet.Bind(BtnResetKey).To(vm => vm.ResetKeyCommand);

        // A null ResultCountStr hides both badges, on the main menu result button and on the
        // collect label. Any non-null string, even an empty one, shows them with that text.
        bindingSet.Bind(ImageResultCount.gameObject).For("active").To(vm => vm.ResultCountStr).WithConversion(Converters.NotNull);
        bindingSet.Bind(LabelResultCount).To(vm => vm.ResultCountStr);

        bindingSet.Bind(ImageCollect.gameObject).For("active").To(vm => vm.ResultCountStr).WithConversion(Converters.NotNull);;
        bindingSet.Bind(LabelCollect).To(vm => vm.ResultCountStr);

        // The can-enter badge follows the same rule: null hides it, and any other string shows it.
        bindingSet.Bind(ImageCanEnterCount.gameObject).For("active").To(vm => vm.CanEnterCountStr).WithConversion(Converters.NotNull);
        bindingSet.Bind(LabelCanEnterCount).To(vm => vm.CanEnterCountStr);

        // These colliders are switched off by VotingState when VoteIndex is 0. StateChanged
        // switches them back on when the Vote state is entered.
        bindingSet.Bind(this.BtnVote1).To(vm => vm.Vot1Command);
        bindingSet.Bind(this.BtnVote2).To(vm => vm.Vot2Command);
        bindingSet.Bind(this.BtnSkipVote).To(vm => vm.SkipVoteCommand);
        bindingSet.Bind(this.BtnSendEmail).To(vm => vm.SendEmailCommand);

        //Fashion Result
        bindingSet.Bind(BtnFashionSaveToDevice).To(vm => vm.SaveToCommand).CommandParameter(0);
        bindingSet.Bind(BtnFashionSaveToFacebook).To(vm => vm.SaveToCommand).CommandParameter(1);
        bindingSet.Bind(BtnFashionSaveToTwitter).To(vm => vm.SaveToCommand).CommandParameter(2);
        bindingSet.Bind(BtnFashionSaveToPinterest).To(vm => vm.SaveToCommand).CommandParameter(3);
        bindingSet.Bind(BtnFashionSaveToInstagram).To(vm => vm.SaveToCommand).CommandParameter(4);
        BtnFashionSaveToFacebook.gameObject.SetActive(false);
        BtnFashionSaveToTwitter.gameObject.SetActive(false);
        BtnFashionSaveToPinterest.gameObject.SetActive(false);
        BtnFashionSaveToInstagram.gameObject.SetActive(false);

        //Boutique Result
        bindingSet.Bind(BtnBoutiqueSaveToDevice).To(vm => vm.SaveToCommand).CommandParameter(0);
        bindingSet.Bind(BtnBoutiqueSaveToFacebook).To(vm => vm.SaveToCommand).CommandParameter(1);
        bindingSet.Bind(BtnBoutiqueSaveToTwitter).To(vm => vm.SaveToCommand).CommandParameter(2);
        bindingSet.Bind(BtnBoutiqueSaveToPinterest).To(vm => vm.SaveToCommand).CommandParameter(3);
        bindingSet.Bind(BtnBoutiqueSaveToInstagram).To(vm => vm.SaveToCommand).CommandParameter(4);
        BtnBoutiqueSaveToFacebook.gameObject.SetActive(false);
        BtnBoutiqueSaveToTwitter.gameObject.SetActive(false);
        BtnBoutiqueSaveToPinterest.gameObject.SetActive(false);
        BtnBoutiqueSaveToInstagram.gameObject.SetActive(false);

        //Top Ten Result
        bindingSet.Bind(BtnTopTenSaveToDevice).To(vm => vm.SaveToCommand).CommandParameter(0);
        bindingSet.Bind(BtnTopTenSaveToFacebook).To(vm => vm.SaveToCommand).CommandParameter(1);
        bindingSet.Bind(BtnTopTenSaveToTwitter).To(vm => vm.SaveToCommand).CommandParameter(2);
        bindingSet.Bind(BtnTopTenSaveToPinterest).To(vm => vm.SaveToCommand).CommandParameter(3);
        bindingSet.Bind(BtnTopTenSaveToInstagram).To(vm => vm.SaveToCommand).CommandParameter(4);
        BtnTopTenSaveToFacebook.gameObject.SetActive(false);
        BtnTopTenSaveToTwitter.gameObject.SetActive(false);
        BtnTopTenSaveToPinterest.gameObject.SetActive(false);
        BtnTopTenSaveToInstagram.gameObject.SetActive(false);

        // ResultSelectStateChanged shows or hides the top-ten arrows from ShowLeftBtn and
        // ShowRightBtn.
        bindingSet.Bind(BtnTopTenLeft).To(vm => vm.TopLeftCommand);
        bindingSet.Bind(BtnTopTenRight).To(vm => vm.TopRightCommand);

        // Fashion and boutique result views share one collect command and one winner command. Only
        // one of the two containers is visible at a time.
        bindingSet.Bind(BtnFashionCollect).To(vm => vm.CollectCommand);
        bindingSet.Bind(BtnBoutiqueCollect).To(vm => vm.CollectCommand);
        
        bindingSet.Bind(BtnFashionWinner).To(vm => vm.WinnerCommand);
        bindingSet.Bind(BtnBoutiqueWinner).To(vm => vm.WinnerCommand);

        bindingSet.Bind(BtnSnapshotBack).To(vm => vm.SnapshotBackCommand);
        bindingSet.Bind(BtnSnap).To(vm => vm.SnapCommand);
        bindingSet.Bind(BtnSubmit).To(vm => vm.SubmitCommand);
        bindingSet.Bind(BtnSnapshotCancel).To(vm => vm.SnapCancelCommand);

        // ResultTagChanged disables the collider of whichever tab is current, so tapping the
        // active tab does nothing.
        bindingSet.Bind(BtnAll).To(vm => vm.AllResultCommand);
        bindingSet.Bind(BtnJoined).To(vm => vm.JoinedResultCommand);
        bindingSet.Bind(BtnResultBack).To(vm => vm.BackFromResultCommand);

        bindingSet.Bind(TextureFashionRewardGreat).To(vm => vm.ResultFashionRewardGreatTextureName);
        bindingSet.Bind(TextureBoutiqueRewardGreat).To(vm => vm.ResultBoutiqueRewardGreatTextureName);
        // A result reward texture is visible only while its name is non-null. The placeholders
        // below follow separate view-model flags, not the inverse of that name.
        bindingSet.Bind(TextureFashionRewardGreat.gameObject).For("active").To(vm => vm.ResultFashionRewardGreatTextureName).WithConversion(Converters.NotNull);
        bindingSet.Bind(TextureBoutiqueRewardGreat.gameObject).For("active").To(vm => vm.ResultBoutiqueRewardGreatTextureName).WithConversion(Converters.NotNull);

        bindingSet.Bind(ImageHiddenFashionRewardGreatTexture.gameObject).For("active").To(vm => vm.ShowResultFashionRewardGreatTextureNamePlaceholder).WithConversion(Converters.BooleanToGameObjectActive);
        bindingSet.Bind(ImageHiddenBoutiqueRewardGreatTexture.gameObject).For("active").To(vm => vm.ShowResultBoutiqueRewardGreatTexturePlaceholder).WithConversion(Converters.BooleanToGameObjectActive);

        //Preview
        bindingSet.Bind(BtnBoutiquePreview).To(vm => vm.SwitchOnPreviewCommand);
        bindingSet.Bind(BtnFashionPreview).To(vm => vm.SwitchOnPreviewCommand);
        bindingSet.Bind(BtnTopTenPreview).To(vm => vm.SwitchOnPreviewCommand);
        bindingSet.Bind(BtnTopTenShowMeta).To(vm => vm.ShowMetaCommand);
        bindingSet.Bind(BtnSwitchOffPreview).To(vm => vm.SwitchOffPreviewCommand);

        bindingSet.Bind(BtnGoToDecorate).To(vm => vm.GoToDecorateCommand);
        bindingSet.Bind(this.BtnVoteRewardOk).To(vm => vm.VoteRewardOkCommand);
        bindingSet.Bind(BtnTopTenYourEntry).To(vm => vm.YourEntryCommand);
        bindingSet.Bind(BtnTopTenYourEntry.gameObject).For("active").To(vm => vm.IsJoinedContestInTopTen).WithConversion(Converters.BooleanToGameObjectActive);

        bindingSet.Bind(BtnBuyWinnerItems).To(vm => vm.ShowWinnerItemsPanelCommand);
        // This handler is also called once, by hand, at the end of ViewDidLoad, so the button
        // starts with the view-model's current value instead of waiting for a change.
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(
            () => ViewModel.IsShowBuyWinnerItemsButton,
            this.IsShowBuyWinnerItemsButtonChanged));
        {
            // Each cheat button sends CheatCommand with its own index from 0 to 6. StateChanged
            // controls their visibility.
            bindingSet.Bind(BtnCheatShowAllContestInMain).To(vm => vm.CheatCommand).CommandParameter(0);
            bindingSet.Bind(BtnCheatAllContestInResult).To(vm => vm.CheatCommand).CommandParameter(1);
            bindingSet.Bind(BtnCheatSnapshot).To(vm => vm.CheatCommand).CommandParameter(2);
            bindingSet.Bind(BtnCheatShowFashionContestInMain).To(vm => vm.CheatCommand).CommandParameter(3);
            bindingSet.Bind(BtnCheatShowBoutiqueContestInMain).To(vm => vm.CheatCommand).CommandParameter(4);
            bindingSet.Bind(BtnCheatShowFashionContestInResult).To(vm => vm.CheatCommand).CommandParameter(5);
            bindingSet.Bind(BtnCheatShowBoutiqueContestInResult).To(vm => vm.CheatCommand).CommandParameter(6);
        }

        // TriggerContentChanged and TriggerResultContentChanged act as signals. Only the change
        // notification matters, and each one resets its list's scroll position.
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(
            () => ViewModel.TriggerContentChanged,
            this._resetScroll));
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(
            () => ViewModel.TriggerResultContentChanged,
            this._resetScrollInResult));
        

        bindingSet.Bind(this.TextureVoteThemeMoodboard).To(vm => vm.MoodboardTextureName);
        // Activates every binding declared above and pushes the current view-model values. The
        // subscriptions registered after this point run only when their property next changes.
        bindingSet.Apply();

        //Apply combined
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(
            () => ViewModel.RewardBgTextureName,
            this.RewardBgTextureNameChanged));

        // StateChange is the master switch. The MainTag, ResultNowTag and ResultSelectState
        // handlers act only when State already matches their panel, so a tag change made before
        // the matching state change has no visible effect until that tag changes again.
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(() => ViewModel.MainTag, this.MainMenuTagChanged));
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(() => ViewModel.StateChange, this.StateChanged));
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(() => ViewModel.ContestSelected, this.ContestSelected));
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(() => ViewModel.SnapshotTex, this.TakenSnapshot));
        // VoteIndex drives one vote cycle: 0 waits, 1 reveals results and animates the bar, 2
        // moves straight on (see VotingState).
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(() => ViewModel.VoteIndex, this.VotingState));
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(() => ViewModel.Vot1RawData, this.Vot1RawDataChanged));
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(() => ViewModel.Vot2RawData, this.Vot2RawDataChanged));
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(() => ViewModel.ResultNowTag, this.ResultTagChanged));
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(() => ViewModel.ResultSelectState, this.ResultSelectStateChanged));
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(() => ViewModel.ShowSubmitConfirm, this.ShowSubmitConrfirmPanel));
        // A change of ViewEntryContestTitle also refreshes the contest-type icons through
        // UpdateContestImageType.
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(() => ViewModel.ViewEntryContestTitle, this.UpdateContestImageType));
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(() => ViewModel.PreviewInResult, this.PreviewInResult));
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(() => ViewModel.ShowMetaInResult, this.ShowMetaInResult));
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(() => ViewModel.MetaStr, this.ChangeMeta));
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(() => ViewModel.ShowVoteReward, this.ShowVoteReward));

        // UpdateEnterButtonTimerText is a signal property. Each notification rewrites the
        // countdown text from GetCurrentContestRemainingTime.
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(
            () => ViewModel.UpdateEnterButtonTimerText,
            this.UpdateEnterButtonTimerText));

        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(
            () => ViewModel.TriggerResultContentScrollToIndex,
            this.ResultContentScrollTo));

        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(
            () => ViewModel.GotoIndex,
            (s, e) => this.GotoIndexChanged()));
        // The requirement grid is repositioned only when the panel opens. Closing it does nothing
        // here.
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(
            () => ViewModel.showRequirementPreviewPan,
            (s, e) => this.UpdateGridPosition()));

        // All top-level panels start hidden, and the first StateChange notification decides which
        // one appears.
        this.MainMenuPanel.gameObject.SetActive(false);
        this.VotingPanel.gameObject.SetActive(false);
        this.ResultPanel.gameObject.SetActive(false);
        this.PreviewPanel.gameObject.SetActive(false);
        this.ImageResultCover.gameObject.SetActive(false);
        this.VoteRewardContainer.gameObject.SetActive(false);
        this.RequirementPreviewPanel.gameObject.SetActive(false);

        // The progress bar starts at full width. UpdateVotingBar sets the real width when the Vote
        // state is entered.
        this.ImageVoteProcessBar.width = ImageVoteProcessBarBg.width;

        BtnTopTenYourEntry.gameObject.SetActive(false);

        ShareBouttiqueBtn.gameObject.SetActive(ViewModel.VersionController.ShareBoutiqueEnabled);

        // ContentLength changes re-sort the wrap grid and set its maxIndex (see
        // SetContentListLength).
        AddDisposable(((INotifyPropertyChanged)(ViewModel)).WeakSubscribe(
            () => ViewModel.ContentLength,
            (s, e) => this.SetContentListLength()));
        WrapContent.onInitializeItem = onInitializeItem;
        // The info grid spacing depends on the screen ratio. For example, 16:9 (about 1.78) gives
        // -240 and 4:3 (about 1.33) gives -350. Exactly 1.5 or anything up to 1.7 keeps the
        // inspector value.
        var ratio = GameController.Instance.getScreenRatio();
        if (ratio >= 1.7f)
        {
            infoGrid.cellWidth = -240;
        }
        else if (ratio >= 1.5f)
        {
            //Temp for iPad
        }
        else
        {
            infoGrid.cellWidth = -350;
        }
        // Both vote spinners start hidden. They are shown only from the raw-data change handlers.
        this.Vot1Loading.SetActive(false);
        this.Vot2Loading.SetActive(false);

        //set default to show isShowBuyWinnerItemsButton
        IsShowBuyWinnerItemsButtonChanged(null, null);
    }

    /// <summary>
    /// Shows or hides the buy-winner-items button. It then asks the table to lay out again on its
    /// next update, so the other entries close the gap or make room.
    /// </summary>
    private void IsShowBuyWinnerItemsButtonChanged(object sender, PropertyChangedEventArgs e)
    {
        BtnBuyWinnerItems.gameObject.SetActive(ViewModel.IsShowBuyWinnerItemsButton);
        BtnBuyWinnerItemGrid.repositionNow = true;
    }

    /// <summary>
    /// Loads the reward background by name from Resources. A null or empty name leaves the previous
    /// texture in place. A name that Resources cannot find assigns null, so the widget shows
    /// nothing.
    /// </summary>
    private void RewardBgTextureNameChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (!string.IsNullOrEmpty(this.ViewModel.RewardBgTextureName))
        {
            this.TextureRewardItemBg.mainTexture = Resources.Load<Texture2D>(this.ViewModel.RewardBgTextureName);
        }
    }

    /// <summary>
    /// The wrap grid calls this when it recycles a cell. wrapIndex is the cell slot and realIndex
    /// the data position, and both are passed to the view-model's OnInitItem. Callbacks are ignored
    /// while no view-model is attached.
    /// </summary>
    private void onInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (ViewModel != null)
        {
            ViewModel.OnInitItem(wrapIndex, realIndex);
        }
    }

    /// <summary>
    /// Re-sorts the recycled cells by the current scroll position before raising maxIndex, so the
    /// visible cells are remapped against the new content length.
    /// </summary>
    private void SetContentListLength()
    {
        WrapContent.SortBasedOnScrollMovement();
        WrapContent.maxIndex = ViewModel.ContentLength;
    }

    /// <summary>
    /// Repositions the requirement grid only while the panel is open. Its cells come from the bound
    /// collection, so a fresh layout is needed each time it opens.
    /// </summary>
    private void UpdateGridPosition()
    {
        if (ViewModel.showRequirementPreviewPan)
        {
            PreviewPanelGrid.Reposition();
        }
    }

    /// <summary>
    /// Springs the left scroll view to row GotoIndex. For example, with cellHeight 100 and
    /// GotoIndex 3, the target y is 300 - 25 - 50 = 225. Index 0 drops the extra 50 and gives -25,
    /// so the first row is not pulled past the top.
    /// </summary>
    private void GotoIndexChanged()
    {
        var offset = 50;
        if (ViewModel.GotoIndex == 0)
        {
            offset = 0;
        }
        // The x and z of the current position are kept, so only the vertical position moves. The
        // spring strength is 3.
        SpringPanel.Begin(this.ScrollView.gameObject, new Vector3(ScrollView.transform.localPosition.x, LeftPanelGrid.cellHeight  * ViewModel.GotoIndex - 25 - offset, ScrollView.transform.localPosition.z), 3f);
    }

    /// <summary>
    /// Converts the snapshot rect into UI-root units and flips it to a bottom-up y. For example,
    /// with activeHeight 640 and Screen.height 1280 the scale is 0.5. A rect at (100, 200) sized
    /// 400x600 then becomes width 200, height 300, x 50 and y = 1280 - 100 - 300 = 880, and the
    /// local y is 1280 - 300 - 880 = 100.
    /// </summary>
    public override void ViewDidAppear(bool animated)
    {
        Rect snapshotRect = ViewModel.BoutiqueSnapshotRect;

        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);

        float scale = (float)root.activeHeight / (float)Screen.height;
        float width = snapshotRect.width;
        float height = snapshotRect.height;
        width *= scale;
        height *= scale;

        float x = snapshotRect.xMin * scale;
        float y = Screen.height - snapshotRect.yMin * scale - height;

        // SetRect uses the scaled size and position. The localPosition assignment after it then
        // sets x to 0 and y to Screen.height - height - y.
        SnapshotArea.SetRect(x, y, width, height);
        SnapshotArea.transform.localPosition = new Vector3(0, Screen.height - height - y);

        base.ViewDidAppear(animated);
    }

    /// <summary>
    /// Swaps the voting background for the reward popup. Only while the popup is shown does it fill
    /// the coin and key amounts and show the key label when ShowVoteKeyReward is set.
    /// </summary>
    public void ShowVoteReward(object sender, PropertyChangedEventArgs e)
    {
        this.VoteRewardContainer.gameObject.SetActive(ViewModel.ShowVoteReward);
        this.ImageVotingBg.gameObject.SetActive(!ViewModel.ShowVoteReward);
        if (ViewModel.ShowVoteReward)
        {
            // The popup shows FinalVotingRewardCoin, while the main menu's voting reward label
            // shows VoteRewardCoins (see ContestSelected).
            this.LabelVoteRewardCoin.text = ViewModel.FinalVotingRewardCoin.ToString();
            this.LabelVoteRewardKey.text = ViewModel.VoteRewardKey.ToString();
            this.LabelVoteRewardKey.gameObject.SetActive(ViewModel.ShowVoteKeyReward);
        }
    }

    /// <summary>
    /// Shows the full-screen preview of the current result. The texture is shared by reference with
    /// the source widget and is not copied. It is then sized to the contest's snapshot aspect ratio
    /// within the preview background.
    /// </summary>
    public void PreviewInResult(object sender, PropertyChangedEventArgs e)
    {
        PreviewPanel.gameObject.SetActive(ViewModel.PreviewInResult);
        if (ViewModel.PreviewInResult)
        {
            // The top-ten view takes precedence whatever the contest type. Otherwise fashion,
            // makeup and daily contests use the fashion texture and boutique contests use the
            // boutique texture.
            if (ViewModel.ResultNowTag == ContestViewModel.ResultTag.TopTen)
            {
                this.TextureResultPreview.mainTexture = TextureTopTen.mainTexture;
            }
            else if (ViewModel.IsFashionContest || ViewModel.IsMakeupContest || ViewModel.IsDailyContest)
            {
                this.TextureResultPreview.mainTexture = TextureFashion.mainTexture;
            }
            else if (ViewModel.IsBoutiqueContest)
            {
                this.TextureResultPreview.mainTexture = TextureBoutique.mainTexture;
            }

            // Fashion-like snapshots are fitted by height. For example, with a 600x800 snapshot
            // and a 700-high background, height is capped to 700 and width becomes 700 * 600 / 800
            // = 525.
            if (ViewModel.IsFashionContest || ViewModel.IsMakeupContest || ViewModel.IsDailyContest)
            {
                var height = ContestService.FashionSnapshotSize.y;
                if (height > ImagePreviewBg.height)
                {
                    height = ImagePreviewBg.height;
                }
                var width = height * ContestService.FashionSnapshotSize.x / ContestService.FashionSnapshotSize.y;
                TextureResultPreview.height = (int)height;
                TextureResultPreview.width = (int)width;
            }
            else if (ViewModel.IsBoutiqueContest)
            {
                // Boutique snapshots are fitted by width, capped at 90% of the background. For
                // example, with a 1000x600 snapshot and an 800-wide background, width is 720 and
                // height is 720 * 600 / 1000 = 432.
                var width = ContestService.BoutiqueSnapshotSize.x;
                if (width > ImagePreviewBg.width * 0.9f) width = ImagePreviewBg.width * 0.9f;
                var height = width * ContestService.BoutiqueSnapshotSize.y / ContestService.BoutiqueSnapshotSize.x;
                TextureResultPreview.height = (int)height;
                TextureResultPreview.width = (int)width;
            }
        }
        else
        {
            // Only the reference is cleared here. The texture still belongs to the result widget
            // it was copied from, and RemoveTexture destroys it from there.
            this.TextureResultPreview.mainTexture = null;
        }
    }

    /// <summary>
    /// Sets the entry viewer's category icon on both viewers from the contest type. If no type flag
    /// is set, both sprites keep their previous names.
    /// </summary>
    public void UpdateContestImageType(object sender, PropertyChangedEventArgs e)
    {
        if (ViewModel.IsFashionContest)
        {
            LandScapeImageContestType.spriteName = "category_dresses";
            PortraitImageContestType.spriteName = "category_dresses";
        }
        else if (ViewModel.IsBoutiqueContest)
        {
            LandScapeImageContestType.spriteName = "icon_boutique_contest";
            PortraitImageContestType.spriteName = "icon_boutique_contest";

        }
        else if (ViewModel.IsMakeupContest)
        {
            LandScapeImageContestType.spriteName = "icon_makeup_contest";
            PortraitImageContestType.spriteName = "icon_makeup_contest";

        }
        else if (ViewModel.IsDailyContest)
        {
            LandScapeImageContestType.spriteName = "show";
            PortraitImageContestType.spriteName = "show";
        }
    }

    /// <summary>
    /// Shows the meta label with the current MetaStr, or hides it. While hidden the text is not
    /// refreshed; ChangeMeta skips it and the next show copies the latest value.
    /// </summary>
    public void ShowMetaInResult(object sender, PropertyChangedEventArgs e)
    {
        if (ViewModel.ShowMetaInResult)
        {
            this.LabelMeta.text = ViewModel.MetaStr;
            this.LabelMeta.gameObject.SetActive(true);
        }
        else
        {
            this.LabelMeta.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Keeps the visible meta text in step with MetaStr. When the label is hidden, the update waits
    /// for ShowMetaInResult.
    /// </summary>
    public void ChangeMeta(object sender, PropertyChangedEventArgs e)
    {
        if (ViewModel.ShowMetaInResult)
        {
            this.LabelMeta.text = ViewModel.MetaStr;
        }
    }

    /// <summary>
    /// Shows or hides the submit confirmation. The message text is set each time it opens.
    /// </summary>
    public void ShowSubmitConrfirmPanel(object sender, PropertyChangedEventArgs e)
    {
        SubmitYesNoPanel.gameObject.SetActive(ViewModel.ShowSubmitConfirm);
        if (ViewModel.ShowSubmitConfirm)
        {
            LabelSubmitMessage.text = "Ready to submit your final entry";
        }
    }

    /// <summary>
    /// Shows the spinner for side 1 while its bytes are null and hides it once they arrive, then
    /// decodes the bytes into the texture for the contest type. Null bytes still go through
    /// LoadTexture and end up as the placeholder image.
    /// </summary>
    public void Vot1RawDataChanged(object sender, PropertyChangedEventArgs e)
    {
        try
        {
            if (ViewModel.Vot1RawData != null)
            {
                this.Vot1Loading.SetActive(false);
            }
            else
            {
                this.Vot1Loading.SetActive(true);
            }
        }
        catch (Exception)
        {
        }
        if (ViewModel.IsFashionContest || ViewModel.IsMakeupContest || ViewModel.IsDailyContest)
        {
            LoadTexture(this.TextureVot1, ViewModel.Vot1RawData);
        }
        else if (ViewModel.IsBoutiqueContest)
        {
            LoadTexture(TextureBoutiqueVot1, ViewModel.Vot1RawData);
        }
    }

    /// <summary>
    /// Does the same as Vot1RawDataChanged for the second entry: spinner while the bytes are null,
    /// then decode into the fashion or boutique texture for side 2.
    /// </summary>
    public void Vot2RawDataChanged(object sender, PropertyChangedEventArgs e)
    {
        try
        {
            if (ViewModel.Vot2RawData != null)
            {
                this.Vot2Loading.SetActive(false);
            }
            else
            {
                this.Vot2Loading.SetActive(true);
            }
        }
        catch (Exception)
        {
        }
        if (ViewModel.IsFashionContest || ViewModel.IsMakeupContest || ViewModel.IsDailyContest)
        {
            LoadTexture(this.TextureVot2, ViewModel.Vot2RawData);
        }
        else if (ViewModel.IsBoutiqueContest)
        {
            LoadTexture(TextureBoutiqueVot2, ViewModel.Vot2RawData);
        }
    }

    /// <summary>
    /// Runs on every StateChange. It shows exactly one of the main menu, voting, result and
    /// snapshot panels to match State, sets up or tears down the voting textures, and re-applies
    /// the title-bar styling and anchors each time.
    /// </summary>
    public void StateChanged(object sender, PropertyChangedEventArgs e)
    {
        var stopWatch = new System.Diagnostics.Stopwatch();
        stopWatch.Start();    

        //Cheats
        BtnCheatShowAllContestInMain.gameObject.SetActive(ViewModel.UserDataService.UserData.IsCheating);
        BtnCheatAllContestInResult.gameObject.SetActive(ViewModel.UserDataService.UserData.IsCheating);
        BtnCheatSnapshot.gameObject.SetActive(ViewModel.UserDataService.UserData.IsCheating);
        BtnCheatShowFashionContestInMain.gameObject.SetActive(ViewModel.UserDataService.UserData.IsCheating);
        BtnCheatShowBoutiqueContestInResult.gameObject.SetActive(ViewModel.UserDataService.UserData.IsCheating);
        BtnCheatShowFashionContestInResult.gameObject.SetActive(ViewModel.UserDataService.UserData.IsCheating);
        BtnCheatShowBoutiqueContestInMain.gameObject.SetActive(ViewModel.UserDataService.UserData.IsCheating);
        BtnSendEmail.gameObject.SetActive(ViewModel.UserDataService.UserData.IsCheating);

        MainMenuPanel.gameObject.SetActive(ViewModel.State == ContestViewModel.ContestViewState.MainMenu);
        VotingPanel.gameObject.SetActive(ViewModel.State == ContestViewModel.ContestViewState.Vote);
        ResultPanel.gameObject.SetActive(ViewModel.State == ContestViewModel.ContestViewState.Result);

        if (ViewModel.State == ContestViewModel.ContestViewState.MainMenu)
        {
            // repositionNow makes the left grid lay out again on its next update, after its panel
            // has been re-activated.
            this.LeftPanelGrid.repositionNow = true;
        }

        
        SnapshotBoutiquePanel.gameObject.SetActive(ViewModel.State == ContestViewModel.ContestViewState.SnapshotBoutique);
        if (ViewModel.State == ContestViewModel.ContestViewState.SnapshotBoutique)
        {
            // The global status bar is hidden only in the SnapshotBoutique state, so it does not
            // cover the snapshot area.
            GameController.Instance.StatusBarViewModel.SwitchStatusBar(false);
        }
        else
        {
            GameController.Instance.StatusBarViewModel.SwitchStatusBar(true);
        }

        // The snapshot-taking panel is shown together with the snapshot state. Its result panel
        // stays hidden until TakenSnapshot receives a texture.
        SnapshotPanel.gameObject.SetActive(ViewModel.State == ContestViewModel.ContestViewState.SnapshotBoutique);
        SnapshotResultPanel.gameObject.SetActive(false);


        SubmitYesNoPanel.gameObject.SetActive(false);
        // The shared background is hidden in the snapshot, loading and vote states and shown in
        // all the others.
        ImageBg.gameObject.SetActive(ViewModel.State != ContestViewModel.ContestViewState.SnapshotBoutique && ViewModel.State != ContestViewModel.ContestViewState.Loading &&
            ViewModel.State != ContestViewModel.ContestViewState.Vote);

        // In the Result state the spinner is left alone, because ResultSelectStateChanged drives
        // it there. Every other state shows it only for Loading.
        if (ViewModel.State != ContestViewModel.ContestViewState.Result) ShowLoading(ViewModel.State == ContestViewModel.ContestViewState.Loading);
        if (ViewModel.State == ContestViewModel.ContestViewState.Vote)
        {
            // Re-enables the vote buttons, which VotingState disables while a vote is pending
            // (VoteIndex 0).
            BtnVote1.GetComponent<Collider>().enabled = true;
            BtnVote2.GetComponent<Collider>().enabled = true;
            BtnSkipVote.GetComponent<Collider>().enabled = true;

            // A null or empty description becomes an empty string before it is bolded in white for
            // the title.
            string strVote = !string.IsNullOrEmpty(ViewModel.ContestVoteDescription) ? ViewModel.ContestVoteDescription : string.Empty;
            strVote = UserDataService.ConvertToBoldText(strVote, "FFFFFF");
            LabelVotingTitle.text = strVote;
            LabelEarlyVoting.gameObject.SetActive(ViewModel.ShowEarlyVotingLabel);

            if (ViewModel.IsFashionContest || ViewModel.IsMakeupContest || ViewModel.IsDailyContest)
            {
                // Both entries are decoded from the bytes already on the view-model. LoadTexture
                // destroys any previous texture in that widget first.
                LoadTexture(TextureVot1, ViewModel.Vot1RawData);
                LoadTexture(TextureVot2, ViewModel.Vot2RawData);
            }
            else if (ViewModel.IsBoutiqueContest)
            {
                LoadTexture(TextureBoutiqueVot1, ViewModel.Vot1RawData);
                LoadTexture(TextureBoutiqueVot2, ViewModel.Vot2RawData);
            }

            // Without animation the bar jumps straight to the current vote fraction.
            UpdateVotingBar();

            // The theme reminder is shown once per view-model. The flag is set before the tip
            // command runs, so a state change caused by that command cannot show it again.
            if (!ViewModel.HasSeenThemeReminder)
            {
                ViewModel.HasSeenThemeReminder = true;

                LabelVoteReminderTitle.text = ViewModel.ContestTitle.ToUpper();
                LabelVoteTheme.text = ViewModel.ContestDetail;
                ViewModel.ShowContestTipCommand.Execute(null);
            }

            // The final-round badge and its reminder copy follow the same flag.
            ImageFinalRound.gameObject.SetActive(ViewModel.ShowFinalRoundLabel);
            ImageFinalRoundReminder.gameObject.SetActive(ViewModel.ShowFinalRoundLabel);
        }
        else
        {
            // Leaving the Vote state hides the score overlays and destroys all four entry
            // textures, so decoded images do not stay in memory while another panel is shown.
            LabelVote1Result.gameObject.SetActive(false);
            LabelVote2Result.gameObject.SetActive(false);
            ImageVote1ScoreBg.gameObject.SetActive(false);
            ImageVote2ScoreBg.gameObject.SetActive(false);
            RemoveTexture(TextureVot1);
            RemoveTexture(TextureVot2);

            RemoveTexture(TextureBoutiqueVot1);
            RemoveTexture(TextureBoutiqueVot2);
        }

        // Every container in UIContainers gets a top anchor offset of -50, on every state change.
        foreach (var widget in UIContainers)
        {
            widget.topAnchor.absolute = -50;
        }

        //Move close button on Keys and Titlebar
        BtnResultBack.defaultColor = BtnResultBack.pressed = BtnResultBack.hover =
            LabelKeyRemain.color = BtnBack.defaultColor = BtnBack.pressed = BtnBack.hover = Color.black;

        {
            // Both back buttons and the key container are anchored to InnerView with fixed
            // offsets. UpdateAnchors applies the new offsets right away.
            var sprite = BtnBack.gameObject.GetComponent<UISprite>();
            sprite.SetAnchor(InnerView.transform);
            sprite.bottomAnchor.absolute = -39;
            sprite.topAnchor.absolute = -10;
            sprite.UpdateAnchors();

            sprite = BtnResultBack.gameObject.GetComponent<UISprite>();
            sprite.SetAnchor(InnerView.transform);
            sprite.bottomAnchor.absolute = -39;
            sprite.topAnchor.absolute = -10;
            sprite.UpdateAnchors();

            var container = KeyContainer.gameObject.GetComponent<UIWidget>();
            // Depth 25 sets the key container's draw order among widgets in the same panel.
            container.depth = 25;
            container.SetAnchor(InnerView.transform);
            container.leftAnchor.absolute = -155;
            container.rightAnchor.absolute = -35;
            container.bottomAnchor.absolute = -44;
            container.topAnchor.absolute = -9;
            container.UpdateAnchors();
        }

        stopWatch.Stop();
    }

    /// <summary>
    /// Waits 3.6 seconds, then hides the vote theme reminder container.
    /// </summary>
    IEnumerator AutoCloseVoteReminder()
    {
        yield return new WaitForSeconds(3.6f);

        VoteThemeReminderContainer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the bar to the fraction VotedCount / MaxVotedCount of the background width, and hides
    /// it while nothing has been voted. For example, a 400-wide background with 3 of 10 votes gives
    /// 400 * 3 / 10 = 120.
    /// </summary>
    private void UpdateVotingBar(bool anim = false, Action animFinishCallback = null)
    {
        ImageVoteProcessBar.gameObject.SetActive(ViewModel.VotedCount > 0);
        if (anim)
        {
            // The animated path tweens from the current width to the new one over 0.5 s with an
            // InCirc ease.
            var width = ImageVoteProcessBarBg.width * ViewModel.VotedCount / ViewModel.MaxVotedCount;
            var easeType = new TweenParams();
            easeType.SetEase(Ease.InCirc);
            Sequence sequence = DOTween.Sequence();
            {
                sequence.Append(DOTween.To(() =>
                {
                    return ImageVoteProcessBar.width;
                }, x => ImageVoteProcessBar.width = x, width, 0.5f).SetAs(easeType));
                // The 1.5 s pause keeps the revealed scores on screen before the callback moves to
                // the next pair, about 2 s after the tween starts.
                sequence.AppendInterval(1.5f);
                if (animFinishCallback != null)
                {
                    sequence.AppendCallback(() =>
                    {
                        animFinishCallback();
                    });
                }
                sequence.Play();
            }
        }
        else if (ViewModel.MaxVotedCount == 0)
        {
            // With MaxVotedCount 0 the bar is set to width 0 instead of being divided.
            ImageVoteProcessBar.width = 0;
        }
        else
        {
            ImageVoteProcessBar.width = ImageVoteProcessBarBg.width * ViewModel.VotedCount / ViewModel.MaxVotedCount;
        }
    }

    /// <summary>
    /// Destroys the widget's previous texture, then decodes the bytes into a new Texture2D that the
    /// widget now holds. Any failure, including null bytes (MemoryStream throws on a null array),
    /// shows MissingImagePlaceHolder instead.
    /// </summary>
    private void LoadTexture(UITexture uiTexture, byte[] rawData)
    {
        RemoveTexture(uiTexture);
        try
        {
            using (MemoryStream memoryStream = new MemoryStream(rawData))
            {
                // The decoder reads the same stream for creation and for decoding.
                TextureDecoder textureDecoder = TextureDecoder.Create(memoryStream);
                textureDecoder.Decode(memoryStream, null);
                Texture2D texture2D = textureDecoder.CreateTexture(false, true, 0, 0u, 0);

                // The new texture belongs to this widget. The next LoadTexture or RemoveTexture on
                // the same widget destroys it.
                uiTexture.mainTexture = texture2D;
            }
        }
        catch
        {
            uiTexture.mainTexture = MissingImagePlaceHolder;
        }
    }

    /// <summary>
    /// Destroys the widget's current texture unless it is the missing-image placeholder or a
    /// texture named "whiteSquare", which are kept because they are reused. When nothing is
    /// destroyed, the reference is left in place.
    /// </summary>
    private void RemoveTexture(UITexture uiTexture)
    {
        Texture oldTexture = uiTexture.mainTexture;
        if (oldTexture && oldTexture != MissingImagePlaceHolder && oldTexture.name != "whiteSquare")
        {
            // DestroyImmediate frees the texture at once instead of at the end of the frame, so
            // the memory is released before the next image is decoded.
            UnityEngine.Object.DestroyImmediate(oldTexture);
            uiTexture.mainTexture = null;
        }
    }

    /// <summary>
    /// Swaps the reward containers and tab covers between the Enter and Vote tabs. It does nothing
    /// outside the main menu, and the Enter and Vote tag values are the only ones handled.
    /// </summary>
    public void MainMenuTagChanged(object sender, PropertyChangedEventArgs e)
    {
        if (ViewModel.State == ContestViewModel.ContestViewState.MainMenu)
        {
            if (this.ViewModel.MainTag == ContestViewModel.MainMenuTag.Enter)
            {
                EnterRewardContainer.gameObject.SetActive(true);
                VotingRewardContainer.gameObject.SetActive(false);
                ImageEnterCover.gameObject.SetActive(true);
                ImageVoteCover.gameObject.SetActive(false);
            }
            else if (this.ViewModel.MainTag == ContestViewModel.MainMenuTag.Vote)
            {
                EnterRewardContainer.gameObject.SetActive(false);
                VotingRewardContainer.gameObject.SetActive(true);
                ImageEnterCover.gameObject.SetActive(false);
                ImageVoteCover.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Marks the current results tab by showing its cover and disabling its collider, and
    /// re-enables the other tab. It has effect only in the Result state.
    /// </summary>
    public void ResultTagChanged(object sender, PropertyChangedEventArgs e)
    {
        if (ViewModel.State == ContestViewModel.ContestViewState.Result)
        {
            if (this.ViewModel.ResultNowTag == ContestViewModel.ResultTag.TopTen)
            {
                BtnAll.GetComponent<UnityEngine.Collider>().enabled = false;
                ImageAllCover.gameObject.SetActive(true);
                BtnJoined.GetComponent<UnityEngine.Collider>().enabled = true;
                ImageJoinedCover.gameObject.SetActive(false);
            }
            else if (this.ViewModel.ResultNowTag == ContestViewModel.ResultTag.Joined)
            {
                BtnAll.GetComponent<UnityEngine.Collider>().enabled = true;
                ImageAllCover.gameObject.SetActive(false);
                BtnJoined.GetComponent<UnityEngine.Collider>().enabled = false;
                ImageJoinedCover.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Boutique entries ("sn_boutique") go to the landscape viewer and every other type to the
    /// portrait viewer. The texture is assigned by reference.
    /// </summary>
    public void OnViewEntryTextureChanged(object sender, PropertyChangedEventArgs e)
    {
        if (ViewModel.getSelectedContest().ContestType == "sn_boutique")
        {
            LandScapeEntryViewTexture.mainTexture = ViewModel.ViewEntryTexture;
        }
        else
        {
            PortraitEntryViewTexture.mainTexture = ViewModel.ViewEntryTexture;
        }
    }

    /// <summary>
    /// Fills the main menu with the selected contest's details, rewards and button states. It acts
    /// only in the MainMenu state, so a selection made in another state leaves these labels stale
    /// until the next selection.
    /// </summary>
    public void ContestSelected(object sender, PropertyChangedEventArgs e)
    {
        if (ViewModel.State == ContestViewModel.ContestViewState.MainMenu)
        {
            voteDescriptionLabel.text = UserDataService.ConvertToBoldText(ViewModel.ContestVoteDescription, "FFFFFF");
            LabelDetail.text = ViewModel.ContestDetail;
            LabelVotingContestDetail.text = ViewModel.ContestDetail;
            // The header reads "Special Voting Rewards" when a key reward is offered and "Voting
            // Rewards" otherwise. The key amount label below follows the same flag.
            if (ViewModel.ShowVoteKeyReward)
            {
                this.LabelContestRewardHeader.text = "Special Voting Rewards";
            }
            else
            {
                LabelContestRewardHeader.text = "Voting Rewards";
            }

            // Each reward icon becomes a coin or gem sprite, or is hidden for any other type (see
            // ChangeCurrentSprite).
            ChangeCurrentSprite(ImageRewardEntryCurrent, ViewModel.RewardParticipantType);
            ChangeCurrentSprite(ImageRewardGoodCurrent, ViewModel.RewardGoodType);

            this.LabelRewardEntry.text = ViewModel.RewardParticipantValue.ToString();
            this.LabelRewardGood.text = ViewModel.RewardGoodValue.ToString();

            this.LabelVotingEntryReward.text = ViewModel.VoteRewardCoins.ToString();
            this.LabelKeyReward.text = ViewModel.VoteRewardKey.ToString();

            this.LabelKeyReward.gameObject.SetActive(ViewModel.ShowVoteKeyReward);

            // Daily contests use their own award logo and a purple item-name color. All others use
            // the standard logo and yellow (1, 1, 0).
            if (ViewModel.IsDailyContest)
            {
                SpriteAwardIcon.spriteName = "award_daily_logo";
            }
            else
            {
                SpriteAwardIcon.spriteName = "award_logo";
            }

            LabelRewardItemName.text = ViewModel.RewardItemName;
            if (ViewModel.IsDailyContest)
            {
                LabelRewardItemName.color = new Color(86f / 255f, 72f / 255f, 157f / 255f );
            }
            else
            {
                LabelRewardItemName.color = new Color(255f / 255f, 255f / 255f, 0f / 255f);
            }

            // Percentages are shown as given with a "%" suffix. No rounding is done here.
            LabelScoreEntry.text = string.Format("{0}%", ViewModel.ParticipantPercentage);
            LabelScoreGood.text = string.Format("{0}%", ViewModel.GoodPercentage);
            LabelScoreGreat.text = string.Format("{0}%", ViewModel.GreatPercentage);

            this.LabelTopLow.text = ViewModel.TopLow.ToString();
            this.LabelTopMid.text = ViewModel.TopMid.ToString();
            this.LabelTopHigh.text = ViewModel.TopHigh.ToString();
            this.LabelTopLowGems.text = ViewModel.TopLowGems.ToString();
            this.LabelTopMidGems.text = ViewModel.TopMidGems.ToString();
            this.LabelTopHighGems.text = ViewModel.TopHighGems.ToString();

            // The same key requirement appears on the snapshot, enter and re-enter labels.
            this.LabelReqKey.text = ViewModel.ReqKey.ToString();
            this.LabelSnapshotTitle.text = ViewModel.ContestTitle;
            this.LabelEnterContestKeyReq.text = ViewModel.ReqKey.ToString();
            this.LabelReEnterContestKeyReq.text = ViewModel.ReqKey.ToString();

            // On the Enter tab the contest state picks the controls: BtnGo for a first entry, the
            // level lock for Locked, the after-submit buttons for AlreadySubmit, and the status
            // label for CommingSoon or Finished.
            if (this.ViewModel.MainTag == ContestViewModel.MainMenuTag.Enter)
            {
                this.BtnGo.gameObject.SetActive(ViewModel.ContestState == ContestViewModel.ContestStateIndex.CanFirstTimeEnter);
                this.ImageLevelLock.gameObject.SetActive(ViewModel.ContestState == ContestViewModel.ContestStateIndex.Locked);
                if (ViewModel.ContestState == ContestViewModel.ContestStateIndex.Locked)
                {
                    this.LabelUnlockLevel.text = string.Format("Lv {0} required to enter", ViewModel.SelectedContestUnlockLevel);
                }
                this.ButtonsAfterSubmittedContainer.SetActive(ViewModel.ContestState == ContestViewModel.ContestStateIndex.AlreadySubmit);
                this.LabelViewResultLater.gameObject.SetActive(ViewModel.ContestState == ContestViewModel.ContestStateIndex.CommingSoon || ViewModel.ContestState == ContestViewModel.ContestStateIndex.Finished);
                if (ViewModel.ContestState == ContestViewModel.ContestStateIndex.CommingSoon)
                {
                    LabelViewResultLater.text = "Coming Soon";
                }
                else if (ViewModel.ContestState == ContestViewModel.ContestStateIndex.Finished)
                {
                    LabelViewResultLater.text = "View Result Later";
                }
            }
            else if (this.ViewModel.MainTag == ContestViewModel.MainMenuTag.Vote)
            {
                // On the Vote tab the vote button and reward header appear only when voting is
                // possible.
                this.BtnVotingNow.gameObject.SetActive(ViewModel.CanVote);
                this.RewardHeader.SetActive(ViewModel.CanVote);
                this.RewardBg.SetActive(ViewModel.CanVote);
            }

            // The cancel-loading button is shown whenever voting is not possible, on either tab.
            this.BtnCancelLoading.gameObject.SetActive(ViewModel.CanVote == false);

            var requirementSize = ViewModel.ContestPreviewRequirement;

            // The window grows 106 per requirement row, and its y rises by 53, half of that, so it
            // grows evenly around its starting point. For example, 3 rows give height 318 and y 43
            // + 159 = 202.
            var imageWindowYPosition = 43f;
            this.PreviewRequirementImageWindow.transform.localPosition = new Vector3(this.PreviewRequirementImageWindow.transform.localPosition.x, imageWindowYPosition + previewRequirement.ChildList.Count * 53);
            this.PreviewRequirementImageWindow.height = previewRequirement.ChildList.Count * 106;
            this.PreviewPanelGrid.Reposition();
        }
    }


    /// <summary>
    /// Overwrites the status label with the entry countdown. This replaces any "Coming Soon" or
    /// "View Result Later" text, and the label's visibility does not change.
    /// </summary>
    public void UpdateEnterButtonTimerText(object sender, PropertyChangedEventArgs e)
    {
        this.LabelViewResultLater.text = string.Format ("Entered. Voting starts in {0}.", ViewModel.GetCurrentContestRemainingTime());
    }

    /// <summary>
    /// Moves and sizes the top-ten texture to the fashion or boutique area, then anchors it there
    /// with zero offsets on all sides so it keeps tracking that area. With no type flag set it only
    /// zeroes the offsets.
    /// </summary>
    public void ResizeContestTopTen()
    {
        if (ViewModel.IsFashionContest || ViewModel.IsMakeupContest || ViewModel.IsDailyContest)
        {
            TextureTopTen.transform.position = TopTenFashionTextureArea.transform.position;
            TextureTopTen.height = TopTenFashionTextureArea.height;
            TextureTopTen.width = TopTenFashionTextureArea.width;
            TextureTopTen.SetAnchor(TopTenFashionTextureArea.transform);
        }
        else if (ViewModel.IsBoutiqueContest)
        {
            TextureTopTen.transform.position = TopTenBoutiqueTextureArea.transform.position;
            TextureTopTen.height = TopTenBoutiqueTextureArea.height;
            TextureTopTen.width = TopTenBoutiqueTextureArea.width;
            TextureTopTen.SetAnchor(TopTenBoutiqueTextureArea.transform);
        }
        TextureTopTen.bottomAnchor.absolute = 0;
        TextureTopTen.topAnchor.absolute = 0;
        TextureTopTen.leftAnchor.absolute = 0;
        TextureTopTen.rightAnchor.absolute = 0;
    }

    /// <summary>
    /// Waits until the frame's layout has run, then refreshes the top-ten texture's anchors.
    /// </summary>
    public IEnumerator _updateAnchor()
    {
        yield return new WaitForEndOfFrame();
        TextureTopTen.UpdateAnchors();
    }

	/// <summary>
	/// Drives the result panel from ResultSelectState. Selecting a contest or starting an image
	/// load hides all result views behind the spinner. Reward collection toggles the spinner and
	/// the collect buttons. Any other state clears the textures and, on LoadImageFinish, fills the
	/// top-ten or joined view for the current tab.
	/// </summary>
	public void ResultSelectStateChanged (object sender, PropertyChangedEventArgs e)
	{
		if (ViewModel.State == ContestViewModel.ContestViewState.Result) {
			if (ViewModel.ResultSelectState == ContestViewModel.ResultSelectContestState.SelectedContest || ViewModel.ResultSelectState == ContestViewModel.ResultSelectContestState.LoadImageStart) {
				ShowLoading (true);
				FashionResultContainer.gameObject.SetActive (false);
				BoutiqueResultContainer.gameObject.SetActive (false);
				TopTenContainer.gameObject.SetActive (false);
				PreviewPanel.gameObject.SetActive (false);
			} else if (ViewModel.ResultSelectState == ContestViewModel.ResultSelectContestState.GetReward) {
                // While a reward is being collected, only the spinner changes and the result view
                // stays visible underneath.
                ShowLoading (true);
			} else if (ViewModel.ResultSelectState == ContestViewModel.ResultSelectContestState.FinishGetReward) {
				ShowLoading (false);
                BtnFashionCollect.gameObject.SetActive(ViewModel.ShowCollectBtn);
                BtnBoutiqueCollect.gameObject.SetActive(ViewModel.ShowCollectBtn);
            } else {
				ShowLoading (false);	
				// The three result textures are destroyed before a new one is loaded, so switching
				// contests or tabs does not keep old images in memory.
				RemoveTexture (TextureFashion);
				RemoveTexture (TextureBoutique);
				RemoveTexture (TextureTopTen);
				FashionResultContainer.gameObject.SetActive (false);
				BoutiqueResultContainer.gameObject.SetActive (false);
				TopTenContainer.gameObject.SetActive (false);

				if (ViewModel.ResultSelectState == ContestViewModel.ResultSelectContestState.LoadImageFinish) {
					if (ViewModel.ResultNowTag == ContestViewModel.ResultTag.TopTen) {
						TopTenContainer.gameObject.SetActive (true);
						LoadTexture (TextureTopTen, ViewModel.ResultImageRawData);
						BtnTopTenLeft.gameObject.SetActive (ViewModel.ShowLeftBtn);
						BtnTopTenRight.gameObject.SetActive (ViewModel.ShowRightBtn);
						LabelTopTenRanking.text = ViewModel.ResultRank;

						// The winner's name is shown only when the global flag is on and the meta
						// string contains "user_id".
						var showUserName = GameController.Instance.EnableContestWinnerName && ViewModel.MetaStr.Contains ("user_id");
						BottomLeftTable.gameObject.SetActive (showUserName);
						if (showUserName) {
							// The anchors of the name table and the buy-items table are enabled
							// after 0.5 s, once the table has been activated.
							GameController.Instance.Delay (0.5f, () => {
								BottomLeftTable.gameObject.GetComponent<UIAnchor> ().enabled = true;
								BtnBuyWinnerItemGrid.gameObject.GetComponent<UIAnchor> ().enabled = true;
							});
						}
						UserName.text = ViewModel.UserName;
						ResizeContestTopTen ();
					} else if (ViewModel.ResultNowTag == ContestViewModel.ResultTag.Joined) {
						// Fashion, makeup and daily results share the fashion view. The
						// good-reward label shows UserResultRewardValue, not RewardGoodValue as on
						// the main menu.
						if (ViewModel.IsFashionContest || ViewModel.IsMakeupContest || ViewModel.IsDailyContest) {
							FashionResultContainer.gameObject.SetActive (true);
							LabelFashionScore.text = ViewModel.ResultScore;
							LoadTexture (TextureFashion, ViewModel.ResultImageRawData);
							ChangeCurrentSprite(ImageFashionRewardEntryCurrent,ViewModel.RewardParticipantType);
							ChangeCurrentSprite(ImageFashionRewardGoodCurrent,ViewModel.RewardGoodType);
							LabelFashionRewardEntry.text = ViewModel.RewardParticipantValue.ToString();
							LabelFashionRewardGood.text = ViewModel.UserResultRewardValue.ToString();
							BtnFashionCollect.gameObject.SetActive (ViewModel.ShowCollectBtn);
							LabelFashionTop.text = ViewModel.ResultRank;
						} else if (ViewModel.IsBoutiqueContest) {
							BoutiqueResultContainer.gameObject.SetActive (true);
							LabelBoutiqueScore.text = ViewModel.ResultScore;
							LoadTexture (TextureBoutique, ViewModel.ResultImageRawData);
							ChangeCurrentSprite( ImageBoutiqueRewardEntryCurrent,ViewModel.RewardParticipantType);
							ChangeCurrentSprite(ImageBoutiqueRewardGoodCurrent,ViewModel.RewardGoodType);
							LabelBoutiqueRewardEntry.text = ViewModel.RewardParticipantValue.ToString();
							LabelBoutiqueRewardGood.text = ViewModel.UserResultRewardValue.ToString();
							BtnBoutiqueCollect.gameObject.SetActive (ViewModel.ShowCollectBtn);
							LabelBoutiqueTop.text = ViewModel.ResultRank;
						}
					}
				} else if (ViewModel.ResultSelectState == ContestViewModel.ResultSelectContestState.None) {
                    BtnFashionCollect.gameObject.SetActive(ViewModel.ShowCollectBtn);
                    BtnBoutiqueCollect.gameObject.SetActive(ViewModel.ShowCollectBtn);
                }
			}
		}
	}

    /// <summary>
    /// Maps a reward type to the coin or gem sprite. Any other value, including null, blanks the
    /// sprite name and hides the icon.
    /// </summary>
    private void ChangeCurrentSprite(UISprite sprite, String type)
    {
        if (type == CoinSprite)
        {
            sprite.spriteName = CoinSprite;
        }
        else if (type == GemSprite)
        {
            sprite.spriteName = GemSprite;
        }
        else
        {
            sprite.spriteName = string.Empty;
        }
        sprite.gameObject.SetActive(sprite.spriteName != string.Empty);
    }

    /// <summary>
    /// A non-null SnapshotTex swaps the snapshot panel for the result panel showing it. Null goes
    /// back to the snapshot panel.
    /// </summary>
    public void TakenSnapshot(object sender, PropertyChangedEventArgs e)
    {
        TexturePreview.mainTexture = ViewModel.SnapshotTex;

        this.SnapshotResultPanel.gameObject.SetActive(this.ViewModel.SnapshotTex != null);
        this.SnapshotPanel.gameObject.SetActive(this.ViewModel.SnapshotTex == null);
        if (this.ViewModel.SnapshotTex != null)
        {
        }
    }

    /// <summary>
    /// Handles one vote cycle. Index 0 disables the vote buttons and shows the spinner while the
    /// vote is sent. Index 1 reveals both scores and animates the bar, calling NextVote when the
    /// animation ends. Index 2 calls NextVote at once without revealing scores.
    /// </summary>
    public void VotingState(object sender, PropertyChangedEventArgs e)
    {
        if (ViewModel.VoteIndex == 0)
        {
            ShowLoading(true);
            BtnVote1.GetComponent<UnityEngine.Collider>().enabled = false;
            BtnVote2.GetComponent<UnityEngine.Collider>().enabled = false;
            BtnSkipVote.GetComponent<UnityEngine.Collider>().enabled = false;
        }
        else if (ViewModel.VoteIndex == 1)
        {
            ShowLoading(false);
            LabelVote1Result.gameObject.SetActive(true);
            LabelVote2Result.gameObject.SetActive(true);
            ImageVote1ScoreBg.gameObject.SetActive(true);
            ImageVote2ScoreBg.gameObject.SetActive(true);
            LabelVote1Result.text = ViewModel.Vote1ResultString;
            LabelVote2Result.text = ViewModel.Vote2ResultString;
            UpdateVotingBar(true, delegate()
            {
                ViewModel.NextVote();
            });
        }
        else if (ViewModel.VoteIndex == 2)
        {
            ShowLoading(false);
            ViewModel.NextVote();
        }
    }

    /// <summary>
    /// Shows or hides the loading overlay. While shown, its image spins without end. The cancel
    /// button is shown whenever voting is not possible, whether or not the overlay is shown.
    /// </summary>
    private void ShowLoading(bool show)
    {
        ContestLoadingPanel.depth = 100; //This to make sure the loading bar is above everythigns
        ContestLoadingPanel.gameObject.SetActive(show);
        if (show)
        {
            // Each loop turns a further -180 degrees in 0.5 s. Incremental looping continues from
            // the previous end, so the image spins without stopping.
            ImageLoading.transform.DORotate(new Vector3(0, 0, -180), 0.5f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).Play();
        }
        else
        {
            // DOKill(true) completes the spin tween before killing it, so the image is left at the
            // tween's end rotation.
            ImageLoading.transform.DOKill(true);
        }
        BtnCancelLoading.gameObject.SetActive(ViewModel.CanVote == false);
    }

    /// <summary>
    /// Resets the main list scroll, repositions the grid, then resets again so the final position
    /// is computed against the repositioned children.
    /// </summary>
    private void _resetScroll(object sender = null, PropertyChangedEventArgs args = null)
    {
        ScrollView.ResetPosition();
        Grid.Reposition();
        ScrollView.ResetPosition();
    }

    /// <summary>
    /// Does the same for the results list: reset, reposition the tab grid, reset again.
    /// </summary>
    private void _resetScrollInResult(object sender = null, PropertyChangedEventArgs args = null)
    {
        ResultTabScrollView.ResetPosition();
        ResultTabGrid.Reposition();
        ResultTabScrollView.ResetPosition();
    }

    /// <summary>
    /// Scrolling is deferred to a coroutine so it runs after the result list has been laid out this
    /// frame.
    /// </summary>
    private void ResultContentScrollTo(object sender = null, PropertyChangedEventArgs args = null)
    {
        StartCoroutine(_resultContentScrollTo());
    }

    private IEnumerator _resultContentScrollTo()
    {
        yield return new WaitForEndOfFrame();

        var index = ViewModel.TriggerResultContentScrollToIndex;
        var yDelta = (float)index / (float)ResultContestList.ChildList.Count;

        // Moves only for an index inside the list, and only when the visible height is smaller
        // than index * 98. For example, index 5 moves the list down 490 if the view is 400 high
        // and does nothing if it is 600 high.
        if (index >= 0 && index < ResultContestList.ChildList.Count)
        {
            if (ResultTabScrollView.panel.GetViewSize().y < index * 98)
            {
                ResultTabScrollView.MoveRelative(new Vector3(0, index * 98, 0));
            }
        }
    }
}
