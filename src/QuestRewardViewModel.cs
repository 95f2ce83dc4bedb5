/*
 * Presents the rewards of a just-finished quest. Init takes one quest from the quest service's
 * finished queue, grants its reward once, and copies its title, reward amounts and unlock images
 * into bindable properties. ShowClosingDialog then either reveals the reward panel directly or
 * opens the quest's closing dialog first and reveals the panel when that dialog returns.
 * CollectCommand shows at most one unlock popup for the quest's unlock kind and closes the screen
 * when that popup finishes, or closes at once if nothing applies. Closing and disposal add a poll
 * request for one quest and a callback to the requester.
 */
using System;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using SellaZo;
using SellaZo.Models.DB;
using SellaZo.Services;
using System.Windows.Input;
using System.Linq;

using EvdaFen.Services.Polljoy;

public class QuestRewardViewModel : BaseViewModel
{
	public QuestRewardViewModel(UserDataService userDataService){
		this.UserDataService = userDataService;
	}
    /// <summary>
    /// The title and reward strings below have getters only and raise no change notification,
    /// because Init writes their backing fields directly.
    /// </summary>
    private string _questTitle = string.Empty;
    public string QuestTitle {
        get { return _questTitle; }
    }

    private string _rewardGems = string.Empty;
    public string RewardGems {
        get { return _rewardGems; }
    }

    private string _rewardCoins = string.Empty;
    public string RewardCoins {
        get { return _rewardCoins; }
    }

    private string _rewardTickets = string.Empty;
    public string RewardTickets {
        get { return _rewardTickets; }
    }

    private string _rewardXp = string.Empty;
    public string RewardXp {
        get { return _rewardXp; }
    }

    /// <summary>
    /// Starts hidden, and ShowClosingDialog sets it true either immediately or after the closing
    /// dialog returns.
    /// </summary>
    private bool _showRewardPanel = false;
    public bool ShowRewardPanel {
        get { return _showRewardPanel; }
        set { 
            _showRewardPanel = value; 
            RaisePropertyChanged(() => ShowRewardPanel);
        }
    }

    private string _unlockTextureName = string.Empty;
    public string UnlockTextureName {
        get { return _unlockTextureName; }
        set { _unlockTextureName = value; RaisePropertyChanged(() => UnlockTextureName); }
    }

    /// <summary>
    /// Init resets this to false for each rewarded quest. It becomes true only when the unlock
    /// texture name contains "Occasions".
    /// </summary>
    private bool _iconBgEnabled = false;
    public bool IconBgEnabled {
        get { return _iconBgEnabled; }
        set { _iconBgEnabled = value; RaisePropertyChanged(() => IconBgEnabled); }
    }

    private string _unlockImageName = string.Empty;
    public string UnlockImageName {
        get { return _unlockImageName; }
        set { _unlockImageName = value; RaisePropertyChanged(() => UnlockImageName); }
    }

    private bool _updateContent = false;
    public bool UpdateContent {
        get { return _updateContent; }
        set { _updateContent = value; RaisePropertyChanged(() => UpdateContent); }
    }

    /// <summary>
    /// Set by Init from whether the quest's closing dialog can play. ShowClosingDialog uses it to
    /// choose between opening that dialog first and revealing the reward panel straight away.
    /// </summary>
    private bool _hasDialogToShow = false;
    public bool HasDialogToShow {
        get { return _hasDialogToShow; }
        set { _hasDialogToShow = value; RaisePropertyChanged(() => HasDialogToShow); }
    }

    /// <summary>
    /// Set true only when the quest has an unlock reward but neither a texture name nor a sprite
    /// name came back for it.
    /// </summary>
    private bool _showHiddenImage = false;
    public bool ShowHiddenImage {
        get { return _showHiddenImage; }
        set { _showHiddenImage = value; RaisePropertyChanged(() => ShowHiddenImage); }
    }

