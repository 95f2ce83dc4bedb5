/*
 * Drives the status bar: the XP, key and VIP point bars are recalculated whenever weak
 * subscriptions on the user data fire, and it also runs the club chat. OnClubInfoChanged loads the
 * last part of the club history once and subscribes to the live channel. OnGetMessage then applies
 * leaves, leader changes, likes, deletes and new messages to ChatList. Messages the player sends
 * are added at once with a sending marker, which the echoed copy clears later. Outfit and boutique
 * previews and the chat window are opened from chat taps and closed through CloseStatusBarPopups,
 * which also restores the cameras that ShowOutfit switched off. Init must run after construction,
 * because ChatList stays null until Init or the first history load assigns it.
 */
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.ViewModels;
using EvdaFen.Threading;
using SellaZo.Models.DB;
using SellaZo.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using UnityEngine;

public partial class StatusBarViewModel : BaseViewModel
{
	private bool _UpdateIndicatorPosition;

	private ObservableCollection<ChatElementViewModel> _ChatList;

	private int _SocialNotifyCount;

	private ClubContainer _ClubContainer;

	private bool _IsResetChatList;

	/// <summary>
	/// Holds the chat-open value from before the last IsOpenChat assignment, so
	/// SetLastOpenChatState can put it back.
	/// </summary>
	private bool _PreviousOpenChat;

	private bool _OpenChat;

	public Action<bool> OnOpenningChatWindow;

	private ClubInfo _ClubInfo;

	private string _ShowOutfitLevel;

	private string _ShowOutfitName;

	private bool _ShowOutfit;

	private bool _IsShowBoutqiue;

	private StatusBarType _CurrentStatusBarType;

	private string _contestBgTexture;

	private int _PanelDepth;

	private bool _IsShowStatusBar;

	private bool _ShareBoutiqueEnabled;

	private bool _showVipContainer;

	public bool ShowPanelMask;

	public List<string> OutfitList;

	private float _CameraDepth;

	private OrthographicCharacter _Character;

	public Action OnOpenPopup;

	private bool isPopupShown;

	/// <summary>
	/// Set once the club history has filled ChatList. It is cleared on disconnect and on the
	/// player's own LEAVE_CLUB, so the next HASCLUB pass loads the history again.
	/// </summary>
	private bool IsLoadedHistory;

	/// <summary>
	/// Makes the profile level sync in OnClubInfoChanged run only once per instance, and only after
	/// a real user id is present.
	/// </summary>
	private bool IsUpdatedUserLevel;

	/// <summary>
	/// Despite the name, it caches the VIP level read in the constructor, not the player level.
	/// </summary>
	public int CachedUserLevel;

	private float _VipPtBarProgress;

	/// <summary>
	/// This flag and the next record which cameras ShowOutfit switched off, so CloseStatusBarPopups
	/// can turn the right one back on.
	/// </summary>
	private bool _NeedTurnOnOrthographicCamera;

	private bool _NeedTurnOnDialogCamera;

	/// <summary>
	/// Set by ShowOutfit before it checks anything, because WearCharacterCloths and showImageShare
	/// read the outfit list, zoom, animations and background from it.
	/// </summary>
	public ChatInfo ShareOutfitInfo;

	public ChatInfo ShareBoutiqueInfo;

	private bool DialogCameraPreviousState;

	/// <summary>
	/// Records whether the scene characters were visible before an outfit preview hid them, so
	/// closing the preview shows them again only in that case.
	/// </summary>
	private bool ShowCaracterPreviousState;

	private byte[] _imageRawData;

	private ICommand _ChatCloseCommand;

	private ICommand _SocialCommand;

	private ICommand _MysteryCommand;

	private bool SendTenjinMysteryBoxReady;

	private ICommand _SendMessageCommand;

	private ICommand _InfoClickedCommand;

	private ICommand _ProfileCommand;

	private ICommand _SnapBoutiqueCommand;

	private ICommand _ShareBoutiqueCommand;

	public enum StatusBarType
	{
		None = 0,
		Normal = 1,
		White = 2,
		Half = 3,
		IsometricBoutique = 4,
		SnapshotBoutique = 5
	}

	public LevelConfig CurrentLevelConfig { get; private set; }

	public VIPLevelConfig NextVIP_LevelConfig { get; private set; }

	public DownloadProgressViewModel ProgressViewModel { get; private set; }

	public bool UpdateIndicatorPosition
	{
		get
		{
			return _UpdateIndicatorPosition;
		}
		set
		{
			_UpdateIndicatorPosition = value;
			RaisePropertyChanged(() => UpdateIndicatorPosition);
		}
	}

	public ObservableCollection<ChatElementViewModel> ChatList
	{
		get
		{
			return _ChatList;
		}
		set
		{
			_ChatList = value;
			RaisePropertyChanged(() => ChatList);
		}
	}

	public int SocialNotifyCount
	{
		get
		{
			return _SocialNotifyCount;
		}
		set
		{
			_SocialNotifyCount = value;
			RaisePropertyChanged(() => SocialNotifyCount);
		}
	}

	public ClubContainer ClubContainer
	{
		get
		{
			return _ClubContainer;
		}
		set
		{
			_ClubContainer = value;
			RaisePropertyChanged(() => ClubContainer);
		}
	}

	public bool IsResetChatList
	{
		get
		{
			return _IsResetChatList;
		}
		set
		{
			_IsResetChatList = value;
			RaisePropertyChanged(() => IsResetChatList);
		}
	}

	public bool IsOpenChat
	{
		get
		{
			return _OpenChat;
		}
		set
		{
			// The old value is saved before the new one is stored; calling this setter twice in a
			// row therefore overwrites what SetLastOpenChatState would restore.
			_PreviousOpenChat = _OpenChat;
			_OpenChat = value;
			// Invoked without a null check; the constructor assigns a no-op delegate so the call
			// works when no view has subscribed.
			OnOpenningChatWindow(_OpenChat);
			RaisePropertyChanged(() => IsOpenChat);
			if (!_OpenChat)
			{
				OmgGoogleAnalyticsService.Instance.LogScreen("MainMenu");
			}
		}
	}

	/// <summary>
	/// Reassigns through the property, so the window callback, change notification and screen log
	/// all run again, and the current state becomes the new "previous" one.
	/// </summary>
	public void SetLastOpenChatState()
	{
		IsOpenChat = _PreviousOpenChat;
	}

	public ClubInfo ClubInfo
	{
		get
		{
			return _ClubInfo;
		}
		set
		{
			_ClubInfo = value;
			RaisePropertyChanged(() => ClubInfo);
		}
	}

