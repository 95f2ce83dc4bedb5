/*
 * Drives the challenge screen as a small state machine. ChangeState runs the leave hook of the
 * current ContestViewState, stores the new state, runs its enter hook and raises StateChange for
 * the view. OnEnter loads challenge data through the contest service and lands in MainMenu, where
 * UpdateMainMenuTag builds the Enter or Vote list and a once-per-second coroutine refreshes the
 * countdowns. Voting runs through BeginVote, GetVotingList, DoVote or SkipVote and NextVote until
 * the per-player limit is reached, and then GetFinalVotingReward pays coins and keys. Results keep
 * a full list plus a capped list of reusable rows. Nearly every member reads the shared
 * _selectedCev, so most of them assume a contest has been selected first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.CrossCore.ExtensionMethods;
using Cirrious.MvvmCross.ViewModels;
using EvdaFen;
using EvdaFen.CustomerService;
using EvdaFen.IO;
using EvdaFen.Threading;
using SellaZo.Models.DB;
using SellaZo.Services;
using UnityEngine;

/// <summary>
/// Bound view model for the challenge screen. Most commands are created on first read and cached in
/// their private field. The three WebSearch commands and SnapshotSnapCommand instead build a new
/// MvxCommand on every read.
/// </summary>
public class ContestViewModel : BaseNetworkViewModel
{
	/// <summary>
	/// Active main menu tab. UpdateMainMenuTag fills MainMenuContestList from the service's enter
	/// list or vote list to match it.
	/// </summary>
	public enum MainMenuTag
	{
		Enter,
		Vote
	}

	/// <summary>
	/// All shows every finished contest and its top ten. Joined shows only contests the player
	/// entered, with their own entry and a collect button.
	/// </summary>
	public enum ResultTag
	{
		All,
		Joined,
		TopTen
	}

	/// <summary>
	/// Screen states, changed only through ChangeState, each with optional enter and leave hooks.
	/// None is used after OnLeave and has no hooks.
	/// </summary>
	public enum ContestViewState
	{
		None,
		MainMenu,
		Vote,
		Result,
		Loading,
		SnapshotBoutique
	}

	/// <summary>
	/// Progress of the selected result row. SelectedContest is set on selection. LoadImageStart and
	/// LoadImageFinish bracket loading the entry image. LoadImageFail is set when the top-ten
	/// update fails. GetReward and FinishGetReward bracket collecting a reward.
	/// </summary>
	public enum ResultSelectContestState
	{
		None,
		SelectedContest,
		LoadImageStart,
		LoadImageFinish,
		LoadImageFail,
		GetReward,
		FinishGetReward
	}

	/// <summary>
	/// Computed by the ContestState property from the selected row's own state, the player's level
	/// and whether the player has already joined.
	/// </summary>
	public enum ContestStateIndex
	{
		None,
		Locked,
		CommingSoon,
		CanFirstTimeEnter,
		IsVoting,
		Finished,
		AlreadySubmit
	}

	/// <summary>
	/// SaveToCommand acts only on index 0, which is Device.
	/// </summary>
	public enum SaveTo
	{
		Device,
		Facebook,
		Twitter,
		Pinterest,
		Instagram
	}

	private enum LoadingType
	{
		InitUpdate
	}

	/// <summary>
	/// Upper bound on the rows kept in ResultContestList. The view recycles these rows over the
	/// full TotalResultContests list through OnInitItem.
	/// </summary>
	public int ContainerMaxSize = 10;

	private ContestService _contestService;

	/// <summary>
	/// Starts at -1 until the first main menu entry sets it. The view scrolls MainMenuContestList
	/// to this row.
	/// </summary>
	private int _GotoIndex = -1;

	private int _SetContentIndex;

	private int _ContentLength;

	private ObservableCollection<GlobalGroupElementViewModel> _globalGroupList;

	private int _triggerResultContentScrollToIndex;

	private bool _showGlobalPanel;

	/// <summary>
	/// Contest id handed to OnEnter to open straight on that contest, where 0 means none.
	/// OnEnterMainMenu clears it after using it once.
	/// </summary>
	private int _shortCutContestId;

	private ICommand _btnKeyCommand;

	private ICommand _addKeyCommand;

	private ICommand _updateKeyCommand;

	private ICommand _closeNotEnoughKeysCommand;

	private ICommand _VoteInNotEnoughKeysCommand;

	private ICommand _ShowIapKeysPanelCommand;

	private ICommand _BuyKeysAndCloseNotEnoughKeysCommand;

	private ICommand _resetKeyCommand;

	private ICommand _backCommand;

	/// <summary>
	/// Set once the InitUpdate callback has been handled or loading has been cancelled. Because of
	/// this, a callback that arrives after CancelLoadingCommand is ignored.
	/// </summary>
	private bool loadingFinish;

	private ICommand _cancelLoadingCommand;

	private ICommand _showGlobalGroupsCommand;

	private ICommand _closeGlobalGroupsCommand;

	private ICommand _showRequirementPreviewPanel;

	private ICommand _enterCommand;

	private ICommand _enterContestCommand;

	private ICommand _ShowContestTipCommand;

	private ICommand _voteCommand;

	private ICommand _beginVoteCommand;

	private ICommand _vot1Command;

	private ICommand _vot2Command;

	private ICommand _skipVoteCommand;

	private ICommand _sendEmailCommand;

	private ICommand _resultCommand;

	private ICommand _backFromResultCommand;

	private ICommand _allResultCommand;

	private ICommand _joinedResultCommand;

	private ICommand _collectCommand;

	private ICommand _winnerCommand;

	private ICommand _yourEntryCommand;

	private ICommand _showWinnerItemsPanelCommand;

	private ICommand _saveToCommand;

	private ICommand _topLeftCommand;

	private ICommand _topRightCommand;

	private ICommand _snapCommand;

	private ICommand _snapCancelCommand;

	private ICommand _submitCommand;

	private ICommand _readyForSubmitCommand;

	private ICommand _submitNotCommand;

	private ICommand _snapshotBackCommand;

	private ICommand _switchOnPreviewCommand;

	/// <summary>
	/// Counts taps for ShowMetaCommand and is reset to 0 each time it reaches 5.
	/// </summary>
	private int pressedCount;

	private ICommand _showMetaCommand;

	private ICommand _switchOffPreviewCommand;

	private ICommand _goToDecorateCommand;

	private ICommand _voteRewardOkCommand;

	private bool _stateChange;

	private bool _isJoinedContestInTopTen;

	private bool _isShowBuyWinnerItemsButton;

	private ContestViewState _state;

	private MainMenuTag _mainTag;

	private ObservableCollection<ContestElementViewModel> _mainMenuContestList;

	/// <summary>
	/// These are starting texts only. EnterContestCommand and UpdateKeyCommand overwrite them with
	/// the real counts.
	/// </summary>
	private string _notEnoughKeysMessage = "You need 4 more keys to enter";

	private string _gemNeedForKeysMessage = string.Empty;

	private string _keyRemain = "4/10";

	private string _ImageKeywords = string.Empty;

	private bool _showRequirementPreviewPan;

	private string _moodboardTextureName = string.Empty;

	private bool _showNotEnoughKeysAlert;

	private bool _showLandScapeEntryView;

	private bool _showPortraitEntryView;

	private Texture2D _viewEntryTexture;

	private string _viewEntryContestTitle = string.Empty;

	private ICommand _showViewEntryCommand;

	private ICommand _closeLandScapeEntryViewCommand;

	private ICommand _closePortraitEntryViewCommand;

	private string _rewardBgTextureName = string.Empty;

	private string _mainMenuRewardGreatTextureName = string.Empty;

	private string _resultCountStr;

	private string _canEnterCountStr;

	private bool _showVoteKeyReward = true;

	/// <summary>
	/// True while the CheckProcessCountDown coroutine is running, so UpdateMainMenuTag never starts
	/// a second one.
	/// </summary>
	private bool _createdCountDown;

	/// <summary>
	/// The contest row the screen is acting on, shared by nearly every property and command. It is
	/// cleared by OnEnter, OnLeave, OnEnterResult and OnLeaveResult. List rebuilds rematch it to
	/// the new row by contest id.
	/// </summary>
	private ContestElementViewModel _selectedCev;

	private bool _contestSelected;

	/// <summary>
	/// Record ids of the two entries currently shown for voting. GoToVoting sets them, and
	/// ImageReadyCallback and FinishVote match against them.
	/// </summary>
	private int _vot1Id;

	private int _vot2Id;

	private byte[] _vot1RawData;

	private byte[] _vot2RawData;

	/// <summary>
	/// True when voting was started from a developer cheat. It is passed along to the contest
	/// service calls and reset by BeginVoteCommand and ShowResultContest.
	/// </summary>
	private bool _votByCheat;

	/// <summary>
	/// Zero-based vote index in the session, picked at random by BeginVote. OnEnterVote logs
	/// analytics only while _votedCount equals it.
	/// </summary>
	private int _demoVote;

	/// <summary>
	/// Votes and skips finished in the current session. BeginVote resets it, and NextVote compares
	/// it with MaxVotedCount.
	/// </summary>
	private int _votedCount;

	private bool _hasSeenThemeReminder;

	/// <summary>
	/// Copied from the contestIsFinish flag of the last vote or skip. When set, VoteRewardOkCommand
	/// reloads the whole screen through OnEnter instead of returning to the main menu.
	/// </summary>
	private bool _needRefresh;

	private bool _showVoteReward;

	private int _voteIndex;

	private Action<string> showAlertPromptCb;

	/// <summary>
	/// Every result row of the current result list. ResultContestList holds only up to
	/// ContainerMaxSize rows, which are refilled from this list.
	/// </summary>
	public List<ContestElementViewModel> TotalResultContests;

	private ObservableCollection<ContestElementViewModel> _resultContestList;

	private ResultTag _resultNowTag;

	private string _resultBouiqueRewardGreatTextureName = string.Empty;

	private bool _showResultBoutiqueRewardGreatTexturePlaceholder;

	private bool _showResultFashionRewardGreatTextureNamePlaceholder;

	private string _resultFashionRewardGreatTextureName = string.Empty;

	private string _itemList;

	private int _poseId;

	private string _userId;

	private int _expressionId;

	/// <summary>
	/// Position in the selected contest's top-ten list that is currently shown. TopLeftCommand and
	/// TopRightCommand move it.
	/// </summary>
	private int _showIndex;

	private byte[] _imageRawData;

	private string _scoreStr;

	private string _rankStr;

	private string _userName;

	private string _metaStr;

	private string _recordId;

	private ResultSelectContestState _resultSelectState;

	private bool _previewInResult;

	private bool _showMetaInResult;

	public bool ShowingUnlockDressupItemPopup;

	private LoadingType _loadingType;

	/// <summary>
	/// Contest loaded by _getContestRequirements. The tip commands read it and do nothing while it
	/// is null.
	/// </summary>
	private Contest _contest;

	/// <summary>
	/// Condition labels in the order _getContestRequirements tries them for requirements that are
	/// not BoutiqueFurniture. The first label present in a requirement decides its preview icon.
	/// </summary>
	private string[] DressupRequirementGoPriority = new string[8] { "SpecificItem", "AwardItem", "Brand", "Collection", "Deal", "Type", "Color", "feature" };

	/// <summary>
	/// Same role as the list above, used for requirements of type BoutiqueFurniture.
	/// </summary>
	private string[] BoutiqueRequirementGoPriority = new string[9] { "Furniture", "Wallpaper", "FloorTile", "Brand", "Collection", "Deal", "Type", "Color", "feature" };

	private string[] BoutiqueStockRequirementGoPriority = new string[7] { "SpecificItem", "Brand", "Collection", "Deal", "Type", "Color", "feature" };

	private Texture2D _snapshotTex;

	private bool _showSubmitConfirm;

	/// <summary>
	/// Set when SnapCommand starts a capture and cleared on entering SnapshotBoutique.
	/// SubmitCommand and the snapshot cheat refuse to submit while it is false.
	/// </summary>
	private bool _snapshoted;

	private ObservableCollection<ContestRequirementPreviewElementViewModel> _collection = new ObservableCollection<ContestRequirementPreviewElementViewModel>();

	private ICommand _cheatCommand;

	/// <summary>
	/// Builds the global group list once from the contest service's group types, sorted by
	/// GlobalGroupId. It also starts with the not-enough-keys alert hidden.
	/// </summary>
	public ContestViewModel(UserDataService userDataService)
	{
		base.UserDataService = userDataService;
		_contestService = GameController.Instance.ContestService;
		List<GlobalGroup> globalGroupTypeList = GameController.Instance.ContestService.GlobalGroupTypeList;
		globalGroupTypeList = globalGroupTypeList.OrderBy((GlobalGroup x) => x.GlobalGroupId).ToList();
		List<GlobalGroupElementViewModel> list = new List<GlobalGroupElementViewModel>();
		foreach (GlobalGroup item in globalGroupTypeList)
		{
			GlobalGroupElementViewModel item2 = new GlobalGroupElementViewModel(item.Title, item.Url, item.Country1, item.Country2, item.Country3, item.Country4, item.GameBrowser);
			list.Add(item2);
		}
		GlobalGroupList = new ObservableCollection<GlobalGroupElementViewModel>(list);
		ShowNotEnoughKeysAlert = false;
	}

	public void Init()
	{
	}

	public VersionController VersionController
	{
		get { return VersionController.Instance; }
	}

	public int SetContentIndex
	{
		get
		{
			return _SetContentIndex;
		}
		set
		{
			_SetContentIndex = value;
			this.RaisePropertyChanged(() => SetContentIndex);
		}
	}

	public int ContentLength
	{
		get
		{
			return _ContentLength;
		}
		set
		{
			_ContentLength = value;
			this.RaisePropertyChanged(() => ContentLength);
		}
	}

	/// <summary>
	/// Called by the recycling list view. wrapIndex is the reused row in ResultContestList, and
	/// realIndex is the position in TotalResultContests whose data ChangeElement copies into that
	/// row. For example, with 25 results and 10 rows, scrolling to result 17 may refill row 7. Does
	/// nothing before a result list has been built.
	/// </summary>
	public void OnInitItem(int wrapIndex, int realIndex)
	{
		if (TotalResultContests != null)
		{
			ContestElementViewModel contestElementViewModel = ResultContestList[wrapIndex];
			ContestElementViewModel dc = TotalResultContests[realIndex];
			contestElementViewModel.ChangeElement(dc);
		}
	}

	/// <summary>
	/// Points each reused row i at result i, which is the state at the top of the list, then tells
	/// the view the full length. Requires TotalResultContests to be set and to be at least as long
	/// as ResultContestList.
	/// </summary>
	public void ReInitAllItems()
	{
		for (int i = 0; i < ResultContestList.Count; i++)
		{
			OnInitItem(i, i);
		}
		ContentLength = TotalResultContests.Count;
	}

	public bool TriggerContentChanged { get; set; }

	public bool TriggerResultContentChanged { get; set; }

	public bool DirectGoToSnapshot { get; protected set; }

	public ObservableCollection<GlobalGroupElementViewModel> GlobalGroupList
	{
		get
		{
			return _globalGroupList;
		}
		set
		{
			_globalGroupList = value;
			this.RaisePropertyChanged(() => GlobalGroupList);
		}
	}

	public int TriggerResultContentScrollToIndex
	{
		get
		{
			return _triggerResultContentScrollToIndex;
		}
		set
		{
			_triggerResultContentScrollToIndex = value;
			this.RaisePropertyChanged(() => TriggerResultContentScrollToIndex);
		}
	}

	public bool ShowGlobalPanel
	{
		get
		{
			return _showGlobalPanel;
		}
		set
		{
			_showGlobalPanel = value;
			this.RaisePropertyChanged(() => ShowGlobalPanel);
		}
	}

	public int GotoIndex
	{
		get
		{
			return _GotoIndex;
		}
		set
		{
			_GotoIndex = value;
			this.RaisePropertyChanged(() => GotoIndex);
		}
	}

	public string ImageKeywords
	{
		get
		{
			return _ImageKeywords;
		}
		set
		{
			_ImageKeywords = value;
			this.RaisePropertyChanged(() => ImageKeywords);
		}
	}

	/// <summary>
	/// Entry point of the screen. It shows Loading, then asks the contest service for fresh data
	/// unless challenges are under maintenance. On success the screen moves to MainMenu, carrying
	/// contestId as the shortcut and isSnapshot as DirectGoToSnapshot. On failure, or during
	/// maintenance, an alert leads back to the normal game state.
	/// </summary>
	public void OnEnter(int contestId = 0, bool isSnapshot = false)
	{
		loadingFinish = false;
		DirectGoToSnapshot = isSnapshot;
		_selectedCev = null;
		_loadingType = LoadingType.InitUpdate;
		ChangeState(ContestViewState.Loading);
		if (!GameController.Instance.IsChallengeMaintain)
		{
			// The callback may arrive off the main thread, so every UI change is queued onto the
			// main thread through UIThreadDispatcher.
			_contestService.InitUpdate(delegate(bool success, int errorCode)
			{
				// Skips the result if the player has already cancelled loading or a callback has
				// already been handled.
				if (!loadingFinish)
				{
					loadingFinish = true;
					if (success)
					{
						UIThreadDispatcher.Instance.EnqueueOnMainThread(delegate
						{
							_shortCutContestId = contestId;
							ChangeState(ContestViewState.MainMenu);
							// Set only after MainMenu has been entered, so the service is marked
							// ready once the screen is populated.
							GameController.Instance.ContestService.IsContestServiceReady = true;
						});
					}
					else
					{
						UIThreadDispatcher.Instance.EnqueueOnMainThread(delegate
						{
							ShowAlert(AlertFactory.CreateNetworkProblemAlert(), delegate
							{
								StateService.Instance.GoToNormalState();
							}, delegate
							{
								StateService.Instance.GoToNormalState();
							});
							OmgGoogleAnalyticsService.Instance.LogChallengeErrorEvent("EnterChallengeNetworkProblem", errorCode);
						});
					}
				}
			});
		}
		else
		{
			ShowAlert(AlertFactory.CreateCustomAlert("Sorry...", GameController.Instance.ChallengeMaintainMsg), delegate
			{
				StateService.Instance.GoToNormalState();
			}, null);
		}
	}

	/// <summary>
	/// Tears the screen down. Changing to None runs the current state's leave hook, then the view
	/// closes and the status bar handler added by OnEnterMainMenu is removed.
	/// </summary>
	public void OnLeave()
	{
		_selectedCev = null;
		ChangeState(ContestViewState.None);
		showRequirementPreviewPan = false;
		base.CloseCommand.Execute(null);
		GameController.Instance.StatusBarViewModel.OnOpenPopup -= OnOpenPopup;
		GameController.Instance.StatusBarViewModel.SetStatus(StatusBarViewModel.StatusBarType.Normal);
	}

	/// <summary>
	/// A popup opened from the status bar makes the player leave the challenge screen through
	/// BackCommand.
	/// </summary>
	private void OnOpenPopup()
	{
		BackCommand.Execute(null);
	}

	public ICommand BtnKeyCommand
	{
		get
		{
			// With the cheat flag set, the key button grants one key. Otherwise it opens the key
			// shop.
			return _btnKeyCommand ?? (_btnKeyCommand = new MvxCommand(delegate
			{
				if (base.UserDataService.UserData.IsCheating)
				{
					AddKeyCommand.Execute(null);
				}
				else
				{
					ShowIapKeysPanelCommand.Execute(null);
				}
			}));
		}
	}

	public ICommand AddKeyCommand
	{
		get
		{
			return _addKeyCommand ?? (_addKeyCommand = new MvxCommand(delegate
			{
				base.UserDataService.EarnKey(1);
				UpdateKeyCommand.Execute(null);
			}));
		}
	}

	public ICommand UpdateKeyCommand
	{
		get
		{
			return _updateKeyCommand ?? (_updateKeyCommand = new MvxCommand(delegate
			{
				// Shown as current over maximum, for example 3/10.
				KeyRemain = base.UserDataService.UserData.UserKey + "/" + base.UserDataService.UserData.UserMaxKey;
			}));
		}
	}

	public ICommand CloseNotEnoughKeysCommand
	{
		get
		{
			return _closeNotEnoughKeysCommand ?? (_closeNotEnoughKeysCommand = new MvxCommand(delegate
			{
				ShowNotEnoughKeysAlert = false;
			}));
		}
	}

	public ICommand VoteInNotEnoughKeysCommand
	{
		get
		{
			return _VoteInNotEnoughKeysCommand ?? (_VoteInNotEnoughKeysCommand = new MvxCommand(delegate
			{
				CloseNotEnoughKeysCommand.Execute(null);
				VoteCommand.Execute(null);
			}));
		}
	}

	public ICommand ShowIapKeysPanelCommand
	{
		get
		{
			// Closes the not-enough-keys alert if it is open, then opens the key shop with the
			// shortfall against the selected contest's ReqKey.
			return _ShowIapKeysPanelCommand ?? (_ShowIapKeysPanelCommand = new MvxCommand(delegate
			{
				if (ShowNotEnoughKeysAlert)
				{
					ShowNotEnoughKeysAlert = false;
				}
				GameController.Instance.ShowIapPanel(CurrencyType.CURRENCY_KEY, ReqKey - base.UserDataService.UserData.UserKey);
			}));
		}
	}

	public ICommand BuyKeysAndCloseNotEnoughKeysCommand
	{
		get
		{
			return _BuyKeysAndCloseNotEnoughKeysCommand ?? (_BuyKeysAndCloseNotEnoughKeysCommand = new MvxCommand(delegate
			{
				// Converts missing keys to gems at 5 per key, the same rate EnterContestCommand
				// shows. For example, ReqKey 6 with 2 keys held costs 20 gems. Keys are granted
				// and the alert closed only when the spend callback reports success.
				int num = (ReqKey - base.UserDataService.UserData.UserKey) * 5;
				GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_GEM, num, delegate(bool success)
				{
					if (success)
					{
						base.UserDataService.EarnKey(ReqKey - base.UserDataService.UserData.UserKey);
						ShowNotEnoughKeysAlert = false;
						UpdateKeyCommand.Execute(null);
					}
				}, TransactionPlace.DIRECT_BUY_KEYS);
			}));
		}
	}

	public ICommand ResetKeyCommand
	{
		get
		{
			return _resetKeyCommand ?? (_resetKeyCommand = new MvxCommand(delegate
			{
				ResetKey();
			}));
		}
	}

	/// <summary>
	/// Developer helper that spends every key the player holds and refreshes the counter. Without
	/// the cheat flag it does nothing.
	/// </summary>
	public void ResetKey()
	{
		if (base.UserDataService.UserData.IsCheating)
		{
			base.UserDataService.SpendKey(base.UserDataService.UserData.UserKey);
			KeyRemain = base.UserDataService.UserData.UserKey + "/" + base.UserDataService.UserData.UserMaxKey;
		}
	}

	public ICommand BackCommand
	{
		get
		{
			return _backCommand ?? (_backCommand = new MvxCommand(delegate
			{
				StateService.Instance.GoToNormalState();
			}));
		}
	}

	public ICommand CancelLoadingCommand
	{
		get
		{
			return _cancelLoadingCommand ?? (_cancelLoadingCommand = new MvxCommand(delegate
			{
				// Marks loading as finished first, so the pending InitUpdate callback is ignored
				// when it arrives.
				loadingFinish = true;
				StateService.Instance.GoToNormalState();
			}));
		}
	}

	public ICommand ShowGlobalGroupsCommand
	{
		get
		{
			return _showGlobalGroupsCommand ?? (_showGlobalGroupsCommand = new MvxCommand(delegate
			{
				ShowGlobalPanel = true;
			}));
		}
	}

	public ICommand CloseGlobalGroupsCommand
	{
		get
		{
			return _closeGlobalGroupsCommand ?? (_closeGlobalGroupsCommand = new MvxCommand(delegate
			{
				ShowGlobalPanel = false;
			}));
		}
	}

	public ICommand ShowRequirementPreviewPanel
	{
		get
		{
			return _showRequirementPreviewPanel ?? (_showRequirementPreviewPanel = new MvxCommand(delegate
			{
				// Works as a toggle. The analytics event is logged only when opening, and any
				// exception from logging, such as when no contest is selected, is swallowed.
				if (showRequirementPreviewPan)
				{
					showRequirementPreviewPan = false;
					return;
				}
				showRequirementPreviewPan = true;
				try
				{
					OmgGoogleAnalyticsService.Instance.LogChallengeEvent("View_i_button", _selectedCev.Contest.Title);
				}
				catch (Exception)
				{
				}
			}));
		}
	}

	/// <summary>
	/// Opens the tip view for _contest with Duration 0. This command and the two below differ only
	/// in the analytics event they log.
	/// </summary>
	public ICommand VoteRewardShowWebSearch => new MvxCommand(delegate
	{
		if (_contest != null)
		{
			ContestTipViewModel.Parameters param = new ContestTipViewModel.Parameters
			{
				Title = _contest.Title,
				TipImagePath = _contest.TipImagePath,
				Duration = 0
			};
			ShowViewModel<ContestTipViewModel>(param);
		}
		try
		{
			// Logged even when _contest is null. Any exception here is only written to the Unity
			// log.
			OmgGoogleAnalyticsService.Instance.LogChallengeEvent("View_Vote_Reward_webview", _selectedCev.Contest.Title);
		}
		catch (Exception exception)
		{
			Debug.LogException(exception);
		}
	});

	public ICommand VoteShowWebSearch
	{
		get
		{
			return new MvxCommand(delegate
			{
				if (_contest != null)
				{
					ContestTipViewModel.Parameters param = new ContestTipViewModel.Parameters
					{
						Title = _contest.Title,
						TipImagePath = _contest.TipImagePath,
						Duration = 0
					};
					ShowViewModel<ContestTipViewModel>(param);
					OmgGoogleAnalyticsService.Instance.LogChallengeEvent("View_Vote_webview", _contest.Title);
				}
			});
		}
	}

	public ICommand EnterShowWebSearch
	{
		get
		{
			return new MvxCommand(delegate
			{
				if (_contest != null)
				{
					ContestTipViewModel.Parameters param = new ContestTipViewModel.Parameters
					{
						Title = _contest.Title,
						TipImagePath = _contest.TipImagePath,
						Duration = 0
					};
					ShowViewModel<ContestTipViewModel>(param);
					OmgGoogleAnalyticsService.Instance.LogChallengeEvent("View_Enter_webview", _contest.Title);
				}
			});
		}
	}

	public ICommand EnterCommand
	{
		get
		{
			return _enterCommand ?? (_enterCommand = new MvxCommand(delegate
			{
				UpdateMainMenuTag(MainMenuTag.Enter);
			}));
		}
	}

	/// <summary>
	/// Checks in order that the selected contest can be entered and that the player holds ReqKey
	/// keys. Only then does it mark the contest active and leave for the decorate or dress-up
	/// state. No keys are taken in this command, and SubmitCommand checks them again before a
	/// boutique submission.
	/// </summary>
	public ICommand EnterContestCommand
	{
		get
		{
			return _enterContestCommand ?? (_enterContestCommand = new MvxCommand(delegate
			{
				if (_selectedCev != null)
				{
					if (!CanEnterContest)
					{
						ShowAlert(AlertFactory.CreateContestTimeoverAlert());
					}
					else if (ReqKey > base.UserDataService.UserData.UserKey)
					{
						// For example, ReqKey 5 with 2 keys held shows "You need 3 more keys to
						// enter" and 15 gems.
						int num = ReqKey - base.UserDataService.UserData.UserKey;
						NotEnoughKeysMessage = "You need " + num + " more keys to enter";
						GemNeedForKeysMessage = num * 5 + string.Empty;
						ShowNotEnoughKeysAlert = true;
					}
					else
					{
						GameController.Instance.ContestRequirementService.SetActiveContest(_selectedCev.Contest.ContestId);
						GameController.Instance.Log("View: " + Preferences.Instance.GetInt("contest_viewed_" + _selectedCev.Contest.ContestId));
						// Boutique contests go to the decorate state with directGoToSnapshot set.
						// All other contests go to dress-up with the staff character of id 1,
						// after a Tenjin event for the fashion, makeup or daily type.
						if (_selectedCev.IsBoutiqueType)
						{
							TenjinService.SendEvent("Enter_Boutique_Challenge", _selectedCev.Contest.ContestId);
							bool canShowEnterTip = _selectedCev.Contest.CanShowEnterTip;
							StateService.Instance.GoToDecorateState(0, 0, 0, directGoToSnapshot: true, canShowEnterTip);
						}
						else
						{
							if (_selectedCev.Contest.ContestType == "sn_fashion")
							{
								TenjinService.SendEvent("Enter_Fashion_Challenge", _selectedCev.Contest.ContestId);
							}
							else if (_selectedCev.Contest.ContestType == "sn_makeup")
							{
								TenjinService.SendEvent("Enter_Makeup_Challenge", _selectedCev.Contest.ContestId);
							}
							else if (_selectedCev.IsDailyType)
							{
								TenjinService.SendEvent("Enter_Daily_Challenge", _selectedCev.Contest.ContestId);
							}
							StateService.Instance.GoToDressUpContestState(GameController.Instance.CharacterService.GetStaffByCharacterId(1), _selectedCev.Contest.ContestId, _selectedCev.Contest.CanShowEnterTip);
						}
					}
				}
			}));
		}
	}

	public ICommand ShowContestTipCommand
	{
		get
		{
			return _ShowContestTipCommand ?? (_ShowContestTipCommand = new MvxCommand(delegate
			{
				// Shows the vote tip for 3 seconds, and only when the contest allows it. Requires
				// _contest to have been loaded by _getContestRequirements.
				if (_contest.CanShowVoteTip)
				{
					ContestTipViewModel.Parameters param = new ContestTipViewModel.Parameters
					{
						Title = _contest.Title,
						TipImagePath = _contest.TipImagePath,
						Duration = 3
					};
					ShowViewModel<ContestTipViewModel>(param);
				}
			}));
		}
	}

	public ICommand VoteCommand
	{
		get
		{
			return _voteCommand ?? (_voteCommand = new MvxCommand(delegate
			{
				UpdateMainMenuTag(MainMenuTag.Vote);
			}));
		}
	}

	public ICommand BeginVoteCommand
	{
		get
		{
			return _beginVoteCommand ?? (_beginVoteCommand = new MvxCommand(delegate
			{
				// A regular vote clears any cheat flag that a developer action may have set.
				_votByCheat = false;
				BeginVote();
			}));
		}
	}

	public ICommand Vot1Command
	{
		get
		{
			return _vot1Command ?? (_vot1Command = new MvxCommand(delegate
			{
				// The tapped entry is passed as the winner and the other as the loser. Vot2Command
				// swaps the two ids.
				DoVote(_vot1Id, _vot2Id);
			}));
		}
	}

	public ICommand Vot2Command
	{
		get
		{
			return _vot2Command ?? (_vot2Command = new MvxCommand(delegate
			{
				DoVote(_vot2Id, _vot1Id);
			}));
		}
	}

	public ICommand SkipVoteCommand
	{
		get
		{
			return _skipVoteCommand ?? (_skipVoteCommand = new MvxCommand(delegate
			{
				SkipVote(_vot2Id, _vot1Id);
			}));
		}
	}

	public ICommand SendEmailCommand
	{
		get
		{
			return _sendEmailCommand ?? (_sendEmailCommand = new MvxCommand(delegate
			{
				SendEmail();
			}));
		}
	}

	public ICommand ResultCommand
	{
		get
		{
			return _resultCommand ?? (_resultCommand = new MvxCommand(delegate
			{
				ChangeState(ContestViewState.Result);
			}));
		}
	}

	public ICommand BackFromResultCommand
	{
		get
		{
			return _backFromResultCommand ?? (_backFromResultCommand = new MvxCommand(delegate
			{
				ChangeState(ContestViewState.MainMenu);
			}));
		}
	}

	public ICommand AllResultCommand
	{
		get
		{
			return _allResultCommand ?? (_allResultCommand = new MvxCommand(delegate
			{
				ShowResultContest(ResultTag.All);
			}));
		}
	}

	public ICommand JoinedResultCommand
	{
		get
		{
			return _joinedResultCommand ?? (_joinedResultCommand = new MvxCommand(delegate
			{
				// Shows an alert instead of an empty Joined list.
				if (_contestService.JoinedFinishContest.Count == 0)
				{
					ShowAlert(AlertFactory.CreateContestResultNoneJoinedAlert());
				}
				else
				{
					ShowResultContest(ResultTag.Joined);
				}
			}));
		}
	}

	public ICommand CollectCommand
	{
		get
		{
			return _collectCommand ?? (_collectCommand = new MvxCommand(delegate
			{
				CollectReward();
			}));
		}
	}

	public ICommand WinnerCommand
	{
		get
		{
			return _winnerCommand ?? (_winnerCommand = new MvxCommand(delegate
			{
				// Jumps to the All result list with the current contest preselected and scrolled
				// to, provided it is among the finished contests.
				ShowResultContest(ResultTag.All, (_selectedCev != null) ? _selectedCev.Contest : null);
			}));
		}
	}

	public ICommand YourEntryCommand
	{
		get
		{
			return _yourEntryCommand ?? (_yourEntryCommand = new MvxCommand(delegate
			{
				ShowResultContest(ResultTag.Joined, (_selectedCev != null) ? _selectedCev.Contest : null);
			}));
		}
	}

	public ICommand ShowWinnerItemsPanelCommand
	{
		get
		{
			return _showWinnerItemsPanelCommand ?? (_showWinnerItemsPanelCommand = new MvxCommand(delegate
			{
				// The Tenjin event name is built from the displayed rank text and the player's
				// level.
				TenjinService.SendEvent("open_view_contest_winner_items_rank" + _rankStr + "_lv" + base.UserDataService.UserData.UserLevel, 1);
				// Passes the item ids, pose and expression that ShowTopTen resolved from the shown
				// entry's meta string.
				WinnerItemsPanelViewModel.Params param = new WinnerItemsPanelViewModel.Params
				{
					WinnerItemIdList = ItemList,
					PoseId = PoseId,
					ExpressionId = ExpressionId,
					Rank = _rankStr
				};
				ShowViewModel<WinnerItemsPanelViewModel>(param);
			}));
		}
	}

	public ICommand SaveToCommand
	{
		get
		{
			return _saveToCommand ?? (_saveToCommand = new MvxCommand<int>(delegate(int tabIndex)
			{
				// Index 0 matches SaveTo.Device, and other indexes do nothing here. The raw image
				// of the entry currently shown is saved.
				if (tabIndex == 0)
				{
					_contestService.SaveToGallery(_selectedCev.Contest, ResultImageRawData);
					ShowAlert(AlertFactory.CreateContestResultSavedAlert());
				}
			}));
		}
	}

	public ICommand TopLeftCommand
	{
		get
		{
			return _topLeftCommand ?? (_topLeftCommand = new MvxCommand(delegate
			{
				// Stops at the first entry. ShowLeftBtn hides the button at the same bound.
				if (_showIndex > 0)
				{
					_showIndex--;
					ShowTopTen(_showIndex);
				}
			}));
		}
	}

	public ICommand TopRightCommand
	{
		get
		{
			return _topRightCommand ?? (_topRightCommand = new MvxCommand(delegate
			{
				List<ContestService.TopTenData> topTenList = _contestService.GetTopTenList(_selectedCev.Contest);
				// Stops at the last entry of the top-ten list. ShowRightBtn hides the button at
				// the same bound.
				if (_showIndex < topTenList.Count - 1)
				{
					_showIndex++;
					ShowTopTen(_showIndex);
				}
			}));
		}
	}

	/// <summary>
	/// Screen rectangle captured for a boutique snapshot. Its height is 700/800 of the screen
	/// height and its width follows the aspect ratio of BoutiqueSnapshotSize. It is centred
	/// horizontally and offset by 89/800 of the height. For example, a 1024x768 screen with a 4:3
	/// size gives height 672, width 896, x 64 and y 85.44.
	/// </summary>
	public Rect BoutiqueSnapshotRect
	{
		get
		{
			float x = ContestService.BoutiqueSnapshotSize.x;
			float y = ContestService.BoutiqueSnapshotSize.y;
			float num = 700f;
			float num2 = x / y;
			float num3 = (float)Screen.height * (num / 800f);
			float num4 = num3 * num2;
			float x2 = ((float)Screen.width - num4) / 2f;
			float y2 = (float)Screen.height * 89f / 800f;
			return new Rect(x2, y2, num4, num3);
		}
	}

	public ICommand SnapCommand
	{
		get
		{
			return _snapCommand ?? (_snapCommand = new MvxCommand(delegate
			{
				// Set as soon as the capture starts, before its success is known.
				_snapshoted = true;
				// The other cameras are hidden for the capture, so the returned restore action
				// must run on both the success path and the failure path.
				Action restoreCameras = HideAllOtherCameras();
				GameController.Instance.ScreenCapturer.CaptureScreen(BoutiqueSnapshotRect, delegate(Texture2D tex)
				{
					restoreCameras();
					TakenSnapshot(tex);
				}, delegate
				{
					restoreCameras();
					ShowAlert(AlertFactory.Create("Snapshot fail", "Snapshot fail"));
				});
			}));
		}
	}

	/// <summary>
	/// Disables every camera except the screen capturer's and gives the capturer's camera a solid,
	/// fully transparent clear colour, recording the previous settings. Returns a closure that puts
	/// back each other camera's enabled flag and the capturer's clear flags and background. The
	/// capturer camera's own enabled flag is recorded but never changed.
	/// </summary>
	private Action HideAllOtherCameras()
	{
		Camera currentCamera = GameController.Instance.ScreenCapturer.GetComponent<Camera>();
		Dictionary<Camera, bool> enableStates = new Dictionary<Camera, bool>();
		CameraClearFlags clearFlags = CameraClearFlags.Color;
		Color backgroundColor = new Color(0f, 0f, 0f, 1f);
		Camera[] allCameras = Camera.allCameras;
		foreach (Camera cam in allCameras)
		{
			if (cam != currentCamera)
			{
				enableStates[cam] = cam.enabled;
				cam.enabled = false;
			}
			else
			{
				enableStates[cam] = cam.enabled;
				clearFlags = cam.clearFlags;
				backgroundColor = cam.backgroundColor;
				cam.clearFlags = CameraClearFlags.Color;
				cam.backgroundColor = new Color(0f, 0f, 0f, 0f);
			}
		}
		return delegate
		{
			foreach (KeyValuePair<Camera, bool> item in enableStates)
			{
				Camera key = item.Key;
				if (key != currentCamera)
				{
					key.enabled = item.Value;
				}
				else
				{
					key.clearFlags = clearFlags;
					key.backgroundColor = backgroundColor;
				}
			}
		};
	}

	public ICommand SnapCancelCommand
	{
		get
		{
			return _snapCancelCommand ?? (_snapCancelCommand = new MvxCommand(delegate
			{
				RemoveSnapshotTexture();
			}));
		}
	}

	public ICommand SubmitCommand
	{
		get
		{
			return _submitCommand ?? (_submitCommand = new MvxCommand(delegate
			{
				// Needs a snapshot, a selected contest and enough keys for it before anything is
				// sent.
				if (!_snapshoted)
				{
					ShowAlert(AlertFactory.CreateContestNoSnapShotAlert());
				}
				else if (_selectedCev == null || !base.UserDataService.CanSpendKey(ReqKey))
				{
					ShowAlert(AlertFactory.CreateContestKeyNotEnoughAlert());
				}
				else
				{
					// Quest progress is recorded before the submission request.
					GameController.Instance.QuestService.EnterContest(_selectedCev.Contest);
					// Loading is shown only when the service accepted the request.
					// FinishSubmitSnapshot then reports the outcome.
					if (_contestService.SubmitSnapshot(_selectedCev.Contest, SnapshotTex, isForInstagram: false, FinishSubmitSnapshot))
					{
						ChangeState(ContestViewState.Loading);
					}
				}
			}));
		}
	}

	public ICommand ReadyForSubmitCommand
	{
		get
		{
			return _readyForSubmitCommand ?? (_readyForSubmitCommand = new MvxCommand(delegate
			{
				ShowSubmitConfirm = true;
			}));
		}
	}

	public ICommand SubmitNotCommand
	{
		get
		{
			return _submitNotCommand ?? (_submitNotCommand = new MvxCommand(delegate
			{
				ShowSubmitConfirm = false;
			}));
		}
	}

	public ICommand SnapshotBackCommand
	{
		get
		{
			return _snapshotBackCommand ?? (_snapshotBackCommand = new MvxCommand(delegate
			{
				StateService.Instance.GoToNormalState();
			}));
		}
	}

	public ICommand SwitchOnPreviewCommand
	{
		get
		{
			return _switchOnPreviewCommand ?? (_switchOnPreviewCommand = new MvxCommand(delegate
			{
				PreviewInResult = true;
			}));
		}
	}

	public ICommand ShowMetaCommand
	{
		get
		{
			return _showMetaCommand ?? (_showMetaCommand = new MvxCommand(delegate
			{
				// Hidden toggle: every fifth tap flips ShowMetaInResult.
				pressedCount++;
				if (pressedCount == 5)
				{
					ShowMetaInResult = !ShowMetaInResult;
					pressedCount = 0;
				}
			}));
		}
	}

	public ICommand SwitchOffPreviewCommand
	{
		get
		{
			return _switchOffPreviewCommand ?? (_switchOffPreviewCommand = new MvxCommand(delegate
			{
				PreviewInResult = false;
			}));
		}
	}

	public ICommand GoToDecorateCommand
	{
		get
		{
			return _goToDecorateCommand ?? (_goToDecorateCommand = new MvxCommand(delegate
			{
				StateService.Instance.GoToDecorateState();
			}));
		}
	}

	public ICommand VoteRewardOkCommand
	{
		get
		{
			return _voteRewardOkCommand ?? (_voteRewardOkCommand = new MvxCommand(delegate
			{
				ShowVoteReward = false;
				// A contest that finished during voting makes the whole screen reload from the
				// server. Otherwise the player returns to the main menu.
				if (_needRefresh)
				{
					OnEnter();
				}
				else
				{
					ChangeState(ContestViewState.MainMenu);
				}
				GameController.Instance.SoundService.PlaySoundEffect("CollectMoney");
			}));
		}
	}

	public string NotEnoughKeysMessage
	{
		get
		{
			return _notEnoughKeysMessage;
		}
		set
		{
			_notEnoughKeysMessage = value;
			this.RaisePropertyChanged(() => NotEnoughKeysMessage);
		}
	}

	public string GemNeedForKeysMessage
	{
		get
		{
			return _gemNeedForKeysMessage;
		}
		set
		{
			_gemNeedForKeysMessage = value;
			this.RaisePropertyChanged(() => GemNeedForKeysMessage);
		}
	}

	public string KeyRemain
	{
		get
		{
			return _keyRemain;
		}
		set
		{
			_keyRemain = value;
			this.RaisePropertyChanged(() => KeyRemain);
		}
	}

	public bool StateChange
	{
		get
		{
			return _stateChange;
		}
		set
		{
			_stateChange = value;
			this.RaisePropertyChanged(() => StateChange);
		}
	}

	/// <summary>
	/// The getter always returns false. The setter and the countdown coroutine raise a change only
	/// to make the view refresh its timer text.
	/// </summary>
	public bool UpdateEnterButtonTimerText
	{
		get
		{
			return false;
		}
		set
		{
			this.RaisePropertyChanged(() => UpdateEnterButtonTimerText);
		}
	}

	public bool IsJoinedContestInTopTen
	{
		get
		{
			return _isJoinedContestInTopTen;
		}
		set
		{
			_isJoinedContestInTopTen = value;
			this.RaisePropertyChanged(() => IsJoinedContestInTopTen);
		}
	}

	public bool IsShowBuyWinnerItemsButton
	{
		get
		{
			return _isShowBuyWinnerItemsButton;
		}
		set
		{
			_isShowBuyWinnerItemsButton = value;
			this.RaisePropertyChanged(() => IsShowBuyWinnerItemsButton);
		}
	}

	public ContestViewState State => _state;

	/// <summary>
	/// Runs the leave hook of the current state, stores the new state, runs its enter hook and then
	/// raises StateChange. An enter hook may call ChangeState again, as OnEnterMainMenu does for
	/// SnapshotBoutique; that inner call runs fully before the outer call raises StateChange.
	/// Changing to the same state runs its leave and enter hooks again.
	/// </summary>
	private void ChangeState(ContestViewState state)
	{
		if (state == ContestViewState.Result && _contestService.JoinedFinishContest.Count == 0)
		{
		}
		switch (_state)
		{
		case ContestViewState.MainMenu:
			OnLeaveMainMenu();
			break;
		case ContestViewState.Vote:
			OnLeaveVote();
			break;
		case ContestViewState.Result:
			OnLeaveResult();
			break;
		case ContestViewState.Loading:
			OnLeaveLoading();
			break;
		case ContestViewState.SnapshotBoutique:
			OnLeaveSnapshotBoutique();
			break;
		}
		_state = state;
		switch (_state)
		{
		case ContestViewState.MainMenu:
			OnEnterMainMenu();
			break;
		case ContestViewState.Vote:
			OnEnterVote();
			break;
		case ContestViewState.Result:
			OnEnterResult();
			break;
		case ContestViewState.Loading:
			OnEnterLoading();
			break;
		case ContestViewState.SnapshotBoutique:
			OnEnterSnapshotBoutique();
			break;
		}
		StateChange = true;
	}

	public MainMenuTag MainTag
	{
		get
		{
			return _mainTag;
		}
		set
		{
			_mainTag = value;
			this.RaisePropertyChanged(() => MainTag);
		}
	}

	public ObservableCollection<ContestElementViewModel> MainMenuContestList
	{
		get
		{
			return _mainMenuContestList;
		}
		set
		{
			_mainMenuContestList = value;
			this.RaisePropertyChanged(() => MainMenuContestList);
		}
	}

	public string MoodboardTextureName
	{
		get
		{
			return _moodboardTextureName;
		}
		set
		{
			if (_moodboardTextureName != value)
			{
				_moodboardTextureName = value;
				this.RaisePropertyChanged(() => MoodboardTextureName);
			}
		}
	}

	public bool showRequirementPreviewPan
	{
		get
		{
			return _showRequirementPreviewPan;
		}
		set
		{
			_showRequirementPreviewPan = value;
			this.RaisePropertyChanged(() => showRequirementPreviewPan);
		}
	}

	public bool ShowNotEnoughKeysAlert
	{
		get
		{
			return _showNotEnoughKeysAlert;
		}
		set
		{
			_showNotEnoughKeysAlert = value;
			this.RaisePropertyChanged(() => ShowNotEnoughKeysAlert);
		}
	}

	public bool ShowLandScapeEntryView
	{
		get
		{
			return _showLandScapeEntryView;
		}
		set
		{
			_showLandScapeEntryView = value;
			this.RaisePropertyChanged(() => ShowLandScapeEntryView);
		}
	}

	public bool ShowPortraitEntryView
	{
		get
		{
			return _showPortraitEntryView;
		}
		set
		{
			_showPortraitEntryView = value;
			this.RaisePropertyChanged(() => ShowPortraitEntryView);
		}
	}

	public Texture2D ViewEntryTexture
	{
		get
		{
			return _viewEntryTexture;
		}
		set
		{
			if (_viewEntryTexture != value)
			{
				_viewEntryTexture = value;
				this.RaisePropertyChanged(() => ViewEntryTexture);
			}
		}
	}

	public string ViewEntryContestTitle
	{
		get
		{
			return _viewEntryContestTitle;
		}
		set
		{
			if (_viewEntryContestTitle != value)
			{
				_viewEntryContestTitle = value;
				this.RaisePropertyChanged(() => ViewEntryContestTitle);
			}
		}
	}

	public ICommand ShowViewEntryCommand
	{
		get
		{
			return _showViewEntryCommand ?? (_showViewEntryCommand = new MvxCommand(delegate
			{
				// Boutique contests show the entry in landscape and all others in portrait. The
				// image loaded is the player's submitted entry, taken from the user contest
				// dictionary.
				if (_selectedCev.Contest.ContestType == "sn_boutique")
				{
					ShowLandScapeEntryView = true;
				}
				else
				{
					ShowPortraitEntryView = true;
				}
				if (_selectedCev.Contest != null)
				{
					ViewEntryContestTitle = _selectedCev.Contest.Title;
					GameController.Instance.ContestService.UserContestDictionary.TryGetValue(_selectedCev.Contest.ContestId, out var value);
					if (value != null)
					{
						WWWTextureLoader.Instance.Load(value.SubmittedPath, delegate(Texture2D texture)
						{
							ViewEntryTexture = texture;
						});
					}
				}
			}));
		}
	}

	public ICommand CloseLandScapeEntryViewCommand
	{
		get
		{
			return _closeLandScapeEntryViewCommand ?? (_closeLandScapeEntryViewCommand = new MvxCommand(delegate
			{
				ShowLandScapeEntryView = false;
				// Closing unloads the texture loaded for this entry and clears the bound texture
				// and title.
				if (_selectedCev.Contest != null)
				{
					GameController.Instance.ContestService.UserContestDictionary.TryGetValue(_selectedCev.Contest.ContestId, out var value);
					if (value != null && WWWTextureLoader.Instance != null)
					{
						WWWTextureLoader.Instance.Unload(value.SubmittedPath);
					}
				}
				ViewEntryTexture = null;
				ViewEntryContestTitle = string.Empty;
			}));
		}
	}

	public ICommand ClosePortraitEntryViewCommand
	{
		get
		{
			return _closePortraitEntryViewCommand ?? (_closePortraitEntryViewCommand = new MvxCommand(delegate
			{
				ShowPortraitEntryView = false;
				if (_selectedCev.Contest != null)
				{
					GameController.Instance.ContestService.UserContestDictionary.TryGetValue(_selectedCev.Contest.ContestId, out var value);
					if (value != null && WWWTextureLoader.Instance != null)
					{
						WWWTextureLoader.Instance.Unload(value.SubmittedPath);
					}
				}
				ViewEntryTexture = null;
				ViewEntryContestTitle = string.Empty;
			}));
		}
	}

	public string RewardBgTextureName
	{
		get
		{
			return _rewardBgTextureName;
		}
		set
		{
			if (_rewardBgTextureName != value)
			{
				_rewardBgTextureName = value;
				this.RaisePropertyChanged(() => RewardBgTextureName);
			}
		}
	}

	public string MainMenuRewardGreatTextureName
	{
		get
		{
			return _mainMenuRewardGreatTextureName;
		}
		set
		{
			if (_mainMenuRewardGreatTextureName != value)
			{
				_mainMenuRewardGreatTextureName = value;
				this.RaisePropertyChanged(() => MainMenuRewardGreatTextureName);
			}
		}
	}

	public string ResultCountStr
	{
		get
		{
			return _resultCountStr;
		}
		set
		{
			_resultCountStr = value;
			this.RaisePropertyChanged(() => ResultCountStr);
		}
	}

	public string CanEnterCountStr
	{
		get
		{
			return _canEnterCountStr;
		}
		set
		{
			_canEnterCountStr = value;
			this.RaisePropertyChanged(() => CanEnterCountStr);
		}
	}

	public string ContestDetail
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.Contest.Detail;
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// Reads _selectedCev directly, so it is only valid while a contest is selected. The same
	/// applies to ShowEarlyVotingLabel.
	/// </summary>
	public bool ShowFinalRoundLabel
	{
		get
		{
			return _selectedCev.InVotingFinalRound;
		}
	}

	public bool ShowEarlyVotingLabel
	{
		get
		{
			return _selectedCev.InVotingEarlylRound;
		}
	}

	/// <summary>
	/// Reading this property rebuilds the requirement preview Collection for the selected contest
	/// as a side effect. It returns 1 when a contest is selected and 0 otherwise.
	/// </summary>
	public int ContestPreviewRequirement
	{
		get
		{
			if (_selectedCev != null)
			{
				_getContestRequirements(_selectedCev.Contest.ContestId);
			}
			return (_selectedCev == null) ? 0 : 1;
		}
	}

	public string ContestTitle
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.Contest.Title;
			}
			return string.Empty;
		}
	}

	public string ContestVoteDescription
	{
		get
		{
			if (_selectedCev != null)
			{
				return (!string.IsNullOrEmpty(_selectedCev.Contest.VoteDescription)) ? _selectedCev.Contest.VoteDescription : string.Empty;
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// Position of the contest in the main menu list. It returns 0 when the contest is absent, so
	/// an unknown id scrolls to the top.
	/// </summary>
	private int GetIndex(int contestId = 0)
	{
		for (int i = 0; i < _mainMenuContestList.Count; i++)
		{
			if (_mainMenuContestList[i].Contest.ContestId == contestId)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// With a shortcut contest from OnEnter, it opens the Enter tab, selects that contest, loads
	/// its requirements and scrolls to it. Otherwise it opens the Vote tab at the top. It then
	/// updates the enter badge, hooks the status bar popup, and either logs the screen or moves on
	/// to SnapshotBoutique when DirectGoToSnapshot is set.
	/// </summary>
	private void OnEnterMainMenu()
	{
		if (_shortCutContestId > 0)
		{
			UpdateMainMenuTag(MainMenuTag.Enter);
			ContestElementViewModel contestElementViewModel = _mainMenuContestList.Where((ContestElementViewModel x) => x.Contest.ContestId == _shortCutContestId).FirstOrDefault();
			if (contestElementViewModel != null)
			{
				SelectedContest(contestElementViewModel);
				_getContestRequirements(_shortCutContestId);
				GotoIndex = GetIndex(_shortCutContestId);
				if (DirectGoToSnapshot)
				{
					ChangeState(ContestViewState.SnapshotBoutique);
				}
			}
			// The shortcut applies only once per OnEnter.
			_shortCutContestId = 0;
		}
		else
		{
			UpdateMainMenuTag(MainMenuTag.Vote);
			GotoIndex = 0;
		}
		// A null badge string hides the count, and any positive count is shown as text.
		if (_contestService.GetCanEnterCount() > 0)
		{
			CanEnterCountStr = _contestService.GetCanEnterCount().ToString();
		}
		else
		{
			CanEnterCountStr = null;
		}
		GameController.Instance.StatusBarViewModel.OnOpenPopup -= OnOpenPopup;
		GameController.Instance.StatusBarViewModel.OnOpenPopup += OnOpenPopup;
		GameController.Instance.StatusBarViewModel.SetStatus(StatusBarViewModel.StatusBarType.White);
		if (!DirectGoToSnapshot)
		{
			OmgGoogleAnalyticsService.Instance.LogScreen("ContestMainTab");
		}
		else
		{
			ChangeState(ContestViewState.SnapshotBoutique);
		}
		// Cleared so that later returns to the main menu do not jump to the snapshot again.
		DirectGoToSnapshot = false;
	}

	/// <summary>
	/// Rebuilds MainMenuContestList for a tab and keeps the previously selected contest selected by
	/// id. It starts the countdown coroutine if needed and warns when the tab has nothing to show.
	/// </summary>
	private void UpdateMainMenuTag(MainMenuTag tag)
	{
		MainTag = tag;
		List<Contest> list;
		if (MainTag == MainMenuTag.Enter)
		{
			// Enter order is daily contests first, then contests unlocked for the player's level
			// before locked ones, then the soonest to end. For example, a locked daily contest
			// sorts before an unlocked fashion contest, because the daily test comes first.
			list = (from x in _contestService.GetEnterList()
				orderby x.ContestType != "sn_daily", base.UserDataService.UserData.UserLevel >= x.UnlockLevel descending, x.EndTimestamp
				select x).ToList();
		}
		else
		{
			// Vote order puts the contests with the lowest AverageVotedCount first.
			list = (from x in _contestService.GetVoteList()
				orderby x.AverageVotedCount
				select x).ToList();
		}
		List<ContestElementViewModel> list2 = new List<ContestElementViewModel>();
		int num = 0;
		// The selection is remembered by id and its requirements are reloaded. It is then cleared
		// so it can be rebound to the matching new row.
		if (_selectedCev != null)
		{
			num = _selectedCev.Contest.ContestId;
			_getContestRequirements(num);
			_selectedCev = null;
		}
		int serverTime = _contestService.ServerTime;
		int num2 = 0;
		int num3 = 0;
		bool flag = false;
		// Developer cheat contests are appended after sorting, in either tab.
		if (_contestService.CheatContestList.Count > 0)
		{
			list.AddRange(_contestService.CheatContestList);
		}
		foreach (Contest item in list)
		{
			// The vote tab shows at most 100 boutique and 100 fashion contests, and further ones
			// of that kind are skipped. Other kinds are not capped.
			if (MainTag == MainMenuTag.Vote)
			{
				if (item.IsBoutiqueContest)
				{
					if (num2 >= 100)
					{
						continue;
					}
					num2++;
				}
				if (item.IsFashionContest)
				{
					if (num3 >= 100)
					{
						continue;
					}
					num3++;
				}
			}
			ContestElementViewModel contestElementViewModel = new ContestElementViewModel(item, SelectedContest, CheatSelectedContestInResult);
			contestElementViewModel.IsCheating = false;
			if (MainTag == MainMenuTag.Enter)
			{
				contestElementViewModel.CurrentTab = ContestElementViewModel.ContestTabs.Enter;
				contestElementViewModel.CanEnter = base.UserDataService.UserData.UserLevel >= item.UnlockLevel;
				contestElementViewModel.HasEntered = _contestService.HasJoinContest(item.ContestId);
				// Records that at least one contest was listed in the Enter tab, which decides the
				// no-contest alert at the end.
				flag = true;
			}
			else if (MainTag == MainMenuTag.Vote)
			{
				contestElementViewModel.CurrentTab = ContestElementViewModel.ContestTabs.Vote;
				contestElementViewModel.VoteRewardAmount = _getVotingRewardCoins(item);
				// With the vote limit enabled, every contest after the first two added loses its
				// vote reward unless its final round has started. For example, contests A, B, C
				// and D with only D in its final round leave A, B and D with rewards.
				if (GameController.Instance.IsChallengeLimitVote)
				{
					contestElementViewModel.IsDisableVoteReward = list2.Count >= 2 && !item.FinalRoundStarted;
				}
			}
			contestElementViewModel.UpdateInEnter(serverTime);
			list2.Add(contestElementViewModel);
			if (item.ContestId == num)
			{
				_selectedCev = contestElementViewModel;
			}
			// A show event is sent once per contest id. The ids already sent are tracked in a list
			// the service saves.
			if (MainTag == MainMenuTag.Enter && !_contestService.ContestShowedIdList.Contains(item.ContestId))
			{
				if (item.ContestType == "sn_daily")
				{
					TenjinService.SendEvent("Show_Daily_Challenge", item.ContestId);
				}
				else if (item.ContestType == "sn_boutique")
				{
					TenjinService.SendEvent("Show_Boutique_Challenge", item.ContestId);
				}
				else if (item.ContestType == "sn_fashion")
				{
					TenjinService.SendEvent("Show_Fashion_Challenge", item.ContestId);
				}
				else if (item.ContestType == "sn_makeup")
				{
					TenjinService.SendEvent("Show_Makeup_Challenge", item.ContestId);
				}
				_contestService.AddContestShowedId(item.ContestId);
				_contestService.SaveContestShowedIdList();
			}
		}
		if (MainTag == MainMenuTag.Vote && GameController.Instance.IsChallengeLimitVote)
		{
			// Contests with rewards come first, then those not yet in their final round. OrderBy
			// is stable, so the earlier order holds within each group.
			list2 = list2.OrderBy((ContestElementViewModel x) => x.IsDisableVoteReward).ThenBy((ContestElementViewModel x) => x.Contest.FinalRoundStarted).ToList();
		}
		MainMenuContestList = new ObservableCollection<ContestElementViewModel>(list2);
		// Falls back to the first row, or to no selection at all. SelectedContest(null) still sets
		// ContestSelected.
		if (_selectedCev != null)
		{
			SelectedContest(_selectedCev);
		}
		else if (list2.Count > 0)
		{
			SelectedContest(list2[0]);
		}
		else
		{
			SelectedContest(null);
		}
		// The coroutine ends itself once the state leaves MainMenu.
		if (!_createdCountDown && (MainTag == MainMenuTag.Enter || MainTag == MainMenuTag.Vote))
		{
			UIThreadDispatcher.Instance.ExecuteOnMainThread(CheckProcessCountDown());
		}
		KeyRemain = base.UserDataService.UserData.UserKey + "/" + base.UserDataService.UserData.UserMaxKey;
		UpdateCollectCount();
		this.RaisePropertyChanged(() => TriggerContentChanged);
		// The alerts use a fresh vote list. One fires when there are no contests at all, the other
		// when none has a downloaded background yet.
		if (tag == MainMenuTag.Vote)
		{
			List<Contest> voteList = _contestService.GetVoteList();
			if (voteList.Count == 0)
			{
				ShowAlert(AlertFactory.CreateContestNoVotingAlert());
				return;
			}
			bool isContestBGDownloaded = false;
			foreach (Contest item2 in voteList)
			{
				if (item2.IsContestBGDownloaded)
				{
					isContestBGDownloaded = true;
					break;
				}
			}
			if (!isContestBGDownloaded)
			{
				ShowAlert(AlertFactory.CreateContestDownloadingAlert());
			}
		}
		else if (tag == MainMenuTag.Enter && !flag)
		{
			ShowAlert(AlertFactory.CreateNoContestCanEnter());
		}
	}

	/// <summary>
	/// Badge text for uncollected rewards. It is null, which hides the badge, when the count is 0.
	/// </summary>
	private void UpdateCollectCount()
	{
		int uncollectedConestCount = _contestService.GetUncollectedConestCount();
		if (uncollectedConestCount == 0)
		{
			ResultCountStr = null;
		}
		else
		{
			ResultCountStr = uncollectedConestCount.ToString();
		}
	}

	/// <summary>
	/// Coroutine that, every second, updates the timers of all rows in the active tab using server
	/// time. It loops only while the state is MainMenu, and clears _createdCountDown on exit so a
	/// later main menu can start it again.
	/// </summary>
	private IEnumerator CheckProcessCountDown()
	{
		_createdCountDown = true;
		while (_state == ContestViewState.MainMenu)
		{
			if (MainTag == MainMenuTag.Enter)
			{
				int now = _contestService.ServerTime;
				foreach (ContestElementViewModel item in MainMenuContestList)
				{
					item.UpdateInEnter(now);
				}
				// Only a selection the player has already entered needs the enter button timer
				// text refreshed.
				if (_selectedCev != null && ContestState == ContestStateIndex.AlreadySubmit)
				{
					this.RaisePropertyChanged(() => UpdateEnterButtonTimerText);
				}
			}
			else if (MainTag == MainMenuTag.Vote)
			{
				int now2 = _contestService.ServerTime;
				foreach (ContestElementViewModel item2 in MainMenuContestList)
				{
					item2.UpdateInVote(now2);
				}
			}
			yield return new ContinueAfterSeconds(1f);
		}
		_createdCountDown = false;
	}

	private void OnLeaveMainMenu()
	{
	}

	public bool ContestSelected
	{
		get
		{
			return _contestSelected;
		}
		set
		{
			_contestSelected = value;
			this.RaisePropertyChanged(() => ContestSelected);
		}
	}

	public string RewardParticipantType
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.Contest.RewardParticipantType;
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// Scales the contest's participant reward to the player's level through the contest service.
	/// </summary>
	public int RewardParticipantValue
	{
		get
		{
			if (_selectedCev != null)
			{
				return GameController.Instance.ContestService.GetParticipantRewardBasedOnLevel(_selectedCev.Contest.RewardParticipantValue);
			}
			return 0;
		}
	}

	public string RewardGoodType
	{
		get
		{
			if (_selectedCev != null)
			{
				// Outside the Joined result view the good reward type is always shown. Inside that
				// view it is shown only when the service allows the good reward for this contest.
				if (State != ContestViewState.Result || ResultNowTag != ResultTag.Joined)
				{
					return _selectedCev.Contest.RewardGoodType;
				}
				if (_contestService.CanShowGoodGreatRewardInResult(_selectedCev.Contest, 0))
				{
					return _selectedCev.Contest.RewardGoodType;
				}
			}
			return string.Empty;
		}
	}

	public int RewardGoodValue
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.Contest.RewardGoodValue;
			}
			return 0;
		}
	}

	/// <summary>
	/// Gems earned by the player's entry. The rank tiers are tested from high to low, and only a
	/// rank outside all tiers falls back to the score test. For example, with TopHigh 1, TopMid 3
	/// and TopLow 10, rank 2 gives TopMidGems. Rank 15 with a score of at least GoodResultPercent
	/// gives RewardGoodValue, and anything else gives 0.
	/// </summary>
	public int UserResultRewardValue
	{
		get
		{
			if (_selectedCev != null)
			{
				UserContest userContest = _contestService.GetUserContest(_selectedCev.Contest.ContestId);
				Contest contest = _selectedCev.Contest;
				if (userContest != null)
				{
					int score = ContestService.GetScore(userContest.Ranking, userContest.TotalUser, contest.BasePercent);
					if (userContest.Ranking <= contest.TopHighValue)
					{
						return contest.TopHighGems;
					}
					if (userContest.Ranking <= contest.TopMidValue)
					{
						return contest.TopMidGems;
					}
					if (userContest.Ranking <= contest.TopLowValue)
					{
						return contest.TopLowGems;
					}
					if (score >= contest.GoodResultPercent)
					{
						return contest.RewardGoodValue;
					}
				}
			}
			return 0;
		}
	}

	public int TopLowGems
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.Contest.TopLowGems;
			}
			return 0;
		}
	}

	public int TopMidGems
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.Contest.TopMidGems;
			}
			return 0;
		}
	}

	public int TopHighGems
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.Contest.TopHighGems;
			}
			return 0;
		}
	}

	public int TopLow
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.Contest.TopLowValue;
			}
			return 0;
		}
	}

	public int TopMid
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.Contest.TopMidValue;
			}
			return 0;
		}
	}

	public int TopHigh
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.Contest.TopHighValue;
			}
			return 0;
		}
	}

	/// <summary>
	/// Keys needed to enter the selected contest, or 0 with no selection.
	/// </summary>
	public int ReqKey
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.Contest.ReqKey;
			}
			return 0;
		}
	}

	public int BasePercentage
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.Contest.BasePercent;
			}
			return 0;
		}
	}

	public int ParticipantPercentage
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.Contest.ParticipantResultPercent;
			}
			return 0;
		}
	}

	public int GoodPercentage
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.Contest.GoodResultPercent;
			}
			return 0;
		}
	}

	public int GreatPercentage
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.Contest.GreatResultPercent;
			}
			return 0;
		}
	}

	/// <summary>
	/// Coins that the next finished vote session on the selected contest would pay, computed by
	/// _getVotingRewardCoins.
	/// </summary>
	public int VoteRewardCoins
	{
		get
		{
			if (_selectedCev != null)
			{
				return GetVotingRewardCoins();
			}
			return 0;
		}
	}

	public int VoteRewardKey
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.Contest.RewardKey;
			}
			return 0;
		}
	}

	public string RewardItemName
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.Contest.RewardItemName;
			}
			return "Error";
		}
	}

	/// <summary>
	/// Maps the row's own state to the screen's state. During Enter, a player level below
	/// UnlockLevel gives Locked, an existing entry gives AlreadySubmit, and otherwise
	/// CanFirstTimeEnter. Without a selection, or for any other row state, it is None.
	/// </summary>
	public ContestStateIndex ContestState
	{
		get
		{
			if (_selectedCev != null)
			{
				if (_selectedCev.ContestNowState == ContestElementViewModel.ContestState.NotStart)
				{
					return ContestStateIndex.CommingSoon;
				}
				if (_selectedCev.ContestNowState == ContestElementViewModel.ContestState.Enter)
				{
					if (_selectedCev.Contest.UnlockLevel > base.UserDataService.UserData.UserLevel)
					{
						return ContestStateIndex.Locked;
					}
					if (_contestService.HasJoinContest(_selectedCev.Contest.ContestId))
					{
						return ContestStateIndex.AlreadySubmit;
					}
					return ContestStateIndex.CanFirstTimeEnter;
				}
				if (_selectedCev.ContestNowState == ContestElementViewModel.ContestState.Voting)
				{
					return ContestStateIndex.IsVoting;
				}
				if (_selectedCev.ContestNowState == ContestElementViewModel.ContestState.Finished)
				{
					return ContestStateIndex.Finished;
				}
			}
			return ContestStateIndex.None;
		}
	}

	/// <summary>
	/// True for both a first entry and a re-entry. EnterContestCommand relies on this.
	/// </summary>
	public bool CanEnterContest
	{
		get
		{
			if (ContestState != ContestStateIndex.CanFirstTimeEnter)
			{
				return ContestState == ContestStateIndex.AlreadySubmit;
			}
			return true;
		}
	}

	public int SelectedContestUnlockLevel
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.Contest.UnlockLevel;
			}
			return 0;
		}
	}

	public bool CanVote
	{
		get
		{
			if (ContestState == ContestStateIndex.IsVoting)
			{
				return _selectedCev != null;
			}
			return false;
		}
	}

	/// <summary>
	/// Main menu selection handler passed to each row. It moves the IsSelected highlight, loads the
	/// contest's moodboard and reward images, and counts the first view. On the Enter tab it also
	/// sends a once-per-contest Tenjin event.
	/// </summary>
	private void SelectedContest(ContestElementViewModel c)
	{
		if (_selectedCev != null)
		{
			_selectedCev.IsSelected = false;
		}
		_selectedCev = c;
		if (_selectedCev != null)
		{
			_selectedCev.IsSelected = true;
			MoodboardTextureName = _selectedCev.Contest.MoodboardPath;
			RewardBgTextureName = _selectedCev.Contest.RewardItemBgPath;
			// The great reward thumbnail is shown only once its item bundle exists locally.
			// Otherwise it is set to null.
			if (_selectedCev.Contest.RewardGreatType == "item")
			{
				Item item = base.UserDataService.GetItem(_selectedCev.Contest.RewardGreatValue);
				if (item != null)
				{
					if (_isRewardItemDownloaded(_selectedCev.Contest))
					{
						MainMenuRewardGreatTextureName = item.Thumbnail;
					}
					else
					{
						MainMenuRewardGreatTextureName = null;
					}
				}
			}
			// The first view of a contest raises the view stat and stores the game time, which
			// FinishSubmitSnapshot later reads.
			if (!_selectedCev.Contest.IsViewed)
			{
				base.UserDataService.UserStatLogger.TotalShowsViewed++;
				_selectedCev.Contest.FirstViewGameTime = (int)base.UserDataService.UserData.GameTime;
			}
			// Hides the key reward for rows whose vote reward was disabled by the vote limit.
			ShowVoteKeyReward = !_selectedCev.IsDisableVoteReward;
			if (MainTag == MainMenuTag.Enter && !_contestService.ContestSelectedIdList.Contains(_selectedCev.Contest.ContestId))
			{
				if (_selectedCev.Contest.ContestType == "sn_daily")
				{
					TenjinService.SendEvent("Select_Daily_Challenge", _selectedCev.Contest.ContestId);
				}
				else if (_selectedCev.Contest.ContestType == "sn_boutique")
				{
					TenjinService.SendEvent("Select_Boutique_Challenge", _selectedCev.Contest.ContestId);
				}
				else if (_selectedCev.Contest.ContestType == "sn_fashion")
				{
					TenjinService.SendEvent("Select_Fashion_Challenge", _selectedCev.Contest.ContestId);
				}
				else if (_selectedCev.Contest.ContestType == "sn_makeup")
				{
					TenjinService.SendEvent("Select_Makeup_Challenge", _selectedCev.Contest.ContestId);
				}
				_contestService.AddContestSelectedId(_selectedCev.Contest.ContestId);
				_contestService.SaveContestSelectedIdList();
			}
		}
		else
		{
			MoodboardTextureName = string.Empty;
			MainMenuRewardGreatTextureName = string.Empty;
		}
		ContestSelected = true;
	}

	public byte[] Vot1RawData
	{
		get
		{
			return _vot1RawData;
		}
		set
		{
			_vot1RawData = value;
			this.RaisePropertyChanged(() => Vot1RawData);
		}
	}

	public byte[] Vot2RawData
	{
		get
		{
			return _vot2RawData;
		}
		set
		{
			_vot2RawData = value;
			this.RaisePropertyChanged(() => Vot2RawData);
		}
	}

	public bool IsFashionContest
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.IsFashionType;
			}
			return false;
		}
	}

	public bool IsBoutiqueContest
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.IsBoutiqueType;
			}
			return false;
		}
	}

	public bool IsMakeupContest
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.IsMakeupType;
			}
			return false;
		}
	}

	public bool IsDailyContest
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.IsDailyType;
			}
			return false;
		}
	}

	/// <summary>
	/// Logs voting analytics only while _votedCount equals the randomly chosen _demoVote. The event
	/// names follow the contest type, tested in the order fashion, boutique, makeup, daily.
	/// </summary>
	private void OnEnterVote()
	{
		if (!IsDemoVote)
		{
			return;
		}
		OmgGoogleAnalyticsService.Instance.LogScreen("ContestVoting");
		OmgGoogleAnalyticsService.Instance.LogGameActionEvent("Vote_Challenge", base.UserDataService.UserData.UserLevel);
		if (IsFashionContest)
		{
			TenjinService.SendEvent("Vote_Fashion_Challenge", _selectedCev.Contest.ContestId);
			OmgGoogleAnalyticsService.Instance.LogEvent("Challenge", "Vote_Fashion", _selectedCev.Contest.Title, 1L);
			OmgGoogleAnalyticsService.Instance.LogRetentionModel("Voted_Fashion_Challange");
		}
		else if (IsBoutiqueContest)
		{
			TenjinService.SendEvent("Vote_Boutique_Challenge", _selectedCev.Contest.ContestId);
			OmgGoogleAnalyticsService.Instance.LogEvent("Challenge", "Vote_Boutique", _selectedCev.Contest.Title, 1L);
			OmgGoogleAnalyticsService.Instance.LogRetentionModel("Voted_Boutique_Challange");
		}
		else if (IsMakeupContest)
		{
			TenjinService.SendEvent("Vote_Makeup_Challenge", _selectedCev.Contest.ContestId);
			OmgGoogleAnalyticsService.Instance.LogEvent("Challenge", "Vote_Makeup", _selectedCev.Contest.Title, 1L);
			OmgGoogleAnalyticsService.Instance.LogRetentionModel("Voted_Makeup_Challange");
		}
		else if (IsDailyContest)
		{
			TenjinService.SendEvent("Vote_Daily_Challenge", _selectedCev.Contest.ContestId);
			OmgGoogleAnalyticsService.Instance.LogEvent("Challenge", "Vote_Daily", _selectedCev.Contest.Title, 1L);
			OmgGoogleAnalyticsService.Instance.LogRetentionModel("Voted_Daily_Challange");
		}
	}

	/// <summary>
	/// For example, with MaxVotedCount 5, BeginVote picks a value from 0 to 4, because Unity's
	/// integer Random.Range excludes the maximum. A pick of 2 makes the third vote the demo vote.
	/// </summary>
	private bool IsDemoVote => _votedCount == _demoVote;

	public int VotedCount => _votedCount;

	public bool HasSeenThemeReminder
	{
		get
		{
			return _hasSeenThemeReminder;
		}
		set
		{
			_hasSeenThemeReminder = value;
		}
	}

	/// <summary>
	/// Votes allowed per player in one session on the selected contest, or 0 with no selection.
	/// </summary>
	public int MaxVotedCount
	{
		get
		{
			if (_selectedCev != null)
			{
				return _selectedCev.Contest.MaxVotingPerPlayer;
			}
			return 0;
		}
	}

	/// <summary>
	/// Starts a vote session: it resets the counter, picks the demo vote, clears the theme reminder
	/// and requests the first pair.
	/// </summary>
	private void BeginVote()
	{
		_votedCount = 0;
		_demoVote = UnityEngine.Random.Range(0, MaxVotedCount);
		HasSeenThemeReminder = false;
		GetVotingList();
	}

	/// <summary>
	/// Images that arrive after the pair is shown are matched to a slot by record id. Data for any
	/// other id is ignored.
	/// </summary>
	private void ImageReadyCallback(int recordId, byte[] imagedata)
	{
		if (recordId == _vot1Id)
		{
			Vot1RawData = imagedata;
		}
		else if (recordId == _vot2Id)
		{
			Vot2RawData = imagedata;
		}
	}

	/// <summary>
	/// Shows Loading and asks for the next pair for the selected contest, which GoToVoting
	/// receives. Error codes 0 and 2 get their own alerts. Every other code gets a network alert
	/// that returns to the main menu, and codes other than 0, 2 and 6 are also logged.
	/// </summary>
	private void GetVotingList(bool inNextVote = false)
	{
		ChangeState(ContestViewState.Loading);
		_contestService.GetVotingList(_selectedCev.Contest, GoToVoting, delegate(int errorCode)
		{
			if (errorCode == 0)
			{
				ShowAlert(AlertFactory.CreateContestVoteNotReadyAlert(), delegate
				{
					ChangeState(ContestViewState.MainMenu);
				}, delegate
				{
					ChangeState(ContestViewState.MainMenu);
				});
			}
			else if (errorCode == 2)
			{
				ShowAlert(AlertFactory.CreateContestVoteCompletedAlert(), delegate
				{
					// When the session ends partway through, the Vote state is re-entered so that
					// GetFinalVotingReward can show the reward.
					if (inNextVote)
					{
						ChangeState(ContestViewState.Vote);
						GetFinalVotingReward();
					}
					else
					{
						ChangeState(ContestViewState.MainMenu);
					}
				});
			}
			else if (errorCode == 6)
			{
				ShowAlert(AlertFactory.CreateNetworkProblemAlert(errorCode.ToString()), delegate
				{
					ChangeState(ContestViewState.MainMenu);
				}, delegate
				{
					ChangeState(ContestViewState.MainMenu);
				});
			}
			else
			{
				ShowAlert(AlertFactory.CreateNetworkProblemAlert(errorCode.ToString()), delegate
				{
					ChangeState(ContestViewState.MainMenu);
				}, delegate
				{
					ChangeState(ContestViewState.MainMenu);
				});
				OmgGoogleAnalyticsService.Instance.LogChallengeErrorEvent("GetVotingListNetworkProblem", errorCode);
			}
		}, delegate
		{
		}, _votByCheat, IsDemoVote, ImageReadyCallback);
	}

	/// <summary>
	/// Stores the pair in the backing fields without notifications, before ChangeState runs, so the
	/// values are in place when StateChange is raised.
	/// </summary>
	private void GoToVoting(int vot1ReordId, byte[] vot1ImageRawData, int vot2ReordId, byte[] vot2ImageRawData)
	{
		_vot1Id = vot1ReordId;
		_vot2Id = vot2ReordId;
		_vot1RawData = vot1ImageRawData;
		_vot2RawData = vot2ImageRawData;
		ChangeState(ContestViewState.Vote);
	}

	/// <summary>
	/// Setting VoteIndex to 0 clears the previous result display while the vote is sent. FinishVote
	/// sets it to 1.
	/// </summary>
	private void DoVote(int winnerRecordId, int loserRecordId)
	{
		VoteIndex = 0;
		_contestService.Vote(_selectedCev.Contest, winnerRecordId, loserRecordId, FinishVote, delegate(int errorCode)
		{
			ShowAlert(AlertFactory.CreateNetworkProblemAlert(errorCode.ToString()), delegate
			{
				ChangeState(ContestViewState.MainMenu);
			}, delegate
			{
				ChangeState(ContestViewState.MainMenu);
			});
			OmgGoogleAnalyticsService.Instance.LogChallengeErrorEvent("VotingNetworkProblem", errorCode);
		}, _votByCheat, IsDemoVote);
	}

	/// <summary>
	/// Works like DoVote, but FinishSkipVote sets VoteIndex to 2 and no scores are shown.
	/// </summary>
	private void SkipVote(int winnerRecordId, int loserRecordId)
	{
		VoteIndex = 0;
		_contestService.SkipVote(_selectedCev.Contest, winnerRecordId, loserRecordId, FinishSkipVote, delegate
		{
			ShowAlert(AlertFactory.CreateNetworkProblemAlert(), delegate
			{
				ChangeState(ContestViewState.MainMenu);
			}, delegate
			{
				ChangeState(ContestViewState.MainMenu);
			});
		}, _votByCheat, IsDemoVote);
	}

	public void SendEmail()
	{
		CustomerService.Instance.SendContestMetaDataEmail(MetaStr);
	}

	/// <summary>
	/// Reads the winner and loser records, whose values arrive as strings. A missing or non-string
	/// value parses to 0. In the final round it shows ranks, otherwise scores, each placed on the
	/// slot where that entry was shown.
	/// </summary>
	private void FinishVote(Hashtable winnerData, Hashtable loserData, bool contestIsFinish)
	{
		int.TryParse(winnerData["record_id"] as string, out var result);
		int.TryParse(winnerData["ratio"] as string, out var result2);
		int.TryParse(winnerData["rank"] as string, out var result3);
		int.TryParse(loserData["record_id"] as string, out var result4);
		int.TryParse(loserData["ratio"] as string, out var result5);
		int.TryParse(loserData["rank"] as string, out var result6);
		if (_selectedCev.InVotingFinalRound)
		{
			if (result == _vot1Id)
			{
				Vote1ResultString = "Rank # " + result3;
				Vote2ResultString = "Rank # " + result6;
			}
			else
			{
				Vote2ResultString = "Rank # " + result3;
				Vote1ResultString = "Rank # " + result6;
			}
		}
		else
		{
			int basePercent = _selectedCev.Contest.BasePercent;
			// The score is BasePercent + (100 - BasePercent) * (100 - ratio) / 100 in integer
			// maths. For example, BasePercent 50 and ratio 20 give 50 + 50 * 80 / 100 = 90%.
			int num = basePercent + (100 - basePercent) * (100 - result2) / 100;
			int num2 = basePercent + (100 - basePercent) * (100 - result5) / 100;
			if (result == _vot1Id)
			{
				Vote1ResultString = "Score " + num + "%";
				Vote2ResultString = "Score " + num2 + "%";
			}
			else
			{
				Vote2ResultString = "Score " + num + "%";
				Vote1ResultString = "Score " + num2 + "%";
			}
		}
		_votedCount++;
		_needRefresh = contestIsFinish;
		// Set last so the view shows the results only after both strings are ready.
		// Vote1ResultString and Vote2ResultString raise no change of their own.
		VoteIndex = 1;
	}

	private void FinishSkipVote(int winnerId, int winnerRatio, int loserRatio, bool contestIsFinish)
	{
		_votedCount++;
		_needRefresh = contestIsFinish;
		VoteIndex = 2;
	}

	/// <summary>
	/// Called after a result has been shown. It pays the session reward once VotedCount reaches
	/// MaxVotedCount, and otherwise fetches another pair.
	/// </summary>
	public void NextVote()
	{
		if (VotedCount >= MaxVotedCount)
		{
			GetFinalVotingReward();
		}
		else
		{
			GetVotingList(inNextVote: true);
		}
	}

	/// <summary>
	/// Pays a finished vote session. The coin amount is read before the saved per-contest session
	/// count is raised, so this session is paid at the old rate and the next one at half of it.
	/// </summary>
	private void GetFinalVotingReward()
	{
		FinalVotingRewardCoin = GetVotingRewardCoins();
		string key = string.Format("contest_{0}_voted_count", _selectedCev.Contest.ContestId);
		int num = (!Preferences.Instance.HasKey(key)) ? 0 : Preferences.Instance.GetInt(key);
		num++;
		Preferences.Instance.SetInt(key, num);
		Preferences.Instance.Save();
		base.UserDataService.UserStatLogger.TotalVotingSessions++;
		StatisticsService.TransactionSubSubType subSubType = ((!_selectedCev.Contest.IsBoutiqueContest) ? StatisticsService.TransactionSubSubType.fashion : StatisticsService.TransactionSubSubType.boutique);
		// Keys are granted only when this contest's vote reward is enabled. Coins are always paid.
		if (!_selectedCev.IsDisableVoteReward)
		{
			base.UserDataService.EarnKey(_selectedCev.Contest.RewardKey);
			GameController.Instance.MainMenuViewModel.TryShowVoteRewardTicketViewModel();
			Mvx.Resolve<StatisticsService>().LogTransaction(StatisticsService.TransactionType.keys_in, StatisticsService.TransactionSubType.vote, subSubType, _selectedCev.Contest.RewardKey, _selectedCev.Contest.ContestId, _selectedCev.Contest.Title, 0, string.Empty);
			OmgGoogleAnalyticsService.Instance.LogEconomyEvent("Key_In_Vote", base.UserDataService.UserData.UserLevel, _selectedCev.Contest.RewardKey);
		}
		base.UserDataService.EarnCoin(FinalVotingRewardCoin, TransactionPlace.CONTEST_VOTE);
		// The reward panel stays up until VoteRewardOkCommand hides it.
		ShowVoteReward = true;
		Mvx.Resolve<StatisticsService>().LogTransaction(StatisticsService.TransactionType.coins_in, StatisticsService.TransactionSubType.vote, subSubType, FinalVotingRewardCoin, _selectedCev.Contest.ContestId, _selectedCev.Contest.Title, 0, string.Empty);
		OmgGoogleAnalyticsService.Instance.LogEconomyCoinInEvent("Vote", base.UserDataService.UserData.UserLevel, FinalVotingRewardCoin);
		GameController.Instance.QuestService.VoteContest(_selectedCev.Contest);
	}

	private int GetVotingRewardCoins()
	{
		if (_selectedCev == null)
		{
			return 0;
		}
		return _getVotingRewardCoins(_selectedCev.Contest);
	}

	/// <summary>
	/// Halves the level's BaseVoteCash once for every finished vote session saved for this contest,
	/// never going below 1. For example, a base of 100 after 3 sessions gives 100 / 8 = 12. After 7
	/// sessions it gives 100 / 128 = 0, which is raised to 1.
	/// </summary>
	private int _getVotingRewardCoins(Contest contest)
	{
		if (contest == null)
		{
			return 0;
		}
		int baseVoteCash = GameController.Instance.UserDataService.CurrentLevelConfig.BaseVoteCash;
		string key = $"contest_{contest.ContestId}_voted_count";
		int num = (!Preferences.Instance.HasKey(key)) ? 0 : Preferences.Instance.GetInt(key);
		int num2 = 2;
		num2 = (int)Math.Pow(num2, num);
		baseVoteCash /= num2;
		if (baseVoteCash <= 0)
		{
			baseVoteCash = 1;
		}
		return baseVoteCash;
	}

	public int FinalVotingRewardCoin { get; set; }

	public bool ShowVoteReward
	{
		get
		{
			return _showVoteReward;
		}
		set
		{
			_showVoteReward = value;
			this.RaisePropertyChanged(() => ShowVoteReward);
		}
	}

	public bool ShowVoteKeyReward
	{
		get
		{
			return _showVoteKeyReward;
		}
		set
		{
			_showVoteKeyReward = value;
			this.RaisePropertyChanged(() => ShowVoteKeyReward);
		}
	}

	public string Vote1ResultString { get; set; }

	public string Vote2ResultString { get; set; }

	public int VoteIndex
	{
		get
		{
			return _voteIndex;
		}
		set
		{
			_voteIndex = value;
			this.RaisePropertyChanged(() => VoteIndex);
		}
	}

	/// <summary>
	/// Drops the pair images without notifications and hides the reward panel.
	/// </summary>
	private void OnLeaveVote()
	{
		_vot1RawData = null;
		_vot2RawData = null;
		ShowVoteReward = false;
	}

	public ObservableCollection<ContestElementViewModel> ResultContestList
	{
		get
		{
			return _resultContestList;
		}
		set
		{
			_resultContestList = value;
			this.RaisePropertyChanged(() => ResultContestList);
		}
	}

	public ResultTag ResultNowTag
	{
		get
		{
			return _resultNowTag;
		}
		set
		{
			_resultNowTag = value;
			this.RaisePropertyChanged(() => ResultNowTag);
		}
	}

	public string ResultFashionRewardGreatTextureName
	{
		get
		{
			return _resultFashionRewardGreatTextureName;
		}
		set
		{
			if (_resultFashionRewardGreatTextureName != value)
			{
				_resultFashionRewardGreatTextureName = value;
				this.RaisePropertyChanged(() => ResultFashionRewardGreatTextureName);
			}
		}
	}

	public string ResultBoutiqueRewardGreatTextureName
	{
		get
		{
			return _resultBouiqueRewardGreatTextureName;
		}
		set
		{
			if (_resultBouiqueRewardGreatTextureName != value)
			{
				_resultBouiqueRewardGreatTextureName = value;
				this.RaisePropertyChanged(() => ResultBoutiqueRewardGreatTextureName);
			}
		}
	}

	public bool ShowResultBoutiqueRewardGreatTexturePlaceholder
	{
		get
		{
			return _showResultBoutiqueRewardGreatTexturePlaceholder;
		}
		set
		{
			_showResultBoutiqueRewardGreatTexturePlaceholder = value;
			this.RaisePropertyChanged(() => ShowResultBoutiqueRewardGreatTexturePlaceholder);
		}
	}

	public bool ShowResultFashionRewardGreatTextureNamePlaceholder
	{
		get
		{
			return _showResultFashionRewardGreatTextureNamePlaceholder;
		}
		set
		{
			_showResultFashionRewardGreatTextureNamePlaceholder = value;
			this.RaisePropertyChanged(() => ShowResultFashionRewardGreatTextureNamePlaceholder);
		}
	}

	/// <summary>
	/// Clears the main menu selection, refreshes the badge and always opens the All tab, which
	/// selects that tab's first row.
	/// </summary>
	private void OnEnterResult()
	{
		_selectedCev = null;
		UpdateCollectCount();
		AllResultCommand.Execute(null);
		OmgGoogleAnalyticsService.Instance.LogScreen("ContestResultTab");
	}

	/// <summary>
	/// Result selection handler. The same contest can have a row in both TotalResultContests and
	/// ResultContestList, so the old contest is deselected and the new one selected in both lists
	/// by id. _selectedCev is switched to the TotalResultContests instance when there is one. It
	/// then prepares the great reward thumbnail, asks the service to refresh the contest and its
	/// top ten, and sets the top-ten and buy-items flags.
	/// </summary>
	private void SelectedContestInResult(ContestElementViewModel cevm)
	{
		IsShowBuyWinnerItemsButton = false;
		if (_selectedCev != null)
		{
			_selectedCev.IsSelected = false;
			if (ResultNowTag == ResultTag.All)
			{
				IsJoinedContestInTopTen = false;
			}
			if (TotalResultContests != null)
			{
				ContestElementViewModel contestElementViewModel = TotalResultContests.Where((ContestElementViewModel x) => x.Contest.ContestId == _selectedCev.Contest.ContestId).FirstOrDefault();
				if (contestElementViewModel != null)
				{
					contestElementViewModel.IsSelected = false;
				}
			}
			if (ResultContestList != null)
			{
				ContestElementViewModel contestElementViewModel2 = ResultContestList.Where((ContestElementViewModel x) => x.Contest.ContestId == _selectedCev.Contest.ContestId).FirstOrDefault();
				if (contestElementViewModel2 != null)
				{
					contestElementViewModel2.IsSelected = false;
				}
			}
		}
		_selectedCev = cevm;
		if (_selectedCev != null)
		{
			_selectedCev.IsSelected = true;
			if (TotalResultContests != null)
			{
				ContestElementViewModel contestElementViewModel3 = TotalResultContests.Where((ContestElementViewModel x) => x.Contest.ContestId == _selectedCev.Contest.ContestId).FirstOrDefault();
				if (contestElementViewModel3 != null)
				{
					contestElementViewModel3.IsSelected = true;
					_selectedCev = contestElementViewModel3;
				}
			}
			if (ResultContestList != null)
			{
				ContestElementViewModel contestElementViewModel4 = ResultContestList.Where((ContestElementViewModel x) => x.Contest.ContestId == _selectedCev.Contest.ContestId).FirstOrDefault();
				if (contestElementViewModel4 != null)
				{
					contestElementViewModel4.IsSelected = true;
				}
			}
			ResultSelectState = ResultSelectContestState.SelectedContest;
			// Only gem or item great rewards whose item is known get a thumbnail. The thumbnail is
			// used only when its bundle has been downloaded; otherwise the placeholder shows.
			if (_selectedCev.Contest.RewardGreatType == "gem" || _selectedCev.Contest.RewardGreatType == "item")
			{
				Item item = base.UserDataService.GetItem(_selectedCev.Contest.RewardGreatValue);
				if (item != null)
				{
					if (ResultNowTag != ResultTag.Joined || _contestService.CanShowGoodGreatRewardInResult(_selectedCev.Contest, 1))
					{
						// Fashion, makeup and daily contests use the fashion image, and boutique
						// contests use the boutique image. The image that does not apply stays
						// null.
						ResultFashionRewardGreatTextureName = ((!_selectedCev.IsFashionType && !_selectedCev.IsMakeupType && !_selectedCev.IsDailyType) || !_isRewardItemDownloaded(_selectedCev.Contest)) ? null : item.Thumbnail;
						ResultBoutiqueRewardGreatTextureName = ((!_selectedCev.IsBoutiqueType || !_isRewardItemDownloaded(_selectedCev.Contest)) ? null : item.Thumbnail);
						ShowResultFashionRewardGreatTextureNamePlaceholder = ResultFashionRewardGreatTextureName == null;
						ShowResultBoutiqueRewardGreatTexturePlaceholder = ResultBoutiqueRewardGreatTextureName == null;
					}
					else
					{
						// In the Joined view, when the great reward may not be shown, both images
						// and both placeholders are hidden.
						ResultFashionRewardGreatTextureName = null;
						ResultBoutiqueRewardGreatTextureName = null;
						ShowResultFashionRewardGreatTextureNamePlaceholder = false;
						ShowResultBoutiqueRewardGreatTexturePlaceholder = false;
					}
				}
			}
			// The callback shows the first top-ten entry or the player's own entry, depending on
			// the tab.
			_contestService.UpdateContestAndTopTen(_selectedCev.Contest, FinishUpdateTopTenAndSelfContest, _votByCheat);
			if (ResultNowTag == ResultTag.All && GameController.Instance.ContestService.HasJoinContest(_selectedCev.Contest.ContestId))
			{
				IsJoinedContestInTopTen = true;
			}
			else if (!_selectedCev.Contest.IsBoutiqueContest)
			{
				IsShowBuyWinnerItemsButton = GameController.Instance.EnableContestWinnerItem;
			}
		}
		else
		{
			ResultSelectState = ResultSelectContestState.None;
		}
	}

	/// <summary>
	/// True only when the reward item exists in the item data and its bundle is present locally.
	/// </summary>
	private bool _isRewardItemDownloaded(Contest contest)
	{
		Item item = base.UserDataService.GetItem(contest.RewardGreatValue);
		if (item != null)
		{
			return GameController.Instance.OmgBundleUpdateService.IsItemExist(item);
		}
		return false;
	}

	/// <summary>
	/// Negative error codes get the network alert and other codes a generic update error. Either
	/// way LoadImageFail is set.
	/// </summary>
	private void FinishUpdateTopTenAndSelfContest(bool success, int errorCode)
	{
		if (success)
		{
			if (ResultNowTag == ResultTag.All)
			{
				ShowTopTen(0);
			}
			else if (ResultNowTag == ResultTag.Joined)
			{
				ShowJoinedResult();
			}
		}
		else
		{
			if (errorCode < 0)
			{
				ShowAlert(AlertFactory.CreateNetworkProblemAlert(errorCode.ToString()));
			}
			else
			{
				ShowAlert(AlertFactory.Create("update error", "error code:" + errorCode, isCloseBtnVisible: false));
			}
			ResultSelectState = ResultSelectContestState.LoadImageFail;
			OmgGoogleAnalyticsService.Instance.LogChallengeErrorEvent("GetTopTenNetworkProblem", errorCode);
		}
	}

	/// <summary>
	/// Comma-separated item ids of the shown top-ten entry, set by ShowTopTen for the winner items
	/// panel.
	/// </summary>
	public string ItemList
	{
		get
		{
			return _itemList;
		}
		set
		{
			_itemList = value;
		}
	}

	public int PoseId
	{
		get
		{
			return _poseId;
		}
		set
		{
			_poseId = value;
		}
	}

	public string UserId
	{
		get
		{
			return _userId;
		}
		set
		{
			_userId = value;
		}
	}

	public int ExpressionId
	{
		get
		{
			return _expressionId;
		}
		set
		{
			_expressionId = value;
		}
	}

	/// <summary>
	/// Image bytes of the entry last loaded by LoadResultImage. SaveToCommand writes these to the
	/// gallery.
	/// </summary>
	public byte[] ResultImageRawData => _imageRawData;

	public string ResultScore => _scoreStr;

	public string ResultRank => _rankStr;

	public string UserName => _userName;

	public string MetaStr
	{
		get
		{
			return _metaStr;
		}
		set
		{
			_metaStr = value;
			this.RaisePropertyChanged(() => MetaStr);
		}
	}

	public string RecordId => _recordId;

	/// <summary>
	/// Shown only in the Joined view, when the player has an entry whose reward is not yet
	/// collected (Rewarded is 0).
	/// </summary>
	public bool ShowCollectBtn
	{
		get
		{
			if (_selectedCev == null)
			{
				return false;
			}
			if (ResultNowTag == ResultTag.All)
			{
				return false;
			}
			UserContest userContest = _contestService.GetUserContest(_selectedCev.Contest.ContestId);
			if (userContest == null || userContest.Rewarded > 0)
			{
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// The left and right arrows are used only in the All view and follow the same bounds as
	/// TopLeftCommand and TopRightCommand.
	/// </summary>
	public bool ShowLeftBtn
	{
		get
		{
			if (_selectedCev == null)
			{
				return false;
			}
			if (ResultNowTag == ResultTag.Joined)
			{
				return false;
			}
			if (_showIndex <= 0)
			{
				return false;
			}
			return true;
		}
	}

	public bool ShowRightBtn
	{
		get
		{
			if (_selectedCev == null)
			{
				return false;
			}
			if (ResultNowTag == ResultTag.Joined)
			{
				return false;
			}
			List<ContestService.TopTenData> topTenList = _contestService.GetTopTenList(_selectedCev.Contest);
			if (topTenList == null)
			{
				return false;
			}
			if (topTenList.Count - 1 <= _showIndex)
			{
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Fills the display fields from one top-ten entry and starts loading its image. It then
	/// resolves the entry's meta string into items, pose, expression and a key for the entrant's
	/// name. An index beyond the list raises an alert that there are no entries and resets the
	/// selection state.
	/// </summary>
	private void ShowTopTen(int index)
	{
		List<ContestService.TopTenData> list = null;
		if (_contestService != null && _selectedCev != null)
		{
			list = _contestService.GetTopTenList(_selectedCev.Contest);
		}
		if (list != null && list.Count > index)
		{
			_showIndex = index;
			ContestService.TopTenData topTenData = list[index];
			_scoreStr = string.Format("Score {0}%", topTenData.Score);
			_rankStr = string.Format("Rank {0}", topTenData.Rank);
			MetaStr = topTenData.Meta;
			_recordId = topTenData.RecordId.ToString();
			LoadResultImage(topTenData.RecordId, topTenData.ImagePath);
		}
		else
		{
			ShowAlert(AlertFactory.Create("No entries", "There are no entries in this show"));
			ResultSelectState = ResultSelectContestState.None;
			return;
		}
		List<Item> itemList = new List<Item>();
		int poseId = -1;
		int expressionId = -1;
		string metaStr = string.Empty;
		// Pose and expression stay -1, and the item list stays empty, when the entry has no meta
		// string.
		ItemList = string.Empty;
		if (!string.IsNullOrEmpty(MetaStr))
		{
			_contestService.ResolveMetaStrintoItemIdBeta(MetaStr, out itemList, out poseId, out expressionId, out metaStr);
			ItemList = string.Join(",", itemList.Select((Item x) => x.ItemId.ToString()).ToArray());
		}
		PoseId = poseId;
		ExpressionId = expressionId;
		// This placeholder name is kept when the contest or the meta key is not in the top-ten
		// name cache.
		_userName = "Loading";
		if (_contestService.TopTenUserIdByContestId.ContainsKey(_selectedCev.Contest.ContestId) && _contestService.TopTenUserIdByContestId[_selectedCev.Contest.ContestId].ContainsKey(metaStr))
		{
			_userName = _contestService.TopTenUserIdByContestId[_selectedCev.Contest.ContestId][metaStr];
		}
	}

	/// <summary>
	/// Queues the image loader on the main thread. Its callback stores the raw data it receives and
	/// sets LoadImageFinish.
	/// </summary>
	private void LoadResultImage(int recordId, string imagePath)
	{
		ResultSelectState = ResultSelectContestState.LoadImageStart;
		UIThreadDispatcher.Instance.EnqueueOnMainThread(ContestService.LoadImageAsyncEnumerator(recordId, imagePath, delegate(int rid, bool success, byte[] rawData)
		{
			_imageRawData = rawData;
			ResultSelectState = ResultSelectContestState.LoadImageFinish;
		}));
	}

	public ResultSelectContestState ResultSelectState
	{
		get
		{
			return _resultSelectState;
		}
		set
		{
			_resultSelectState = value;
			this.RaisePropertyChanged(() => ResultSelectState);
		}
	}

	public bool PreviewInResult
	{
		get
		{
			return _previewInResult;
		}
		set
		{
			_previewInResult = value;
			this.RaisePropertyChanged(() => PreviewInResult);
		}
	}

	public bool ShowMetaInResult
	{
		get
		{
			return _showMetaInResult;
		}
		set
		{
			_showMetaInResult = value;
			this.RaisePropertyChanged(() => ShowMetaInResult);
		}
	}

	/// <summary>
	/// Shows the player's own entry: a score computed from ranking, total entries and BasePercent,
	/// plus its rank, meta and submitted image. With no entry it raises an alert and resets the
	/// selection state.
	/// </summary>
	private void ShowJoinedResult()
	{
		if (_selectedCev != null && _selectedCev.Contest != null)
		{
			UserContest userContest = _contestService.GetUserContest(_selectedCev.Contest.ContestId);
			if (userContest != null)
			{
				_scoreStr = string.Format("Score {0}%", ContestService.GetScore(userContest.Ranking, userContest.TotalUser, _selectedCev.Contest.BasePercent));
				_rankStr = string.Format("Rank {0}", userContest.Ranking);
				MetaStr = userContest.Meta;
				LoadResultImage(userContest.ServerRecordId, userContest.SubmittedPath);
			}
			else
			{
				ShowAlert(AlertFactory.CreateContestResultNotJoinedAlert());
				ResultSelectState = ResultSelectContestState.None;
			}
		}
	}

	/// <summary>
	/// Builds the result rows for a tab and then the capped reusable list. It selects the first row
	/// unless needDefaultSelect is false, as it is after collecting a reward. In the All tab the
	/// developer cheat list replaces the finished list when cheating is on. In the Joined tab,
	/// collectable rows are sorted first.
	/// </summary>
	private void ShowResultContest(ResultTag tag, bool needDefaultSelect = true)
	{
		_votByCheat = false;
		ResultNowTag = tag;
		List<Contest> list = null;
		if (ResultNowTag == ResultTag.All)
		{
			if (base.UserDataService.UserData.IsCheating && GameController.Instance.ContestService.CheatContestList.Count > 0)
			{
				list = GameController.Instance.ContestService.CheatContestList;
			}
			else
			{
				list = _contestService.AllFinishContestList;
			}
		}
		else if (ResultNowTag == ResultTag.Joined)
		{
			list = _contestService.JoinedFinishContest;
		}
		List<ContestElementViewModel> list2 = new List<ContestElementViewModel>();
		foreach (Contest item in list)
		{
			ContestElementViewModel contestElementViewModel = new ContestElementViewModel(item, SelectedContestInResult, CheatSelectedContestInResult);
			contestElementViewModel.IsCheating = base.UserDataService.UserData.IsCheating;
			UserContest userContest = _contestService.GetUserContest(item.ContestId);
			// A row is marked collectable only in the Joined tab, and only when the player has an
			// entry with Rewarded 0.
			contestElementViewModel.UpdateInResult(userContest != null && userContest.Rewarded == 0 && ResultNowTag == ResultTag.Joined);
			list2.Add(contestElementViewModel);
		}
		if (ResultNowTag == ResultTag.Joined)
		{
			list2 = list2.OrderByDescending((ContestElementViewModel x) => x.CanCollect).ToList();
		}
		TotalResultContests = list2;
		ContestElementViewModel cevm = SetupWrapResultContestList();
		if (needDefaultSelect)
		{
			if (TotalResultContests.Count > 0)
			{
				SelectedContestInResult(cevm);
			}
			else
			{
				SelectedContestInResult(null);
			}
		}
		this.RaisePropertyChanged(() => TriggerResultContentChanged);
	}

	/// <summary>
	/// Variant used by WinnerCommand and YourEntryCommand. It rebuilds the list for a tab, selects
	/// the row for selectContest and scrolls the view to it. Nothing is selected when that contest
	/// is not in the list. The cheat list is not used here.
	/// </summary>
	private void ShowResultContest(ResultTag tag, Contest selectContest)
	{
		_votByCheat = false;
		ResultNowTag = tag;
		List<Contest> list = null;
		if (ResultNowTag == ResultTag.All)
		{
			list = _contestService.AllFinishContestList;
		}
		else if (ResultNowTag == ResultTag.Joined)
		{
			list = _contestService.JoinedFinishContest;
		}
		List<ContestElementViewModel> list2 = new List<ContestElementViewModel>();
		ContestElementViewModel contestElementViewModel = null;
		foreach (Contest item in list)
		{
			ContestElementViewModel contestElementViewModel2 = new ContestElementViewModel(item, SelectedContestInResult, CheatSelectedContestInResult);
			contestElementViewModel2.IsCheating = base.UserDataService.UserData.IsCheating;
			UserContest userContest = _contestService.GetUserContest(item.ContestId);
			contestElementViewModel2.UpdateInResult(userContest != null && userContest.Rewarded == 0 && ResultNowTag == ResultTag.Joined);
			list2.Add(contestElementViewModel2);
		}
		if (ResultNowTag == ResultTag.Joined)
		{
			list2 = list2.OrderByDescending((ContestElementViewModel x) => x.CanCollect).ToList();
		}
		TotalResultContests = list2;
		contestElementViewModel = SetupWrapResultContestList(selectContest);
		if (contestElementViewModel != null)
		{
			SelectedContestInResult(contestElementViewModel);
			TriggerResultContentScrollToIndex = list2.IndexOf(contestElementViewModel);
		}
		this.RaisePropertyChanged(() => TriggerResultContentChanged);
	}

	/// <summary>
	/// Creates fresh row view models for contestList. A take of 0 means every row; a nonzero take
	/// stops once the index passes take.
	/// </summary>
	private ObservableCollection<ContestElementViewModel> SetupTotalResultList(List<ContestElementViewModel> contestList, int take = 0)
	{
		ObservableCollection<ContestElementViewModel> observableCollection = new ObservableCollection<ContestElementViewModel>();
		for (int i = 0; i < contestList.Count; i++)
		{
			if (take != 0 && i > take)
			{
				break;
			}
			Contest contest = contestList[i].Contest;
			ContestElementViewModel contestElementViewModel = new ContestElementViewModel(contest, SelectedContestInResult, CheatSelectedContestInResult);
			contestElementViewModel.IsCheating = base.UserDataService.UserData.IsCheating;
			UserContest userContest = _contestService.GetUserContest(contest.ContestId);
			contestElementViewModel.UpdateInResult(userContest != null && userContest.Rewarded == 0 && ResultNowTag == ResultTag.Joined);
			observableCollection.Add(contestElementViewModel);
		}
		return observableCollection;
	}

	/// <summary>
	/// Rebuilds ResultContestList from TotalResultContests and repoints its rows through
	/// ReInitAllItems. It returns the row to select: the first result when selectContest is null,
	/// otherwise the row with the same contest id, or null when none matches.
	/// </summary>
	private ContestElementViewModel SetupWrapResultContestList(Contest selectContest = null)
	{
		int num = Math.Min(TotalResultContests.Count, ContainerMaxSize);
		if (ResultContestList != null && num == ResultContestList.Count)
		{
			ResultContestList = SetupTotalResultList(TotalResultContests);
		}
		else
		{
			ResultContestList = SetupTotalResultList(TotalResultContests, num);
		}
		ReInitAllItems();
		if (selectContest == null)
		{
			return TotalResultContests.FirstOrDefault();
		}
		ContestElementViewModel contestElementViewModel = TotalResultContests.Where((ContestElementViewModel x) => x.Contest.ContestId == selectContest.ContestId).FirstOrDefault();
		return contestElementViewModel;
	}

	/// <summary>
	/// Collects the selected Joined contest's reward once, returning early when there is no entry
	/// or Rewarded is already nonzero. On success the message tier follows the score against the
	/// great, good and participant percentages. The list is then rebuilt without changing the
	/// selection, and one queued result popup is dropped.
	/// </summary>
	private void CollectReward()
	{
		if (ResultNowTag == ResultTag.Joined && _selectedCev != null && _selectedCev.Contest != null)
		{
			UserContest uc = _contestService.GetUserContest(_selectedCev.Contest.ContestId);
			if (uc == null || uc.Rewarded != 0)
			{
				return;
			}
			ResultSelectState = ResultSelectContestState.GetReward;
			_contestService.GetReward(_selectedCev.Contest, delegate(bool success, int errorCode)
			{
				// FinishGetReward is set whatever the outcome, before success is checked.
				ResultSelectState = ResultSelectContestState.FinishGetReward;
				if (success)
				{
					// For example, a score of 85 with GreatResultPercent 90 and GoodResultPercent
					// 70 gives the good message and raises TotalShowGood.
					int score2 = ContestService.GetScore(uc.Ranking, uc.TotalUser, _selectedCev.Contest.BasePercent);
					string empty = string.Empty;
					if (score2 >= _selectedCev.Contest.GreatResultPercent)
					{
						empty = "Congratulations on an excellent result!  You won the award item, cash and gem prizes!";
						base.UserDataService.UserStatLogger.TotalShowGreat++;
					}
					else if (score2 >= _selectedCev.Contest.GoodResultPercent)
					{
						empty = "Congratulations on a great result! You won the gem and cash prizes!";
						base.UserDataService.UserStatLogger.TotalShowGood++;
					}
					else if (score2 >= _selectedCev.Contest.ParticipantResultPercent)
					{
						empty = "Well done on a good effort!  You won the cash participation prize!";
					}
					else
					{
						empty = "Nice effort in this challenge. Keep going!";
					}
					base.UserDataService.UserStatLogger.TotalShowsCollected++;
					ShowAlert(AlertFactory.Create("Reward!", empty), delegate
					{
						// After the alert closes, a great result with a gem-type reward shows the
						// unlock popup first. A finished quest then leaves the screen through
						// BackCommand.
						if (score2 >= _selectedCev.Contest.GreatResultPercent)
						{
							if (_selectedCev.Contest.RewardGreatType == "gem")
							{
								ShowingUnlockDressupItemPopup = true;
								GameController.Instance.ShowUnlockDressupItemPopup(new ContestRewardItem(_selectedCev.Contest.ContestId, _selectedCev.Contest.RewardGreatValue, _selectedCev.Contest.RewardItemName, true), delegate
								{
									ShowingUnlockDressupItemPopup = false;
									if (GameController.Instance.QuestService.HaveFinishedQuest)
									{
										BackCommand.Execute(null);
									}
								});
							}
						}
						else if (GameController.Instance.QuestService.HaveFinishedQuest)
						{
							BackCommand.Execute(null);
						}
						GameController.Instance.SoundService.PlaySoundEffect("CollectMoney");
					});
					UpdateCollectCount();
					// Rebuilds the rows so the collected row loses its collect mark, while keeping
					// the current selection.
					ShowResultContest(ResultNowTag, needDefaultSelect: false);
					if (GameController.Instance.ContestService.ContestResultPopupDataQueue.Count > 0)
					{
						GameController.Instance.ContestService.ContestResultPopupDataQueue.RemoveAt(0);
					}
				}
				else
				{
					ShowAlert(AlertFactory.CreateNetworkProblemAlert(errorCode.ToString()));
					OmgGoogleAnalyticsService.Instance.LogChallengeErrorEvent("CollectRewardNetworkProblem", errorCode);
				}
			});
		}
	}

	/// <summary>
	/// Closes any preview and clears the result selection, so the main menu starts with nothing
	/// selected.
	/// </summary>
	private void OnLeaveResult()
	{
		PreviewInResult = false;
		ResultSelectState = ResultSelectContestState.None;
		_selectedCev = null;
	}

	private void OnEnterLoading()
	{
		if (_loadingType == LoadingType.InitUpdate)
		{
		}
	}

	private void OnLeaveLoading()
	{
	}

	public ObservableCollection<ContestRequirementPreviewElementViewModel> Collection
	{
		get
		{
			return _collection;
		}
		set
		{
			_collection = value;
			this.RaisePropertyChanged(() => Collection);
		}
	}

	/// <summary>
	/// Asks each requirement preview element to recompute its status.
	/// </summary>
	public void RefreshStatusMessage()
	{
		foreach (ContestRequirementPreviewElementViewModel item in Collection)
		{
			item.Update();
		}
	}

	/// <summary>
	/// Loads _contest and its image keywords, then rebuilds Collection with one preview element per
	/// requirement. Each icon is chosen in steps. First comes the meta category image, then the
	/// first priority label found in the requirement's conditions. A requirement tied to another
	/// boutique then gets that boutique's icon. Last, a generic icon is used when nothing else
	/// applied.
	/// </summary>
	private void _getContestRequirements(int selectedContestId)
	{
		_contest = base.UserDataService.GetContest(selectedContestId);
		if (_contest != null)
		{
			ImageKeywords = ((!string.IsNullOrEmpty(_contest.ImageKeywords)) ? _contest.ImageKeywords : string.Empty);
		}
		else
		{
			ImageKeywords = string.Empty;
		}
		Collection = new ObservableCollection<ContestRequirementPreviewElementViewModel>();
		List<ContestRequirement> list = GameController.Instance.ContestRequirementService.findRequirementsByContestId(selectedContestId);
		foreach (ContestRequirement item in list)
		{
			int color = 0;
			string image = null;
			ColorTag colorTag = null;
			ContestRequirementContent contestRequirementContent = null;
			bool centerCrop = false;
			int num = 0;
			// MetaCategoryId takes precedence over MetaCategoryIdOr, and only ids 1 to 6 give an
			// image.
			if (item.MetaCategoryId > 0 || item.MetaCategoryIdOr > 0)
			{
				num = ((item.MetaCategoryId <= 0) ? item.MetaCategoryIdOr : item.MetaCategoryId);
				switch (num)
				{
				case 6:
					image = base.UserDataService.GetMetaCategory(6).ImagePath;
					break;
				case 2:
					image = base.UserDataService.GetMetaCategory(2).ImagePath;
					break;
				case 5:
					image = base.UserDataService.GetMetaCategory(5).ImagePath;
					break;
				case 1:
					image = base.UserDataService.GetMetaCategory(1).ImagePath;
					break;
				case 3:
					image = base.UserDataService.GetMetaCategory(3).ImagePath;
					break;
				case 4:
					image = base.UserDataService.GetMetaCategory(4).ImagePath;
					break;
				}
			}
			string[] dressupRequirementGoPriority;
			// Every requirement type other than BoutiqueFurniture uses the dress-up priority list.
			if (item.RequirementType != "BoutiqueFurniture")
			{
				dressupRequirementGoPriority = DressupRequirementGoPriority;
				for (int i = 0; i < dressupRequirementGoPriority.Length; i++)
				{
					string label = dressupRequirementGoPriority[i];
					// Only the first label found is used, because the loop breaks right after the
					// switch. Later labels in the priority list are ignored even if present.
					contestRequirementContent = item.Conditions.Where((ContestRequirementContent x) => x.Label == label).FirstOrDefault();
					if (contestRequirementContent == null)
					{
						continue;
					}
					// IntValue is used when it is positive, otherwise IntValueOr. The furniture
					// branch below follows the same rule.
					int num2 = ((contestRequirementContent.IntValue > 0) ? contestRequirementContent.IntValue : contestRequirementContent.IntValueOr);
					switch (label)
					{
					case "SpecificItem":
					{
						Item item2 = base.UserDataService.GetItem(num2);
						if (item2 != null)
						{
							image = item2.Thumbnail;
						}
						break;
					}
					case "SpecificPose":
					{
						Pose pose = base.UserDataService.GetPose(num2);
						image = pose.Thumbnail;
						break;
					}
					case "SpecificExpression":
					{
						Expression expression = base.UserDataService.GetExpression(num2);
						image = expression.Thumbnail;
						break;
					}
					case "AwardItem":
					{
						color = 1;
						image = "show";
						break;
					}
					case "Brand":
					{
						Brand brand2 = base.UserDataService.GetBrand(num2);
						if (brand2 != null)
						{
							color = 0;
							image = brand2.BrandImagePath;
							centerCrop = true;
						}
						break;
					}
					case "Collection":
					{
						MysterySet mysterySetById = GameController.Instance.MysteryService.GetMysterySetById(num2);
						if (mysterySetById != null)
						{
							color = 0;
							image = mysterySetById.FullIconPath;
						}
						break;
					}
					case "Deal":
					{
						SpecialDeal specialDeal = base.UserDataService.GetSpecialDeal(num2);
						if (specialDeal != null)
						{
							color = 0;
							image = specialDeal.GetThumbnail();
						}
						break;
					}
					case "Type":
					{
						Category category = base.UserDataService.GetCategory(num2);
						if (category != null)
						{
							color = 0;
							image = category.CategoryImagePath;
						}
						break;
					}
					case "Color":
					{
						ColorTag colorTag2 = base.UserDataService.GetColorTag(num2);
						if (colorTag2 != null)
						{
							// Colour tag id 13 gets the multi_color image without a tag. Id 8 gets
							// the color_white_tag image, and every other id gets the color_tag
							// image, both passing the tag along.
							if (num2 == 13)
							{
								image = "multi_color";
								color = 1;
							}
							else if (num2 == 8)
							{
								image = "color_white_tag";
								color = 1;
								colorTag = colorTag2;
							}
							else
							{
								image = "color_tag";
								color = 1;
								colorTag = colorTag2;
							}
						}
						break;
					}
					case "feature":
					{
						FeatureTag featureTag = base.UserDataService.GetFeatureTag(num2);
						if (featureTag != null)
						{
							image = featureTag.FeatureTagThumbnail;
						}
						break;
					}
					}
					break;
				}
			}
			else
			{
				dressupRequirementGoPriority = BoutiqueRequirementGoPriority;
				for (int i = 0; i < dressupRequirementGoPriority.Length; i++)
				{
					string label = dressupRequirementGoPriority[i];
					contestRequirementContent = item.Conditions.Where((ContestRequirementContent x) => x.Label == label).FirstOrDefault();
					if (contestRequirementContent == null)
					{
						continue;
					}
					int num3 = ((contestRequirementContent.IntValue > 0) ? contestRequirementContent.IntValue : contestRequirementContent.IntValueOr);
					switch (label)
					{
					case "Furniture":
					{
						Furniture furniture = base.UserDataService.GetFurniture(num3);
						if (furniture != null)
						{
							image = furniture.GetThumbnail();
						}
						break;
					}
					case "Wallpaper":
					{
						Wallpaper wallpaper = base.UserDataService.GetWallpaper(num3);
						if (wallpaper != null)
						{
							image = wallpaper.WallpaperThumbnail;
						}
						break;
					}
					case "FloorTile":
					{
						FloorTile floorTile = base.UserDataService.GetFloorTile(num3);
						if (floorTile != null)
						{
							image = floorTile.FloorTileThumbnail;
						}
						break;
					}
					case "Brand":
					{
						Manufacturer manufacturer = base.UserDataService.GetManufacturer(num3);
						if (manufacturer != null)
						{
							image = manufacturer.ManufacturerImagePath;
							color = 0;
							centerCrop = true;
						}
						break;
					}
					case "Collection":
					{
						MysterySet mysterySetById = GameController.Instance.MysteryService.GetMysterySetById(num3);
						if (mysterySetById != null)
						{
							image = mysterySetById.FullIconPath;
							color = 0;
						}
						break;
					}
					case "Deal":
					{
						SpecialDeal specialDeal = base.UserDataService.GetSpecialDeal(num3);
						if (specialDeal != null)
						{
							image = specialDeal.GetThumbnail();
							color = 0;
						}
						break;
					}
					case "Type":
					{
						FurnitureType furnitureType = base.UserDataService.GetFurnitureType(num3);
						if (furnitureType != null)
						{
							image = furnitureType.FurnitureImagePath;
							color = 0;
						}
						break;
					}
					case "Color":
					{
						ColorTag colorTag3 = base.UserDataService.GetColorTag(num3);
						if (colorTag3 != null)
						{
							if (num3 == 13)
							{
								image = "multi_color";
								color = 1;
							}
							else if (num3 == 8)
							{
								image = "color_white_tag";
								color = 1;
								colorTag = colorTag3;
							}
							else
							{
								image = "color_tag";
								color = 1;
								colorTag = colorTag3;
							}
						}
						break;
					}
					case "feature":
					{
						FeatureTag featureTag2 = base.UserDataService.GetFeatureTag(num3);
						if (featureTag2 != null)
						{
							image = featureTag2.FeatureTagThumbnail;
						}
						break;
					}
					}
					break;
				}
			}
			// The requirement counts as met in place when it names no boutique, or when either of
			// its boutique ids is the current boutique.
			bool flag = item.BoutiqueId == 0 && item.BoutiqueIdOr == 0;
			if (item.BoutiqueId > 0 && GameController.Instance.CurrentBoutiqueId == item.BoutiqueId)
			{
				flag = true;
			}
			else if (item.BoutiqueIdOr > 0 && GameController.Instance.CurrentBoutiqueId == item.BoutiqueIdOr)
			{
				flag = true;
			}
			// Otherwise the icon is replaced by the icon of the boutique the requirement needs,
			// with BoutiqueId taking precedence over BoutiqueIdOr.
			if (!flag)
			{
				if (item.BoutiqueId > 0)
				{
					image = $"boutique_icon_{item.BoutiqueId}";
					color = 1;
				}
				else if (item.BoutiqueIdOr > 0)
				{
					image = $"boutique_icon_{item.BoutiqueIdOr}";
					color = 1;
				}
			}
			else if (image == null && color == 0 && item.MetaCategoryId == 0 && item.MetaCategoryIdOr == 0 && item.Quantity != -1)
			{
				if (item.RequirementType == "BoutiqueStockItem")
				{
					image = "category_shoes";
				}
				else
				{
					image = "question_mark";
				}
				color = 1;
			}
			Collection.Add(new ContestRequirementPreviewElementViewModel(item, showBaseLine: true, image, color, colorTag, centerCrop));
		}
	}

	public Texture2D SnapshotTex
	{
		get
		{
			return _snapshotTex;
		}
		set
		{
			_snapshotTex = value;
			this.RaisePropertyChanged(() => SnapshotTex);
		}
	}

	public bool ShowSubmitConfirm
	{
		get
		{
			return _showSubmitConfirm;
		}
		set
		{
			_showSubmitConfirm = value;
			this.RaisePropertyChanged(() => ShowSubmitConfirm);
		}
	}

	/// <summary>
	/// Prepares the boutique for a snapshot. It marks the service, clears _snapshoted, hides
	/// characters, blocks furniture selection and turns on the snap camera. It also points the
	/// advice panel at OnSendAdvice and puts the club's name on its button. OnLeaveSnapshotBoutique
	/// undoes these steps and also closes the submit confirmation.
	/// </summary>
	private void OnEnterSnapshotBoutique()
	{
		GameController.Instance.ContestService.IsSnapshotBoutique = true;
		_snapshoted = false;
		GameController.Instance.CharacterService.ShowCharacters(show: false);
		GameController.Instance.FurnitureService.CanSelectFurniture = false;
		OmgGoogleAnalyticsService.Instance.LogScreen("ContestBoutiqueSnapshot");
		GameController.Instance.MainMenuViewModel.AskForAdvice.DefaultText = "Like this boutique?";
		GameController.Instance.MainMenuViewModel.AskForAdvice.DefaultBtnText = $"Share to {base.ClubService.MyClubInfo.ClubDisplayName}";
		GameController.Instance.MainMenuViewModel.AskForAdvice.OnSendAdvice = OnSendAdvice;
		GameController.Instance.SetSnapCamera(set: true);
	}

	private void OnSendAdvice(string obj)
	{
		GameController.Instance.MainMenuViewModel.AskForAdvice.Enabled = false;
		string[] array = new string[4] { "http://images.example/samples/sample-1.jpg", "http://images.example/samples/sample-2.jpg", "https://images.example/samples/sample-3.jpg", "http://images.example/samples/sample-4.jpg" };
		OnSendAdviceFinish(LoadingStatus.SUCCESS, array[NGUITools.RandomRange(0, array.Length - 1)], array[NGUITools.RandomRange(0, array.Length - 1)]);
	}

	/// <summary>
	/// On success, shares the advice text, original path and thumbnail path, joined with ";;",
	/// through the status bar's share command.
	/// </summary>
	private void OnSendAdviceFinish(LoadingStatus status, string orgPath, string thumbPath)
	{
		LoadStatus = LoadingStatus.IDLE;
		if (status == LoadingStatus.SUCCESS)
		{
			ShowAlert(AlertFactory.CreateCustomAlert("SUBMITTED", string.Empty));
			GameController.Instance.StatusBarViewModel.ShareBoutiqueCommand.Execute(GameController.Instance.MainMenuViewModel.AskForAdvice.FinalText + ";;" + orgPath + ";;" + thumbPath);
		}
		else
		{
			ShowAlert(AlertFactory.CreateCustomAlert("Upload failed", "Pleade try again later..."));
		}
	}

	private void OnLeaveSnapshotBoutique()
	{
		GameController.Instance.ContestService.IsSnapshotBoutique = false;
		GameController.Instance.CharacterService.ShowCharacters(show: true);
		GameController.Instance.FurnitureService.CanSelectFurniture = true;
		ShowSubmitConfirm = false;
		GameController.Instance.SetSnapCamera(set: false);
	}

	/// <summary>
	/// Clears the bound texture first so the view stops using it, then unloads the old texture.
	/// </summary>
	private void RemoveSnapshotTexture()
	{
		Texture2D snapshotTex = SnapshotTex;
		SnapshotTex = null;
		if (snapshotTex != null)
		{
			ScreenCapturer.UnloadTexture(snapshotTex);
		}
	}

	private void TakenSnapshot(Texture2D tex)
	{
		SnapshotTex = tex;
	}

	/// <summary>
	/// Handles the submission result. On success it records stats and timing, saves the snapshot to
	/// the gallery, alerts with the remaining and voting times, and clears the active contest. On
	/// failure it alerts by error code and always drops the snapshot. Codes -1 and unknown codes
	/// return to SnapshotBoutique, and -2 returns to the main menu.
	/// </summary>
	private void FinishSubmitSnapshot(bool success, int errorCode)
	{
		if (success)
		{
			base.UserDataService.UserStatLogger.TotalShowsEntered++;
			int secondsUntilFirstViewed = _selectedCev.Contest.FirstViewGameTime - (int)base.UserDataService.UserData.GameTime;
			DateTime endTime = _selectedCev.Contest.EndTime;
			DateTime dateTime = UnbiasedTime.Instance.Now(true);
			// Seconds left until the contest ends, measured from UnbiasedTime's current time
			// converted to UTC.
			int secondsRemaining = (int)(endTime - dateTime.ToUniversalTime()).TotalSeconds;
			// Whole contest length in seconds, passed to LogEnterShow.
			int num = (int)(_selectedCev.Contest.EndTime - _selectedCev.Contest.StartTime).TotalSeconds;
			// Encoded as JPEG here, which must happen before RemoveSnapshotTexture unloads the
			// texture.
			GameController.Instance.ContestService.SaveToGallery(_selectedCev.Contest, SnapshotTex.EncodeToJPG());
			RemoveSnapshotTexture();
			ShowAlert(AlertFactory.CreateContestSubmitedAlert(GameController.Instance.ContestService.GetContestEnterRemainingTime(_selectedCev.Contest), GameController.Instance.ContestService.GetContestVotingHours(_contest)), delegate
			{
				// After the alert closes, a finished quest makes the player leave the screen
				// straight away.
				ChangeState(ContestViewState.MainMenu);
				if (GameController.Instance.QuestService.HaveFinishedQuest)
				{
					BackCommand.Execute(null);
				}
			});
			if (_selectedCev.IsDailyType)
			{
				TenjinService.SendEvent("Submit_Daily_Challenge", _selectedCev.Contest.ContestId);
			}
			else
			{
				TenjinService.SendEvent("Submit_Boutique_Challenge", _selectedCev.Contest.ContestId);
			}
			base.UserDataService.UserData.UserContestCount = GameController.Instance.ContestService.GetCanEnterCount();
			GameController.Instance.ContestRequirementService.RemoveActiveContest();
			StatisticsService.LogEnterShow(secondsUntilFirstViewed, secondsRemaining, num);
			OmgGoogleAnalyticsService.Instance.LogGameActionEvent("Enter_Boutique_Challange", base.UserDataService.UserData.UserLevel);
			OmgGoogleAnalyticsService.Instance.LogRetentionModel("Entered_Boutique_Challange");
			OmgGoogleAnalyticsService.Instance.LogEventLevel("Enter_Boutique_Challange", "Challange_" + _selectedCev.Contest.ContestId + "_" + _selectedCev.Contest.Title);
			OmgGoogleAnalyticsService.Instance.LogEvent("Challenge", "Enter_Boutique", _selectedCev.Contest.Title, 1L);
		}
		else
		{
			if (errorCode == -1)
			{
				ShowAlert(AlertFactory.CreateContestKeyNotEnoughAlert(), delegate
				{
					ChangeState(ContestViewState.SnapshotBoutique);
				});
			}
			else if (errorCode == -2)
			{
				ShowAlert(AlertFactory.CreateContestServerExpectionAlert(), delegate
				{
					ChangeState(ContestViewState.MainMenu);
				});
			}
			else
			{
				ShowAlert(AlertFactory.CreateNetworkProblemAlert(), delegate
				{
					ChangeState(ContestViewState.SnapshotBoutique);
				}, delegate
				{
					ChangeState(ContestViewState.SnapshotBoutique);
				});
				OmgGoogleAnalyticsService.Instance.LogChallengeErrorEvent("SubmitionNetworkProblem", errorCode);
			}
			RemoveSnapshotTexture();
		}
	}

	/// <summary>
	/// Developer actions on a row, ignored unless the cheat flag is set. Index 4 resets the top-ten
	/// cache, and 3 resets voting and removes the player's entry on success. In the main menu, 0
	/// enters the contest directly and 1 starts a cheat vote session.
	/// </summary>
	private void CheatSelectedContestInResult(ContestElementViewModel cevm, int cheatIndex)
	{
		if (!base.UserDataService.UserData.IsCheating)
		{
			return;
		}
		if (cheatIndex == 4)
		{
			_contestService.CheatResultTop10(_selectedCev.Contest);
			ShowAlert(AlertFactory.Create("finish reset top 10 cache", "finish reset top 10 cache"));
			return;
		}
		if (cheatIndex == 3)
		{
			_contestService.CheatResetVoting(_selectedCev.Contest, delegate(bool success)
			{
				if (success)
				{
					GameController.Instance.ContestService.RemoveUserContest(_selectedCev.Contest.ContestId);
					ShowAlert(AlertFactory.Create("success reset", "success reset voting list"));
				}
			});
			return;
		}
		if (State == ContestViewState.MainMenu)
		{
			if (cheatIndex == 0)
			{
				GameController.Instance.ContestRequirementService.SetActiveContest(_selectedCev.Contest.ContestId);
				if (_selectedCev.IsBoutiqueType)
				{
					StateService.Instance.GoToDecorateState(0, 0, 0, true, false);
				}
				else
				{
					StateService.Instance.GoToDressUpContestState(GameController.Instance.CharacterService.GetStaffByCharacterId(1), _selectedCev.Contest.ContestId, true);
				}
			}
			else if (cheatIndex == 1)
			{
				_votByCheat = true;
				BeginVote();
			}
		}
	}

	/// <summary>
	/// Developer list switcher. Indexes 0, 3 and 4 fill the main menu with all or specific, fashion
	/// or boutique cheat contests. Indexes 1, 5 and 6 fill the result list with the matching lists
	/// and mark voting as a cheat. Index 2 submits the current snapshot as PNG.
	/// </summary>
	public ICommand CheatCommand
	{
		get
		{
			return _cheatCommand ?? (_cheatCommand = new MvxCommand<int>(delegate(int cheatIndex)
			{
				if (cheatIndex == 0 || cheatIndex == 3 || cheatIndex == 4)
				{
					List<Contest> list = null;
					if (cheatIndex == 0)
					{
						// The specific list is used once cheat contest ids have been set.
						if (_contestService.CheatContestIds.Count == 0)
						{
							list = _contestService.GetCheatAllContestList();
						}
						else
						{
							list = _contestService.GetCheatSpecificContestList();
						}
					}
					else if (cheatIndex == 3)
					{
						list = _contestService.GetCheatFashionContestList();
					}
					else if (cheatIndex == 4)
					{
						list = _contestService.GetCheatBoutiqueContestList();
					}
					List<ContestElementViewModel> list2 = new List<ContestElementViewModel>();
					int num = 0;
					if (_selectedCev != null)
					{
						num = _selectedCev.Contest.ContestId;
						_selectedCev = null;
					}
					int serverTime = _contestService.ServerTime;
					foreach (Contest item in list)
					{
						ContestElementViewModel contestElementViewModel = new ContestElementViewModel(item, SelectedContest, CheatSelectedContestInResult);
						contestElementViewModel.IsCheating = base.UserDataService.UserData.IsCheating;
						contestElementViewModel.UpdateInEnter(serverTime);
						list2.Add(contestElementViewModel);
						if (item.ContestId == num)
						{
							_selectedCev = contestElementViewModel;
						}
					}
					// Rows are shown in reverse order of the service's list.
					list2.Reverse();
					MainMenuContestList = new ObservableCollection<ContestElementViewModel>(list2);
					if (_selectedCev != null)
					{
						SelectedContest(_selectedCev);
					}
					else if (list2.Count > 0)
					{
						SelectedContest(list2[0]);
					}
					else
					{
						SelectedContest(null);
					}
					KeyRemain = base.UserDataService.UserData.UserKey + "/" + base.UserDataService.UserData.UserMaxKey;
					UpdateCollectCount();
				}
				else if (cheatIndex == 1 || cheatIndex == 5 || cheatIndex == 6)
				{
					_votByCheat = true;
					List<Contest> list3 = null;
					if (cheatIndex == 1)
					{
						list3 = _contestService.GetCheatAllContestList();
					}
					else if (cheatIndex == 5)
					{
						list3 = _contestService.GetCheatFashionContestList();
					}
					else if (cheatIndex == 6)
					{
						list3 = _contestService.GetCheatBoutiqueContestList();
					}
					List<ContestElementViewModel> list4 = new List<ContestElementViewModel>();
					foreach (Contest item2 in list3)
					{
						ContestElementViewModel contestElementViewModel2 = new ContestElementViewModel(item2, SelectedContestInResult, CheatSelectedContestInResult);
						contestElementViewModel2.IsCheating = base.UserDataService.UserData.IsCheating;
						UserContest userContest = _contestService.GetUserContest(item2.ContestId);
						contestElementViewModel2.UpdateInResult(userContest != null && userContest.Rewarded == 0 && ResultNowTag == ResultTag.Joined);
						list4.Add(contestElementViewModel2);
					}
					TotalResultContests = list4;
					ContestElementViewModel cevm = SetupWrapResultContestList();
					if (TotalResultContests.Count > 0)
					{
						SelectedContestInResult(cevm);
					}
					else
					{
						SelectedContestInResult(null);
					}
				}
				else if (cheatIndex == 2)
				{
					if (!_snapshoted)
					{
						ShowAlert(AlertFactory.CreateContestNoSnapShotAlert());
						return;
					}
					// Loading is shown after the request starts. Its callback returns to
					// SnapshotBoutique whatever the outcome.
					_contestService.CheatSubmitSnapshot(_selectedCev.Contest, SnapshotTex.EncodeToPNG(), delegate
					{
						ChangeState(ContestViewState.SnapshotBoutique);
					});
					ChangeState(ContestViewState.Loading);
				}
			}));
		}
	}

	/// <summary>
	/// Captures the same rectangle as SnapCommand, but hands the texture to the advice panel for
	/// sharing instead of keeping it for submission.
	/// </summary>
	public ICommand SnapshotSnapCommand => new MvxCommand(delegate
	{
		Action restoreCameras = HideAllOtherCameras();

		GameController.Instance.ScreenCapturer.CaptureScreen(BoutiqueSnapshotRect, delegate (Texture2D tex)
		{
			restoreCameras();
			GameController.Instance.MainMenuViewModel.AskForAdvice.Texture = tex;
			GameController.Instance.MainMenuViewModel.AskForAdvice.Enabled = true;
		}, delegate
		{
			restoreCameras();
			ShowAlert(AlertFactory.Create("Snapshot fail", "Snapshot fail"));
		});
	});

	public void PreloadresultPopupData()
	{
	}

	/// <summary>
	/// Formats the selected row's RemainTime in seconds. For example, 90061 gives 1d1h1m and 3725
	/// gives 1h2m5s. Days appear only when at least one day remains, and seconds only when no whole
	/// day remains.
	/// </summary>
	public string GetCurrentContestRemainingTime()
	{
		if (_selectedCev == null)
		{
			return "N/A";
		}
		TimeSpan timeSpan = TimeSpan.FromSeconds(_selectedCev.RemainTime);
		if (timeSpan.Days > 0)
		{
			return $"{timeSpan.Days}d{timeSpan.Hours}h{timeSpan.Minutes}m";
		}
		return $"{timeSpan.Hours}h{timeSpan.Minutes}m{timeSpan.Seconds}s";
	}

	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
	}

    /// <summary>
    /// Returns the selected row's contest, or null with no selection.
    /// </summary>
    public Contest getSelectedContest() {
        if (_selectedCev != null) {
            return _selectedCev.Contest;
        } else {
            return null;
        }
    }
}