    /// <summary>
    /// This stays set even when the dequeued quest was already rewarded, so ShowClosingDialog and
    /// CollectCommand still act on it.
    /// </summary>
    private OmgQuest _finishedQuest;
    private QuestService _questService;
    public OmgQuest FinishedQuest {
        get { return _finishedQuest; }
    }
    /// <summary>
    /// Returns the owner character's thumbnail name, or null when the quest is null or no character
    /// matches its OwnerCharacterId.
    /// </summary>
    private string GetQuestCharacterTextureName(OmgQuest q) {
        if (q == null) {
            return null;
        }
        string ret = null;
        Character character = UserDataService.GetCharacter(
            q.OwnerCharacterId);
        if (character == null) {
            return null;
        }
        ret = character.CharacterThumbnail;
        return ret;
    }
    private string _characterTextureName;
    public string CharacterTextureName {
        get { return _characterTextureName; }
        set { _characterTextureName = value; RaisePropertyChanged(() => CharacterTextureName); }
    }
    public void Init()
    {
		ShowRewardPanel = false;

        _questService = GameController.Instance.QuestService;
        // When this returns null, or returns a quest already marked rewarded, the block below is
        // skipped. The display fields then keep their empty defaults and only the screen log runs.
        _finishedQuest = _questService.DequeueFinishedQuest ();

		// Because of the IsRewarded guard, RewardQuest and the achievement unlock run only for a
		// quest not yet marked rewarded.
		if (_finishedQuest != null && !_finishedQuest.IsRewarded ()) {
			HasDialogToShow = UserDataService.CanPlayDialog(_finishedQuest.CloseDialogId);

            _questService.RewardQuest(_finishedQuest);

            GameController.Instance.OmgGooglePlayGameServices.UnlockQuestCompleteAchievement (_finishedQuest.QuestId);

			// Amounts are turned into strings here; for example, RewardCoins 250 becomes "250".
			_questTitle = _finishedQuest.Title;
			_rewardCoins = _finishedQuest.RewardCoins.ToString();
			_rewardGems = _finishedQuest.RewardGems.ToString();
			_rewardTickets = _finishedQuest.RewardTickets.ToString();
			_rewardXp = _finishedQuest.RewardXp.ToString();
            CharacterTextureName = GetQuestCharacterTextureName(
                _finishedQuest);
			IconBgEnabled = false;
			// Without an unlock reward, both image names are cleared. Otherwise the texture and
			// sprite are unlocked through the quest service and UpdateContent is raised. If both
			// lookups return null, ShowHiddenImage is set.
			if (!_finishedQuest.HaveUnlockReward ()) {
				UnlockTextureName = null;
				UnlockImageName = null;
			} else {
            	UnlockTextureName = _questService.UnlockQuestReward (_finishedQuest);
            	if (UnlockTextureName != null && UnlockTextureName.Contains("Occasions")) {
            		IconBgEnabled = true;
            	}
            	UnlockImageName = _questService.UnlockQuestRewardForSprite (_finishedQuest);
            	UpdateContent = true;
            	if (UnlockTextureName == null && UnlockImageName == null) {
            		ShowHiddenImage = true;
            	}
			}
		}
        // Runs whether or not a quest was found.
        OmgGoogleAnalyticsService.Instance.LogScreen("QuestComplete");
    }

    /// <summary>
    /// Resolved lazily on first access if the container can provide it. If it cannot, the getter
    /// returns null and tries again on the next access.
    /// </summary>
    private OmgCrossPromoService _crossPromoService;
    public OmgCrossPromoService CrossPromoService {
        get {
            if (_crossPromoService == null &&
                Mvx.CanResolve<OmgCrossPromoService>()
            ) {
                _crossPromoService = Mvx.Resolve<OmgCrossPromoService>();
            }
            return _crossPromoService;
        }
    }

    public void ShowClosingDialog(){
        // With no finished quest, the screen closes at once and none of the reward steps below
        // run.
        if (_finishedQuest != null) {
            // check if need to show Closing Dialog
            if (HasDialogToShow == false) {
                ShowRewardPanel = true;
                GameController.Instance.SoundService.PlaySoundEffect ("QuestComplete", false);
            } else {
                // The closing dialog opens first. Its completion callback reveals the reward panel
                // and plays the completion sound, so the panel follows the dialog.
                var parameters = new SingleAvatarDialogViewModel.Parameters {
                    SlideShowId = _finishedQuest.CloseDialogId
                };
                ShowViewModel<SingleAvatarDialogViewModel>(parameters,
                    null,
                    t => {
                        ShowRewardPanel = true;
                        GameController.Instance.SoundService.PlaySoundEffect ("QuestComplete", false);
                    });
            }
            // A cross-promo farewell popup is queued only when the promo's target quest is this
            // quest. The getter can yield null when the service cannot be resolved.
            if (CrossPromoService != null && CrossPromoService.FinishTargetQuestId == _finishedQuest.QuestId) {
                GameController.Instance.QueuePopupService.EnqueuePopupState (QueuePopupService.QueuePopupState.CrossPromoFarewell);
            }
        }
        else {
            CloseCommand.Execute(null);
        }

        // Runs for every non-null quest, whichever branch was taken above.
        if (_finishedQuest != null) {
            GameController.Instance.SpecialDealService.OnQuestComplete (_finishedQuest.QuestId);
        }
    }