	public string ShowOutfitLevel
	{
		get
		{
			return _ShowOutfitLevel;
		}
		set
		{
			_ShowOutfitLevel = value;
			RaisePropertyChanged(() => ShowOutfitLevel);
		}
	}

	public string ShowOutfitName
	{
		get
		{
			return _ShowOutfitName;
		}
		set
		{
			_ShowOutfitName = value;
			RaisePropertyChanged(() => ShowOutfitName);
		}
	}

	public bool IsShowOutfit
	{
		get
		{
			return _ShowOutfit;
		}
		set
		{
			_ShowOutfit = value;
			RaisePropertyChanged(() => IsShowOutfit);
		}
	}

	public bool IsShowBoutique
	{
		get
		{
			return _IsShowBoutqiue;
		}
		set
		{
			_IsShowBoutqiue = value;
			RaisePropertyChanged(() => IsShowBoutique);
		}
	}

	public StatusBarType CurrentStatusBarType
	{
		get
		{
			return _CurrentStatusBarType;
		}
		set
		{
			_CurrentStatusBarType = value;
			RaisePropertyChanged(() => CurrentStatusBarType);
		}
	}

	public string ContestBgTexture
	{
		get
		{
			return _contestBgTexture;
		}
		set
		{
			_contestBgTexture = value;
			RaisePropertyChanged(() => ContestBgTexture);
		}
	}

	public int PanelDepth
	{
		get
		{
			return _PanelDepth;
		}
		set
		{
			_PanelDepth = value;
			RaisePropertyChanged(() => PanelDepth);
		}
	}

	public bool IsShowStatusBar
	{
		get
		{
			return _IsShowStatusBar;
		}
		set
		{
			_IsShowStatusBar = value;
			RaisePropertyChanged(() => IsShowStatusBar);
		}
	}

	public bool ShareBoutiqueEnabled
	{
		get
		{
			return _ShareBoutiqueEnabled;
		}
		set
		{
			_ShareBoutiqueEnabled = value;
			RaisePropertyChanged(() => ShareBoutiqueEnabled);
		}
	}

	public bool ShowVipContainer
	{
		get
		{
			return _showVipContainer;
		}
		set
		{
			_showVipContainer = value;
			RaisePropertyChanged(() => ShowVipContainer);
		}
	}

	public Action OnOpenedChatWindow { get; set; }

	public bool CanEnableSocial
	{
		get
		{
			return false;
		}
	}

	public MainMenuViewModel MainMenuViewModel { get; private set; }

	public ContestIndicatorViewModel ContestIndicatorViewModel { get; private set; }

	/// <summary>
	/// The order matters: the level and VIP configs are copied from the main menu before the
	/// subscriptions start, because UpdateXp and UpdateVipPt read them.
	/// </summary>
	public StatusBarViewModel(MainMenuViewModel mmvm)
	{
		_ClubContainer = new ClubContainer();
		OnOpenningChatWindow = delegate
		{
		};
		_CurrentStatusBarType = StatusBarType.Normal;
		_IsShowStatusBar = true;
		OutfitList = new List<string>();
		OnOpenPopup = delegate
		{
		};
		ProgressViewModel = new DownloadProgressViewModel();
		// Registers this instance globally before any subscription fires, so code that reaches it
		// through GameController sees it during the updates that follow.
		GameController.Instance.StatusBarViewModel = this;
		UserDataService = mmvm.UserDataService;
		CurrentLevelConfig = mmvm.CurrentLevelConfig;
		NextVIP_LevelConfig = mmvm.CurrentVIP_LevelConfig;
		MainMenuViewModel = mmvm;
		ContestIndicatorViewModel = new ContestIndicatorViewModel(UserDataService, ContestIndicatorPosition.Boutique);
		ContestIndicatorViewModel.Init();
		// Weak subscriptions are added as disposables, so they are released together with this
		// view model and do not keep the user data pinned to it.
		AddDisposable(base.UserDataService.UserData.WeakSubscribe(() => UserDataService.UserData.UserXp, UpdateXp));
		AddDisposable(base.UserDataService.UserData.WeakSubscribe(() => UserDataService.UserData.UserLevel, UpdateLevel));
		AddDisposable(base.UserDataService.UserData.WeakSubscribe(() => UserDataService.UserData.UserVIP_Pt, UpdateVipPt));
		AddDisposable(base.UserDataService.UserData.WeakSubscribe(() => UserDataService.UserData.UserVIP_Level, UpdateVipLevel));
		AddDisposable(base.UserDataService.UserData.WeakSubscribe(() => UserDataService.UserData.UserKey, UpdateKey));
		CachedUserLevel = base.UserDataService.UserData.UserVIP_Level;
		base.UserDataService.CheckAndUnlockSpecialDealItems();
		// Earns zero VIP points, then UpdateVipPt sets the bar at once instead of waiting for a
		// points change. The flag below is set only after both calls.
		base.UserDataService.EarnVIP_Pt(0, TransactionPlace.IAP);
		UpdateVipPt();
		ShowVipContainer = GameController.Instance.IsVIPFeatureEnabled;
		base.UserDataService.IsInitVipComplete = true;
	}