    private ICommand _collectCommand;
    public ICommand CollectCommand {
        get {
            // Created once and cached. A product unlock always returns after requesting its popup.
            // The furniture-to-occasion chain tries only the first kind that matches, and if that
            // lookup returns null, execution falls through to the final close.
            return this._collectCommand = this._collectCommand ?? 
            new MvxCommand(() => {
                    if (_finishedQuest != null && _finishedQuest.HaveUnlockProduct()) {

                        // Closing is deferred to the popup's callback, so the screen stays open
                        // until the popup finishes.
                        GameController.Instance.ShowUnlockDressupItemPopup(UserDataService.GetProduct(_finishedQuest.UnlockId), () => {

                            CloseCommand.Execute(null);
                        });
                        return;
                    }

                    if (_finishedQuest != null && _finishedQuest.HaveUnlockFurniture()) {
                        Furniture furniture =UserDataService.GetFurniture(_finishedQuest.UnlockId);
                        if (furniture != null) {
                            GameController.Instance.ShowUnlockDecorPopup(new OmgDisplayFurniture(furniture), () => {
                                CloseCommand.Execute(null);
                            });
                            return;
                        }
                    }
                    else if (_finishedQuest != null && _finishedQuest.HaveUnlockFloorTile()) {
                        OmgFloorTile floorTile = GameController.Instance.FloorTileService.GetOmgFloorTile(_finishedQuest.UnlockId);
                        if (floorTile != null) {
                            GameController.Instance.ShowUnlockDecorPopup(floorTile, () => {
                                CloseCommand.Execute(null);
                            });
                            return;
                        }
                    }
                    else if (_finishedQuest != null && _finishedQuest.HaveUnlockWallpaper()) {
                        OmgWallpaper wallpaper = GameController.Instance.WallpaperService.GetOmgWallpaper(_finishedQuest.UnlockId);
                        if (wallpaper != null) {
                            GameController.Instance.ShowUnlockDecorPopup(wallpaper, () => {
                                CloseCommand.Execute(null);
                            });
                            return;
                        }
                    }
                    else if (_finishedQuest != null && _finishedQuest.HaveUnlockYouCustomization()) {
                        YouCustomization youCustom = UserDataService.GetYouCustomization(_finishedQuest.UnlockId);
                        if (youCustom != null) {
                            GameController.Instance.ShowUnlockDressupItemPopup(youCustom, () => {
                                CloseCommand.Execute(null);
                            });
                            return;
                        }
                    }
                    else if (_finishedQuest != null && _finishedQuest.HaveUnlockPose()) {
                        Pose pose = UserDataService.GetPose(_finishedQuest.UnlockId);
                        if (pose != null) {
                            GameController.Instance.ShowUnlockDressupItemPopup(pose, () => {
                                CloseCommand.Execute(null);
                            });
                            return;
                        }
                    }
                    else if (_finishedQuest != null && _finishedQuest.HaveUnlockOccasion()) {
                        var occasion = UserDataService.GetOccasion(_finishedQuest.UnlockId);
                        if (occasion != null) {
                            GameController.Instance.ShowUnlockOccasionPopup(occasion, () => {
                                CloseCommand.Execute(null);
                            });
                            return;
                        }
                    }
                    // Reached when there is no quest, no unlock kind matches, or the matching item
                    // lookup returned null.
                    CloseCommand.Execute(null);
            });
        }
    }
    protected override bool DoClose()
    {
        // For this one quest id, a poll is requested before the normal close. The request passes
        // the app version, the Polljoy session, the time since install, and a user type chosen by
        // whether the user has paid.
        if (_finishedQuest != null && _finishedQuest.QuestId == 4075) {
            var pollService = Mvx.Resolve<IPolljoyService>();
            pollService.GetPoll(EvdaFenApplicationDetails.CurrentDetails.ApplicationVersion, 1000, Polljoy.Session, PolljoyCore.getTimeSinceInstall(), EvdaFen.CustomerService.CustomerService.Instance.HasUserPay() ? PJUserType.PJPayUser : PJUserType.PJNonPayUser, string.Empty, (PolljoyDelegate)pollService);
        }

        return base.DoClose();
    }
    protected override void Dispose(bool disposing)
    {
        // Hands a null result to the requesting view model's callback when this one is disposed.
        if (RequestedBy != null && RequestedBy.CallBack != null)
        {
            RequestedBy.CallBack(null);
        }
        base.Dispose(disposing);
    }
}