	/// <summary>
	/// Handles replies on the channels of clubs the player asked to join. For the player's own
	/// JOIN_CLUB, or an UPDATE_CLUB that rejects the request, every channel is dropped, the club id
	/// is saved and the social service is registered again. Only a join also closes the club panels
	/// and the status bar popups and queues the JoinClub popup, once registration calls back.
	/// </summary>
	public void OnRequestingClubJoined(ChatInfo info)
	{
		if (info.MessageType == ChatType.JOIN_CLUB && info.UserId.Equals(DynamoDBService.MyUserProfile.user_id))
		{
			ChatService.UnSubscribeAllChannel();
			ClubService.SaveClubId(info.ClubId);
			Setup.RegisterSocialMediaService(delegate
			{
				GameController.Instance.CloseClubPanels();
				CloseStatusBarPopups(true);
				GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.JoinClub);
			}, false);
		}
		else if (info.MessageType == ChatType.UPDATE_CLUB && info.IsRejectJoinClub)
		{
			ChatService.UnSubscribeAllChannel();
			ClubService.SaveClubId(info.ClubId);
			Setup.RegisterSocialMediaService(null, false);
		}
		else
		{
			info.Print();
		}
	}

	/// <summary>
	/// Opens a panel chosen by number: 1 opens the gem shop with a required amount of 0, 2 the VIP
	/// panel, 3 VIP level-up and 4 the avatar dialog with slide show 1. Any other value does
	/// nothing.
	/// </summary>
	public void ShowViewModel(int i)
	{
		switch (i)
		{
		case 1:
		{
			// The shop flag is cleared by the close callback passed to ShowViewModel.
			GameController.Instance.IsIapPanelShowing = true;
			IapPanelViewModel.Parameters parameter = new IapPanelViewModel.Parameters();
			parameter.CurrencyType = CurrencyType.CURRENCY_GEM;
			parameter.RequiredAmount = 0;
			ShowViewModel<IapPanelViewModel>(parameter, null, delegate
			{
				GameController.Instance.IsIapPanelShowing = false;
			});
			break;
		}
		case 2:
			GameController.Instance.IsIapPanelShowing = true;
			ShowViewModel<VIPPanelViewModel>();
			break;
		case 3:
			ShowViewModel<VIPLevelUpPanelViewModel>();
			break;
		case 4:
		{
			SingleAvatarDialogViewModel.Parameters parameters = new SingleAvatarDialogViewModel.Parameters();
			parameters.SlideShowId = 1;
			ShowViewModel<SingleAvatarDialogViewModel>(parameters, null, delegate
			{
			});
			break;
		}
		}
	}

	/// <summary>
	/// Runs whenever the club state may have changed. When connected with a club, it loads history
	/// once and then subscribes; when connected without a club, it listens on every requested club
	/// channel; when disconnected, it resets the history flag and closes club panels and popups. In
	/// every case it then syncs the stored profile level once.
	/// </summary>
	public void OnClubInfoChanged()
	{
		string text = "OnClubInfoChanged\n";
		text += $"IsConnected: {ChatService.IsConnected}\n";
		text += $"ClubStatus: {ClubService.ClubStatus}\n";
		text += $"IsLoadedHistory Loaded: {IsLoadedHistory}\n";
		GameController.Instance.LogWarning(text);
		if (ChatService.IsConnected)
		{
			OmgGoogleAnalyticsService.Instance.LogGameActionEvent("Social_Connect_RealtimeFramework", int.Parse(DynamoDBService.MyUserProfile.user_level));
			switch (ClubService.ClubStatus)
			{
			case ClubStatus.HASCLUB:
			{
				ClubContainer.HasClub = true;
				RaisePropertyChanged(() => ClubContainer);
				if (!IsLoadedHistory)
				{
					// The callback checks IsLoadedHistory again because two requests can be in
					// flight before the first one returns; only the first result replaces
					// ChatList.
					ClubService.GetClubChatHistory(ClubService.MyClubInfo.ClubId, delegate(LoadingStatus status, List<ChatInfo> history)
					{
						if (!IsLoadedHistory)
						{
							// Like, unlike, delete and update events are dropped because they
							// change existing entries rather than appear in the list. Reverse,
							// Take(50), Reverse keeps the newest 50 in their original order: with
							// 120 items left, items 71 to 120 remain, oldest first.
							ChatList = new ObservableCollection<ChatElementViewModel>(from x in history.Where(delegate(ChatInfo x)
							{
								if (x.MessageType != ChatType.LIKE_MESSAGE && x.MessageType != ChatType.UNLIKE_MESSAGE && x.MessageType != ChatType.DELETE_MESSAGE)
								{
									return x.MessageType != ChatType.UPDATE_CLUB;
								}
								return false;
							}).Reverse().Take(50)
								.Reverse()
								select CreateChatElement(x));
							IsLoadedHistory = true;
						}
						// The subscription is made only after the history has been placed, so live
						// messages are appended after the loaded ones.
						if (!ChatService.IsSubscribed(ClubService.MyClubInfo.ClubId))
						{
							ChatService.SubscribeClubChannel(OnGetMessage);
						}
					});
				}
				else if (!ChatService.IsSubscribed(ClubService.MyClubInfo.ClubId))
				{
					ChatService.SubscribeClubChannel(OnGetMessage);
				}
				ClubInfo = ClubService.MyClubInfo;
				break;
			}
			default:
				// Listens on each requested club channel, so join and reject replies reach
				// OnRequestingClubJoined. The entry "none" is skipped, and so are channels already
				// subscribed.
				foreach (string request_club_id in DynamoDBService.MyUserProfile.request_club_ids)
				{
					if (!request_club_id.Equals("none") && !ChatService.IsSubscribed(request_club_id))
					{
						ChatService.SubscribeChannel(request_club_id, OnRequestingClubJoined);
					}
				}
				break;
			}
		}
		else
		{
			IsLoadedHistory = false;
			bool result = GameController.Instance.CloseClubPanels();
			bool flag = CloseStatusBarPopups(true);
		}
		if (!isPopupShown)
		{
			isPopupShown = true;
		}
		if (!IsUpdatedUserLevel)
		{
			// With the "none" or "UserId" placeholder ids, the method returns before setting
			// IsUpdatedUserLevel, so the sync is tried again on the next call.
			if (string.Equals(DynamoDBService.MyUserProfile.user_id, "none") || string.Equals(DynamoDBService.MyUserProfile.user_id, "UserId"))
			{
				return;
			}
			int userLevel = GameController.Instance.UserDataService.UserData.UserLevel;
			// Only writes the profile when the stored level differs; for example a stored "12"
			// with a local level of 14 becomes "14" and is uploaded.
			if (int.Parse(DynamoDBService.MyUserProfile.user_level) != userLevel)
			{
				DynamoDBService.MyUserProfile.user_level = userLevel.ToString();
				DynamoDBService.UpdateUserLevel();
			}
			IsUpdatedUserLevel = true;
		}
	}

	/// <summary>
	/// Applies one live chat event. Leaves, deletes, likes and club updates return early.
	/// CHANGE_LEADER does not return, so it then goes through the channel check at the bottom like
	/// a plain message. Only messages on the club channel are added to the list or matched to a
	/// pending send.
	/// </summary>
	public void OnGetMessage(ChatInfo info)
	{
		info.Print();
		if (info.MessageType == ChatType.LEAVE_CLUB)
		{
			// If the player left, the channel is dropped, the status becomes NOCLUB and the list
			// is emptied. IsLoadedHistory is cleared so that rejoining reloads the history.
			if (info.UserId.Equals(DynamoDBService.MyUserProfile.user_id))
			{
				ChatService.UnSubscribeChannel(ClubService.MyClubInfo.ClubId);
				ClubService.ClubStatus = ClubStatus.NOCLUB;
				IsLoadedHistory = false;
				ChatList = new ObservableCollection<ChatElementViewModel>();
				GameController.Instance.CloseClubPanels(false);
				CloseStatusBarPopups(true);
			}
			else
			{
				if (!IsOpenChat)
				{
					SocialNotifyCount++;
				}
				ChatList.Add(CreateChatElement(info).SetCreateAction(delegate
				{
					RaisePropertyChanged(() => ChatList);
				}));
			}
			return;
		}
		else if (info.MessageType == ChatType.CHANGE_LEADER)
		{
			if (info.UserId == DynamoDBService.MyUserProfile.user_id)
			{
				GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.ChangeLeader);
				DynamoDBService.MyUserProfile.club_position = "Leader";
			}
		}
		else if (info.MessageType == ChatType.DELETE_MESSAGE)
		{
			// Deletes only mark the matching element as Removed, keeping the list indices stable.
			// An unknown message id still raises a ChatList change.
			ChatElementViewModel chatElementViewModel = ChatList.Where((ChatElementViewModel x) => x.ChatInfo.MessageId.Equals(info.MessageId)).FirstOrDefault();
			if (chatElementViewModel != null)
			{
				chatElementViewModel.Removed = true;
			}
			RaisePropertyChanged(() => ChatList);
			return;
		}
		else if (info.MessageType == ChatType.LIKE_MESSAGE || info.MessageType == ChatType.UNLIKE_MESSAGE)
		{
			// The incoming LikeList replaces the local one, which settles the optimistic change
			// OnChatLikeClickEvent made.
			ChatElementViewModel chatElementViewModel2 = ChatList.Where((ChatElementViewModel x) => x.ChatInfo.MessageId.Equals(info.MessageId)).FirstOrDefault();
			if (chatElementViewModel2 != null)
			{
				chatElementViewModel2.ChatInfo.LikeList = info.LikeList;
				chatElementViewModel2.RaisePropertyChanged(() => chatElementViewModel2.ChatInfo);
			}
			return;
		}
		else if (info.MessageType == ChatType.UPDATE_CLUB)
		{
			UpdateSocial();
			return;
		}
		if (info.Channel.Equals(ChatService.ClubChannelName(string.Empty)))
		{
			// The player's own message is the echo of one already added by
			// AddToChatListImmediately, so the element with the same MessageId only has its
			// sending marker turned off instead of being added twice.
			if (info.UserId.Equals(DynamoDBService.MyUserProfile.user_id) && ClubService.ClubStatus == ClubStatus.HASCLUB)
			{
				ChatElementViewModel chatElementViewModel3 = ChatList.Where((ChatElementViewModel x) => x.ChatInfo.MessageId == info.MessageId).FirstOrDefault();
				if (chatElementViewModel3 != null)
				{
					chatElementViewModel3.ShowSendingCommand.Execute(false);
				}
			}
			else
			{
				// The unread count grows only while the chat is closed; DoSocial sets it back to 0
				// when the chat opens.
				if (!IsOpenChat)
				{
					SocialNotifyCount++;
				}
				ChatList.Add(CreateChatElement(info).SetCreateAction(delegate
				{
					if (IsOpenChat)
					{
						RaisePropertyChanged(() => ChatList);
					}
					else
					{
						// While the chat is closed, the list refresh is deferred by appending a
						// handler to OnOpenedChatWindow; one handler is added for each message
						// received while closed.
						OnOpenedChatWindow += delegate
						{
							RaisePropertyChanged(() => ChatList);
						};
					}
				}));
			}
		}
	}

	/// <summary>
	/// Reloads the profile, then the player's club. When a club exists, its id is saved and its
	/// display name is stored under the "CLUB" pref that DoSocial reads.
	/// </summary>
	public void UpdateSocial()
	{
		DynamoDBService.GetUserProfile(delegate(LoadingStatus status, UserProfile profile)
		{
			ClubService.GetMyClub(DynamoDBService.MyUserProfile, delegate(ClubStatus cs)
			{
				if (cs == ClubStatus.HASCLUB)
				{
					ClubService.SaveClubId();
					PlayerPrefs.SetString("CLUB", ClubService.MyClubInfo.ClubDisplayName);
				}
			});
		}, FacebookService.FacebookId, true, false);
	}

	/// <summary>
	/// Both XP values are computed properties, so raising them is enough for the view to read them
	/// again.
	/// </summary>
	private void UpdateXp(object sender = null, PropertyChangedEventArgs e = null)
	{
		RaisePropertyChanged(() => XpBarLabelText);
		RaisePropertyChanged(() => XpBarProgress);
	}

	private void UpdateLevel(object sender = null, PropertyChangedEventArgs e = null)
	{
		ShowVipContainer = GameController.Instance.IsVIPFeatureEnabled;
		// The new level config must be in place before UpdateXp, because the XP text and progress
		// divide by its RequireXp.
		CurrentLevelConfig = base.UserDataService.CurrentLevelConfig;
		MainMenuViewModel.UpdateLevel();
		UpdateXp();
	}

	private void UpdateVipPt(object sender = null, PropertyChangedEventArgs e = null)
	{
		ShowVipContainer = GameController.Instance.IsVIPFeatureEnabled;
		// Progress is the current points over the RequirePoints of the config picked for those
		// points: 250 of 500 gives 0.5.
		VipPtBarProgress = (float)base.UserDataService.UserData.UserVIP_Pt / (float)base.UserDataService.GetVIP_LevelConfigByPoint(base.UserDataService.UserData.UserVIP_Pt).RequirePoints;
	}

	public void UpdateVipLevel(object sender = null, PropertyChangedEventArgs e = null)
	{
		if (CachedUserLevel < base.UserDataService.UserData.UserVIP_Level)
		{
		}
	}

	private void UpdateKey(object sender = null, PropertyChangedEventArgs e = null)
	{
		RaisePropertyChanged(() => KeyLabelText);
	}

	/// <summary>
	/// Formatted as current over maximum, for example "3/5".
	/// </summary>
	public string KeyLabelText => $"{base.UserDataService.UserData.UserKey}/{base.UserDataService.UserData.UserMaxKey}";

	public string XpBarLabelText => $"{base.UserDataService.UserData.UserXp}/{CurrentLevelConfig.RequireXp}";

	/// <summary>
	/// Float division: 30 XP with a RequireXp of 120 gives 0.25. A RequireXp of 0 gives infinity,
	/// or NaN when the XP is also 0, rather than an exception.
	/// </summary>
	public float XpBarProgress => (float)base.UserDataService.UserData.UserXp / (float)CurrentLevelConfig.RequireXp;

	public float VipPtBarProgress
	{
		get
		{
			return _VipPtBarProgress;
		}
		set
		{
			_VipPtBarProgress = value;
			RaisePropertyChanged(() => VipPtBarProgress);
		}
	}

	/// <summary>
	/// Creates the chat list with the club history the chat's connection brought and hooks pause
	/// and resume; a resume refreshes the profile and club through UpdateSocial. The club state the
	/// social service reported before the status bar existed is applied at once (with the profile
	/// level sync).
	/// </summary>
	public void Init()
	{
		ChatList = new ObservableCollection<ChatElementViewModel>(ClubService.History.Select(CreateChatElement));
		Subscribe<ResumeGameMessage>(ResumeGame);
		Subscribe<PauseGameMessage>(PauseGame);
		OnClubInfoChanged();
	}

	private void ResumeGame(ResumeGameMessage message)
	{
		UpdateSocial();
	}

	private void PauseGame(PauseGameMessage message)
	{
		// Logs a session in which the chat tried to connect at least once but never connected.
		if (ChatService.TriedConnect > 0 && ChatService.ConnectedCount == 0)
		{
			OmgGoogleAnalyticsService.Instance.LogRealtimeWithEvent("Social_SessionNotConnected_RealtimeFramework", string.Empty);
		}
	}

	/// <summary>
	/// ShowPanelMask is a plain field, so changing it raises no notification; only PanelDepth does.
	/// </summary>
	public void SetPanelDepth(int panelDepth, bool showPanelMask = false)
	{
		PanelDepth = panelDepth;
		ShowPanelMask = showPanelMask;
	}

	/// <summary>
	/// Acts as a toggle: if an outfit is already shown, it closes the top popup and returns,
	/// although ShareOutfitInfo has already been replaced. An outfit list with exactly one entry is
	/// treated as an image URL; otherwise a character is built and dressed from the list.
	/// </summary>
	public void ShowOutfit(string cId, ChatInfo info)
	{
		ShareOutfitInfo = info;
		if (IsShowOutfit)
		{
			CloseStatusBarPopups();
			return;
		}
		OutfitList = info.OutfitList;
		if (GameController.Instance.IsOrthographicCameraRunning)
		{
			// The dress-up character is deactivated and the camera turned off before the preview
			// takes over; CloseStatusBarPopups reverses both when the flag is set.
			GameController.Instance.OrthographicCameraSetup.CharacterRoot.GetChild(0).gameObject.SetActive(false);
			GameController.Instance.TurnOffOrthographicCamera();
			_NeedTurnOnOrthographicCamera = true;
		}
		if (GameController.Instance.IsDialogCameraRunning)
		{
			GameController.Instance.TurnOffDialogCamera();
			_NeedTurnOnDialogCamera = true;
		}
		if (ShareOutfitInfo.OutfitList.Count() == 1)
		{
			showImageShare();
			_Character = null;
		}
		else
		{
			// Assignment inside the condition: the current visibility is stored first, and the
			// characters are hidden only when they were showing.
			if (ShowCaracterPreviousState = GameController.Instance.CharacterService.IsShowingChataracter)
			{
				GameController.Instance.CharacterService.HideCharacters();
			}
			// cId must parse as an int, or int.Parse throws before any preview state is set.
			_Character = GameController.Instance.CharacterService.CreateOthographicCharacter(int.Parse(cId), DialogCharacter.DialogPosition.ShareOutfit);
			_Character.EquipmentController.UnequipAllItems(true);
			_Character.EquipmentController.AdjustHeelHeight();
			OmgBundleUpdateService omgBundleUpdateService = GameController.Instance.OmgBundleUpdateService;
			OrthographicCharacter character = _Character;
			UserProfile user = new UserProfile
			{
				wearing_list = info.OutfitList,
				face_animation_asset_path = info.FaceAnimationId,
				body_animation_asset_path = info.BodyAnimationId
			};
			// If any profile asset still needs downloading, the progress view loads it and calls
			// WearCharacterCloths afterwards; otherwise the character is dressed at once.
			if (omgBundleUpdateService.CheckUserProfileAssetDownload(character, user, info.OutfitBackgroundImage) > 0)
			{
				ProgressViewModel.StartLoadAvatarItems(_Character, WearCharacterCloths);
			}
			else
			{
				WearCharacterCloths();
			}
			// The dialog camera depth is saved so closing the preview can restore it.
			_CameraDepth = GameController.Instance.DialogCamera.depth;
		}
		ShowOutfitName = info.Name;
		ShowOutfitLevel = info.UserLevel;
		IsShowOutfit = true;
	}

	/// <summary>
	/// Toggle: a second call while the boutique is shown closes the top popup instead of opening it
	/// again.
	/// </summary>
	public void ShowBoutique(ChatInfo info)
	{
		ShareBoutiqueInfo = info;
		if (IsShowBoutique)
		{
			CloseStatusBarPopups();
		}
		else
		{
			IsShowBoutique = true;
		}
	}

	public byte[] ResultImageRawData
	{
		get
		{
			return _imageRawData;
		}
		set
		{
			_imageRawData = value;
			RaisePropertyChanged(() => ResultImageRawData);
		}
	}

	public void WearCharacterCloths()
	{
		// Dresses the preview character from ShareOutfitInfo, reloads cosmetics, adjusts the heels
		// and only then turns the camera on, so the first frame shows the finished outfit.
		_Character.EquipmentController.EquipAllItems(_Character.GetWearCloth(ShareOutfitInfo.OutfitList), true);
		_Character.EquipmentController.ReloadJsonItems(EvdaFen.Efa.CosmeticPart.All, true);
		_Character.EquipmentController.AdjustHeelHeight();
		GameController.Instance.TurnOnOrthographicCamera();
		if (_NeedTurnOnOrthographicCamera)
		{
			// A zoom outside 0 to 2 falls back to 0 (5 becomes 0, 2 stays 2). The last argument is
			// 1 when the preview replaced a running orthographic camera and 0 otherwise.
			GameController.Instance.OrthographicCameraSetup.SetZoom((ShareOutfitInfo.ZoomLevel >= 0 && ShareOutfitInfo.ZoomLevel <= 2) ? ShareOutfitInfo.ZoomLevel : 0, delegate
			{
			}, 1);
		}
		else
		{
			GameController.Instance.OrthographicCameraSetup.SetZoom((ShareOutfitInfo.ZoomLevel >= 0 && ShareOutfitInfo.ZoomLevel <= 2) ? ShareOutfitInfo.ZoomLevel : 0, delegate
			{
			}, 0);
		}
		GameController.Instance.OrthographicCameraSetup.ChangeToShareOutfitMode();
		_Character.PlayIdleAnimation(ShareOutfitInfo.FaceAnimationId, ShareOutfitInfo.BodyAnimationId);
		// An empty background string is stored as null, so bindings see a single "no background"
		// value.
		ContestBgTexture = (string.IsNullOrEmpty(ShareOutfitInfo.OutfitBackgroundImage) ? null : ShareOutfitInfo.OutfitBackgroundImage);
	}

	public void showImageShare()
	{
		// ContestBgTexture is set to the literal "show" before the image arrives; the callback
		// then stores the loaded bytes in ResultImageRawData.
		ContestBgTexture = "show";
		string url = ShareOutfitInfo.OutfitList[0];
		UIThreadDispatcher.Instance.EnqueueOnMainThread(ContestService.LoadImageAsyncEnumerator(0, url, delegate(int rid, bool success, byte[] rawData)
		{
			ResultImageRawData = rawData;
		}));
	}

	public void SetStatus(StatusBarType type)
	{
		CurrentStatusBarType = type;
	}

	/// <summary>
	/// Closes popups in the order boutique, outfit, chat. Without forceCloseAll it closes only the
	/// first one open: with the boutique and chat open, the first call closes the boutique and the
	/// second closes the chat. Returns whether anything was closed.
	/// </summary>
	public bool CloseStatusBarPopups(bool forceCloseAll = false)
	{
		bool result = false;
		if (IsShowBoutique)
		{
			result = true;
			IsShowBoutique = false;
			if (!forceCloseAll)
			{
				return result;
			}
		}
		if (IsShowOutfit)
		{
			result = true;
			IsShowOutfit = false;
			// Stops the download view, so a download that finishes later does not show over a
			// closed preview.
			ProgressViewModel.IsDownloading = false;
			// _Character is null for image shares, so the character cleanup and depth restore run
			// only for dressed previews.
			if (_Character != null)
			{
				GameController.Instance.DialogCamera.depth = _CameraDepth;
				GameController.Instance.CharacterService.RemoveOrthographicCharacter(_Character);
				if (ShowCaracterPreviousState)
				{
					GameController.Instance.CharacterService.ShowCharacters(true);
				}
			}
			// The orthographic flag is checked first: the dress-up scene is reactivated and its
			// zoom reset. Otherwise the dialog camera comes back, or the preview camera is simply
			// turned off.
			if (_NeedTurnOnOrthographicCamera)
			{
				_NeedTurnOnOrthographicCamera = false;
				GameController.Instance.OrthographicCameraSetup.CharacterRoot.GetChild(0).gameObject.SetActive(true);
				GameController.Instance.TurnOnOrthographicCamera();
				GameController.Instance.OrthographicCameraSetup.SetupDressupCamera();
				GameController.Instance.MainMenuViewModel.DressupViewModel.ResetZoom();
			}
			else if (_NeedTurnOnDialogCamera)
			{
				_NeedTurnOnDialogCamera = false;
				GameController.Instance.TurnOnDialogCamera();
				GameController.Instance.TurnOffOrthographicCamera();
			}
			else
			{
				GameController.Instance.TurnOffOrthographicCamera();
			}
			if (!forceCloseAll)
			{
				return result;
			}
		}
		if (IsOpenChat)
		{
			IsOpenChat = false;
			result = true;
			if (!forceCloseAll)
			{
				return result;
			}
		}
		return result;
	}

	public void SwitchStatusBar(bool IsOn)
	{
		// Assigns only on a real change, so no notification is raised when the value is the same.
		if (IsShowStatusBar != IsOn)
		{
			IsShowStatusBar = IsOn;
		}
	}

	/// <summary>
	/// Adds or removes the player's id in LikeList before sending, so the heart updates at once;
	/// the LIKE or UNLIKE echo in OnGetMessage later overwrites the list.
	/// </summary>
	private void OnChatLikeClickEvent(BaseViewModel bvm)
	{
		ChatElementViewModel chatElementViewModel = (ChatElementViewModel)bvm;
		if (!chatElementViewModel.ChatInfo.IsLiked)
		{
			chatElementViewModel.ChatInfo.LikeList.Add(DynamoDBService.MyUserProfile.user_id);
		}
		else
		{
			chatElementViewModel.ChatInfo.LikeList.Remove(DynamoDBService.MyUserProfile.user_id);
		}
		ChatService.SendLikeMessage(chatElementViewModel.ChatInfo);
		chatElementViewModel.RaisePropertyChanged(() => chatElementViewModel.ChatInfo);
	}

	private void OnChatClickEvent(BaseViewModel bvm)
	{
		ChatElementViewModel chatElementViewModel = (ChatElementViewModel)bvm;
		// Outfit taps are ignored while ShareOutfitEnabled is off; other message types do nothing.
		if (chatElementViewModel.ChatInfo.MessageType == ChatType.OUTFIT_MESSAGE)
		{
			if (!VersionController.ShareOutfitEnabled)
			{
				return;
			}
			ShowOutfit(chatElementViewModel.ChatInfo.CharacterId, chatElementViewModel.ChatInfo);
		}
		else if (chatElementViewModel.ChatInfo.MessageType == ChatType.BOUTIQUE_MESSAGE)
		{
			ShowBoutique(chatElementViewModel.ChatInfo);
		}
	}

	private void OnChatDeleteClickEvent(BaseViewModel bvm)
	{
		ChatElementViewModel chatElementViewModel = (ChatElementViewModel)bvm;
		ChatService.SendDeleteMessage(chatElementViewModel.ChatInfo);
	}

	/// <summary>
	/// Every list element is built here so that like, delete and tap events always come back to
	/// this view model; the delegates keep this instance referenced from each element.
	/// </summary>
	private ChatElementViewModel CreateChatElement(ChatInfo info)
	{
		ChatElementViewModel chatElementViewModel = new ChatElementViewModel();
		chatElementViewModel.ChatInfo = info;
		chatElementViewModel.OnChatLikeClickEvent += OnChatLikeClickEvent;
		chatElementViewModel.OnChatDeleteClickEvent += OnChatDeleteClickEvent;
		chatElementViewModel.OnChatClickEvent += OnChatClickEvent;
		chatElementViewModel.StatusBarViewModel = this;
		return chatElementViewModel;
	}

	public void SetShareBoutiqueBtn(bool enable)
	{
		if (ClubService.HasClub && CanEnableSocial)
		{
			ShareBoutiqueEnabled = enable;
		}
	}

	/// <summary>
	/// ShowVIPCommand, ClubContainerButtonCommand and OutfitCloseCommand build a new command on
	/// every read, unlike the cached commands below.
	/// </summary>
	public ICommand ShowVIPCommand => new MvxCommand(delegate
	{
		ShowVIPPanel();
	});

	public void ShowVIPPanel(VIPLevelConfig vipLevelConfig = null)
	{
		VIPPanelViewModel vIPPanelViewModel = null;
		if (vipLevelConfig != null)
		{
			vIPPanelViewModel = new VIPPanelViewModel(UserDataService);
			vIPPanelViewModel.SelectedVIPLevelConfig = vipLevelConfig;
		}
		// The VIP flag is cleared by the close callback, so it stays true only while the panel is
		// open.
		GameController.Instance.IsVipPanelShowing = true;
		ShowViewModel<VIPPanelViewModel>(vIPPanelViewModel, null, delegate
		{
			GameController.Instance.IsVipPanelShowing = false;
		});
	}

	/// <summary>
	/// The bool argument is passed straight through as forceCloseAll.
	/// </summary>
	public ICommand ChatCloseCommand => _ChatCloseCommand ?? (_ChatCloseCommand = new MvxCommand<bool>(delegate(bool all)
	{
		CloseStatusBarPopups(all);
	}));

	public ICommand SocialCommand => _SocialCommand ?? (_SocialCommand = new MvxCommand(delegate
	{
		DoSocial();
	}));

	/// <summary>
	/// Opens or closes the chat depending on connection and club state. Cheat and maintenance
	/// alerts come first. Without a club, a level gate and intro text apply; with a club and loaded
	/// history, the club chat opens; when disconnected, a reconnect starts. When connected with a
	/// club but the history is not yet loaded, no branch runs and only the final steps apply.
	/// </summary>
	private void DoSocial()
	{
		if (GameController.Instance.IsConfirmedCheat)
		{
			ShowAlert(AlertFactory.CreateCheatRestrictionAlert());
			return;
		}
		if (GameController.Instance.IsMaintain)
		{
			ShowAlert(AlertFactory.CreateCustomAlert("SOCIAL", GameController.Instance.SocialMsg));
			return;
		}
		string text = "Do Social\n";
		text += $"Connection: {ChatService.IsConnected}\n";
		text += $"ClubStatus: {ClubService.ClubStatus}\n";
		GameController.Instance.LogWarning(text);
		if (GameController.Instance.MainMenuViewModel.SelectedIndex == 4)
		{
			StateService.Instance.GoToNormalState();
		}
		if (ChatService.IsConnected && ClubService.ClubStatus == ClubStatus.NOCLUB)
		{
			string @string = PlayerPrefs.GetString("CLUB");
			// The unlock level comes from config as a string and is parsed; with an unlock level
			// of 10, a level 9 player gets the alert and the chat stays shut.
			if (base.UserDataService.UserData.UserLevel < int.Parse(base.UserDataService.GetGeneralConfigValue(GeneralConfigType.SocialJoinClubLevel)))
			{
				ShowAlert(AlertFactory.CreateCustomAlert("FASHION CLUB", $"UNLOCK FASHION CLUB AT LEVEL {base.UserDataService.GetGeneralConfigValue(GeneralConfigType.SocialJoinClubLevel)}."));
				return;
			}
			// An empty "CLUB" pref gives the join intro. A stored name means the player had a club
			// and has lost it, so the text names that club and the pref is cleared, which makes
			// the notice show only once.
			if (string.IsNullOrEmpty(@string))
			{
				ClubContainer.Text = $"Join a Fashion Club to share looks and style advice, make fashionable friends and more!";
				OmgGoogleAnalyticsService.Instance.LogScreen("SocialClubIntro");
			}
			else
			{
				ClubContainer.Text = $"You're no longer in {@string}";
				PlayerPrefs.SetString("CLUB", string.Empty);
				OmgGoogleAnalyticsService.Instance.LogScreen("SocialClubIntroKick");
			}
			ClubContainer.HasClub = false;
			ChatList = new ObservableCollection<ChatElementViewModel>();
			IsOpenChat = !IsOpenChat;
			if (IsOpenChat)
			{
				SocialNotifyCount = 0;
			}
		}
		else if (ChatService.IsConnected && ClubService.ClubStatus == ClubStatus.HASCLUB && IsLoadedHistory)
		{
			PlayerPrefs.SetString("CLUB", ClubService.MyClubInfo.ClubDisplayName);
			ClubContainer.HasClub = true;
			if (!ChatService.IsSubscribed(ClubService.MyClubInfo.ClubId))
			{
				ChatService.SubscribeClubChannel(OnGetMessage);
			}
			IsOpenChat = !IsOpenChat;
			if (IsOpenChat)
			{
				SocialNotifyCount = 0;
				MainMenuViewModel.DressupViewModel.OnSocialPanelOpenned();
			}
		}
		else if (!ChatService.IsConnected || ClubService.ClubStatus == ClubStatus.DISCONNECTED)
		{
			int num = 7000;
			// The code is picked in this order: 7001 if the profile did not load with SUCCESS,
			// else 7002 if the club status is DISCONNECTED, else 7003 if the chat is not
			// connected, else 7000.
			num = ((DynamoDBService.ProfileStatus == LoadingStatus.SUCCESS) ? ((ClubService.ClubStatus == ClubStatus.DISCONNECTED) ? 7002 : ((!ChatService.IsConnected) ? 7003 : 7000)) : 7001);
			ChatCloseCommand.Execute(true);
			Setup.RegisterSocialMediaService(null, true);
			// No connection attempt yet gives a "please wait" alert; after a failed attempt the
			// error code is logged and shown.
			if (ChatService.TriedConnect == 0)
			{
				ShowAlert(AlertFactory.CreateCustomAlert("Connecting Social Network", "Please try shortly..."), delegate
				{
				}, null);
			}
			else
			{
				OmgGoogleAnalyticsService.Instance.LogSocialWithErrorCode("Social_Error", num.ToString());
				ShowAlert(AlertFactory.CreateCustomAlert($"Network Issue {num}", "Can't access social features.  Please try later."), delegate
				{
				}, null);
			}
		}
		// Popups queued during the steps above, such as JoinClub or ChangeLeader, are shown by
		// switching to the popup state.
		if (GameController.Instance.QueuePopupService.QueueCount > 0)
		{
			StateService.Instance.GoToPopupState();
		}
		RaisePropertyChanged(() => ClubContainer);
	}

	public ICommand MysteryCommand => _MysteryCommand ?? (_MysteryCommand = new MvxCommand(delegate
	{
		DoMystery();
	}));

	private void DoMystery()
	{
		MainMenuViewModel.ShowMysteryPanel();
	}

	public ICommand SendMessageCommand => _SendMessageCommand ?? (_SendMessageCommand = new MvxCommand<string>(DoSendChatMessage));

	/// <summary>
	/// Shares the current look of character 1. A missing expression uses animation id 0 and a
	/// missing pose uses the idle body animation. The sent message is added at once, then
	/// SocialCommand is run, which toggles the chat window through DoSocial.
	/// </summary>
	public void DoShareOutfit(string msg, string bgTexture, string url)
	{
		bool flag = string.IsNullOrEmpty(bgTexture);
		// An empty bgTexture selects the challenge event name; any other value selects the
		// dress-up name.
		string eventId = (!flag) ? "Share_Outfit_from_Dressup" : "Share_Outfit_from_Challenge";
		OmgGoogleAnalyticsService.Instance.LogSocialWithLevelEvent(eventId, base.UserDataService.UserData.UserLevel);
		UserCharacter userCharacterByCharacterId = base.UserDataService.GetUserCharacterByCharacterId(1);
		Pose pose = base.UserDataService.GetUserCharacterEquippedPose(userCharacterByCharacterId);
		Expression userCharacterEquippedExpression = base.UserDataService.GetUserCharacterEquippedExpression(userCharacterByCharacterId);
		List<string> list = new List<string>();
		list.Add(url);
		ChatInfo chatInfo = ChatService.SendShareOutFitMessage(1.ToString(), list, msg, AssetEfaService.GetAnimationPath((userCharacterEquippedExpression != null) ? userCharacterEquippedExpression.FaceAnimationAssetId : 0), AssetEfaService.GetAnimationPath((pose != null) ? pose.BodyAnimationAssetId : DialogCharacter.IdleBodyAnimationAssetId), GameController.Instance.MainMenuViewModel.DressupViewModel.ZoomLevel, bgTexture);
		ChatElementViewModel chatElementViewModel = CreateChatElement(chatInfo.UnescapeDataString());
		AddToChatListImmediately(chatElementViewModel);
		GameController.Instance.StatusBarViewModel.SocialCommand.Execute(null);
	}

	private void DoSendChatMessage(string message)
	{
		// Messages that are empty or only whitespace are dropped, and so is a message the regex
		// replacement leaves empty. Otherwise the cleaned text is what is sent.
		if (string.IsNullOrEmpty(message.Trim()) || string.IsNullOrEmpty(message = Regex.Replace(message, "[^\\w\\s.!,()#$=%&*?^_:-]+", string.Empty)))
		{
			return;
		}
		GameController.Instance.Log("Try Send MSG: " + message);
		OmgGoogleAnalyticsService.Instance.LogSocialWithLevelEvent("Chat", base.UserDataService.UserData.UserLevel);
		// The sent message is unescaped before display so the local copy reads like the text that
		// was typed.
		ChatInfo info = ChatService.SendMessage(DynamoDBService.MyUserProfile, message).UnescapeDataString();
		ChatElementViewModel vm = CreateChatElement(info);
		AddToChatListImmediately(vm);
	}

	/// <summary>
	/// Adds the element with the sending marker on. The echo handled in OnGetMessage turns the
	/// marker off by matching MessageId. IsResetChatList is set so the bound view reacts to the new
	/// entry.
	/// </summary>
	private void AddToChatListImmediately(ChatElementViewModel vm)
	{
		ChatList.Add(vm);
		vm.ShowSendingCommand.Execute(true);
		RaisePropertyChanged(() => ChatList);
		IsResetChatList = true;
	}

	public ICommand InfoClickedCommand => _InfoClickedCommand ?? (_InfoClickedCommand = new MvxCommand<bool>(DoInfo));

	/// <summary>
	/// Opens the info popup for the player's own club and closes all status bar popups.
	/// selectClubRequest is passed through GameController before the popup is queued so the popup
	/// can read it.
	/// </summary>
	private void DoInfo(bool selectClubRequest = false)
	{
		if (OnOpenPopup != null)
		{
			OnOpenPopup();
		}
		// Reads MyClubInfo without a check, so this expects the player to have a club.
		ClubService.SelectedClubId = ClubService.MyClubInfo.ClubId;
		GameController.Instance.SelectClubRequest = selectClubRequest;
		GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.ClubInfo);
		ChatCloseCommand.Execute(true);
		StateService.Instance.GoToPopupState();
	}

	public ICommand ClubContainerButtonCommand => new MvxCommand(delegate
	{
		if (OnOpenPopup != null)
		{
			OnOpenPopup();
		}
		GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.ClubFind);
		StateService.Instance.GoToPopupState();
		ChatCloseCommand.Execute(true);
	});

	public ICommand ProfileCommand => _ProfileCommand ?? (_ProfileCommand = new MvxCommand(delegate
	{
		if (OnOpenPopup != null)
		{
			OnOpenPopup();
		}
		GameController.Instance.MainMenuViewModel.ShowProfileCommand.Execute(null);
	}));

	public ICommand OutfitCloseCommand => new MvxCommand(DoCloseOutfit);

	public ICommand SnapBoutiqueCommand => _SnapBoutiqueCommand ?? (_SnapBoutiqueCommand = new MvxCommand(delegate
	{
		GameController.Instance.MainMenuViewModel.DecorateViewModel.IsSnapShot = true;
	}));

	/// <summary>
	/// Expects the advice text, image URL and thumbnail path joined by ";;", for example
	/// "Nice shop;;url;;" gives three parts. With fewer than three parts the array index throws
	/// before anything is sent.
	/// </summary>
	public ICommand ShareBoutiqueCommand => _ShareBoutiqueCommand ?? (_ShareBoutiqueCommand = new MvxCommand<string>(delegate(string paths)
	{
		string[] array = paths.Split(new string[1]
		{
			";;"
		}, StringSplitOptions.None);
		string groundPath = array[0];
		string wallPath = array[1];
		string scriptPath = array[2];
		ChatInfo chatInfo = ChatService.SendShareBoutiqueMessage(groundPath, wallPath, scriptPath);
		ChatElementViewModel vm = CreateChatElement(chatInfo.UnescapeDataString());
		AddToChatListImmediately(vm);
	}));
}
