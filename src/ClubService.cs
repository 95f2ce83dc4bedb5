/*
 * Holds the player's club state (club info, members, join requests and chat history) as properties
 * whose setters raise PropertyChanged, and offers club operations that report back through
 * callbacks. Club search by name or id posts to the server through ContestService and turns the
 * rows it gets back into ClubInfo objects. MakeLeader sends a club position change through
 * SocialWebService. Every other operation calls its callback at once with FAIL or EMPTY, before it
 * returns, and sends no request. CancelJoinClub and CanRequestJoinClub share JoinClubTimeLimit to
 * space out repeated join requests to the same club.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.ComponentModel;
using System.Collections;
using System.Runtime.CompilerServices;
using EvdaFen;
using EvdaFen.Data;
using EvdaFen.Threading;
using UnityEngine;
using EvdaFen.WebService;
using EvdaFen.WebService.Social;
using EvdaFen.Net.Datamodel;
using Cirrious.CrossCore;
using SellaZo.Services;
using UnityEngine.UI;

public class ClubService : EvdaFen.Data.IDataAccessObject, INotifyPropertyChanged
{
	/// <summary>
	/// A format string where {0} takes the limit and {1} the current length, e.g. with
	/// CLUB_NAME_LIMIT it reads "Max 20 characters (now 23)".
	/// </summary>
	public const string OverCharacterLimitText = "Max {0} characters (now {1})";

	public static readonly string NEW_REQUEST_PREF_KEY = "NEW_CLUB_REQUEST";
	public static readonly int CLUB_NAME_LIMIT = 20; 
	public static readonly int CLUB_DESCRIPTION_LIMIT = 150; 
	/// <summary>
	/// Maps a club id to the game time at which the player cancelled a join request to it;
	/// CanRequestJoinClub reads and clears the entries.
	/// </summary>
	public Dictionary<string, float> JoinClubTimeLimit = new Dictionary<string, float>();

	private Dictionary<string, ClubInfo> _ClubList;

	public event PropertyChangedEventHandler PropertyChanged;

	/// <summary>
	/// The setter stores the value and raises PropertyChanged for this property so listeners
	/// refresh; the three list properties below follow the same pattern.
	/// </summary>
	public ClubInfo MyClubInfo {
		get 
		{
			return _ClubInfo;
		}
		set
		{
			_ClubInfo = value;
			this.RaisePropertyChanged(() => this.MyClubInfo, PropertyChanged);
		}
		
	}


	public List<UserProfile> MyClubMemberList {
		get 
		{
			return _ClubMemberList;
		}
		set
		{
			_ClubMemberList = value;
			this.RaisePropertyChanged(() => this.MyClubMemberList, PropertyChanged);
		}
		
	}

	public List<UserProfile> MyClubRequestList {
		get 
		{
			return _ClubRequestList;
		}
		set
		{
			_ClubRequestList = value;
			this.RaisePropertyChanged(() => this.MyClubRequestList, PropertyChanged);
		}
		
	}

	public List<ChatInfo> History {
		get 
		{
			return _History;
		}
		set
		{
			_History = value;
			this.RaisePropertyChanged(() => this.History, PropertyChanged);
		}
		
	}

	/// <summary>
	/// Neither ClubStatus nor HasClub is assigned by any method in this class; GetMyClub reports
	/// status only through its callback.
	/// </summary>
	public ClubStatus ClubStatus = ClubStatus.DISCONNECTED;
	public bool HasClub = true;
	/// <summary>
	/// Caps how many rows GetClubs turns into ClubInfo, for lookups by id as well as by name.
	/// </summary>
	private int MaxSearchClubCount = 10;
	private ClubInfo _ClubInfo = new ClubInfo();
	private List<UserProfile> _ClubMemberList = new List<UserProfile>();
	private List<UserProfile> _ClubRequestList = new List<UserProfile>();
	private List<ChatInfo> _History = new List<ChatInfo>();

	


	public ClubService() { }

	public string Platform
	{
		get
		{
			string platform = "ggl";
			
			return platform;
		}
	}

	/// <summary>
	/// The status callback runs synchronously inside this call, so the caller must be ready to
	/// handle it before Init returns.
	/// </summary>
	public void Init(UserProfile userProfile, ClubStatusDelegate onClubStatusChanged)
	{
		GetMyClub(userProfile, onClubStatusChanged);

	}

	public string PerferenceClubID
	{
		get
		{
			return string.Empty;
		}
	}

	public string SelectedClubId = string.Empty;
	
	
	public delegate void ClubStatusDelegate(ClubStatus cs);
	public ClubStatusDelegate OnClubStatusChanged;


	public void SaveClubId(string id)
	{
		UserConfigService.Instance.SetString(UserConfigKey.CLUB_ID,id);
	}

	public void SaveClubId()
	{
		SaveClubId(MyClubInfo.ClubId);
	}

	private ClubInfo GetClubInfo(Dictionary<string, string> data)
	{
		string timeFormat = "yyyy-MM-dd HH:mm:ss";
		ClubInfo clubInfo = new ClubInfo();

		return clubInfo;
	}

	/// <summary>
	/// Always reports NOCLUB to the callback and returns an empty string; the target profile is not
	/// read.
	/// </summary>
	public string GetMyClub(UserProfile targetProfile, ClubStatusDelegate onClubStatusChanged)
	{
		onClubStatusChanged (ClubStatus.NOCLUB);

		return string.Empty;
	}

	public void GetClubByName(string clubName, Action<LoadingStatus, List<ClubInfo>> callback)
	{
		GetClubs("club_find", "name", clubName, callback);
	}

	public void GetClubById(string clubId, Action<LoadingStatus, List<ClubInfo>> callback)
	{
		GetClubs("club_get", "club_id", clubId, callback);
	}

	/// <summary>
	/// Asks the social server for clubs (by name: up to MaxSearchClubCount); no answer is FAIL,
	/// none found EMPTY, both with an empty list.
	/// </summary>
	private void GetClubs(string action, string field, string value, Action<LoadingStatus, List<ClubInfo>> callback)
	{
		ContestService.ServerPost(action, new Dictionary<string, string> { { field, value } }, answer =>
		{
			// A null or non-ArrayList answer becomes an empty list, so the Cast and Select below
			// never see null; rows that are not Hashtable would make Cast throw.
			ArrayList clubs = answer as ArrayList ?? new ArrayList();
			// Status choice: a null answer gives FAIL; a non-null answer with no rows gives EMPTY;
			// otherwise SUCCESS with at most 10 clubs. For example, 14 found rows yield SUCCESS
			// with the first 10.
			callback(answer == null ? LoadingStatus.FAIL : clubs.Count == 0 ? LoadingStatus.EMPTY : LoadingStatus.SUCCESS, clubs.Cast<Hashtable>().Take(MaxSearchClubCount)
				.Select(x => new ClubInfo { ClubId = (string)x["club_id"], ClubDisplayName = (string)x["name"], ClubDescription = (string)x["description"] }).ToList());
		});
	}

	public void GetClubMemberByClubId(string clubId, Action<LoadingStatus, List<UserProfile>> callback)
	{
		
		callback(LoadingStatus.EMPTY,new List<UserProfile>());
	}

	public void GetClubRequestByClubId(string clubId, Action<LoadingStatus, List<UserProfile>> callback)
	{
		
		callback(LoadingStatus.EMPTY, new List<UserProfile>());
	}

	public string CreateClub(UserProfile targetProfile , string clubName, Action<LoadingStatus, string> callback)
	{
		GameController.Instance.LogError("create club!!!");
		string strinstance = string.Empty;
		callback (LoadingStatus.FAIL, string.Empty);

		return string.Empty;
	}

	/// <summary>
	/// Marks the club as cancelled and records the current game time so CanRequestJoinClub can hold
	/// off a new request.
	/// </summary>
	public void CancelJoinClub(ClubInfo clubInfo)
	{
		clubInfo.CancelJoinClub = true;

		// Dictionary.Add throws on a duplicate key, so cancelling the same club twice before
		// CanRequestJoinClub has cleared its entry raises an exception.
		JoinClubTimeLimit.Add(clubInfo.ClubId, GameController.Instance.UserDataService.GameTime);
	}

	/// <summary>
	/// Allows a request when no cancel is recorded for the club, or once the configured wait has
	/// passed. Example: cancelled at 100 with a config value of "60"; at gameTime 150 the gap is
	/// 50, so the result is false; at 160 it is true and the entry is removed.
	/// </summary>
	public bool CanRequestJoinClub(ClubInfo clubInfo, float gameTime)
	{
		if (JoinClubTimeLimit.Count == 0) {
			return true;
		}
		if (JoinClubTimeLimit.ContainsKey(clubInfo.ClubId)) {
			float time = JoinClubTimeLimit[clubInfo.ClubId];

			// int.Parse throws if the config value is missing or not a whole number, and this read
			// happens on every check for a recorded club.
			if (gameTime - time >= int.Parse(GameController.Instance.UserDataService.GetGeneralConfigValue(GeneralConfigType.LastRequestJoinClubTime)))
			{
				JoinClubTimeLimit.Remove(clubInfo.ClubId);
				// Clears the flag that CancelJoinClub set, so the club shows as joinable again.
				clubInfo.CancelJoinClub = false;
				return true;
			}
			else
			{
				clubInfo.CancelJoinClub = true;
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Calls the callback with FAIL and "failure" before returning an empty string; the club is not
	/// contacted.
	/// </summary>
	public string RequestJoinClub(UserProfile targetProfile, ClubInfo clubInfo, Action<LoadingStatus, UserProfile, string> callback)
	{
		string allianceinstance = string.Empty;
		callback (LoadingStatus.FAIL, targetProfile, "failure");
		

		return string.Empty;
	}

	public string JoinClub(UserProfile targetProfile, Action<LoadingStatus, UserProfile, string> callback)
	{
		string strinstance = string.Empty;
		callback (LoadingStatus.FAIL,targetProfile,"fail");
		return string.Empty;
	}

	public string RejectJoinClub(UserProfile targetProfile, ClubInfo clubInfo, Action<LoadingStatus, UserProfile> callback)
	{
		string strinstance = string.Empty;
		var social = new SocialWebService ();
		callback (LoadingStatus.FAIL,targetProfile);
		return strinstance;
	}

	public void LeaveClub(UserProfile targetProfile, Action<LoadingStatus, UserProfile> callback)
	{
		GameController.Instance.LogError("leave club!!!");
		callback(LoadingStatus.FAIL, targetProfile);
	}

	public void UpdateClubInfo(ClubInfo info, Action<LoadingStatus, ClubInfo> callback)
	{
		callback (LoadingStatus.FAIL,info);
	}

	/// <summary>
	/// Sends a club position change to the social service and reports the outcome through callback,
	/// either from the response handler or from the error handler.
	/// </summary>
	public void MakeLeader(UserProfile leaderProfile, UserProfile memberProfile, Action<LoadingStatus, string> callback)
	{
		Action<LoadingStatus,string> tempCallBack = callback;

		SocialWebService socialWebService = new SocialWebService();
		string clubPosition = "Leader";
		string otherMemberClubPosition = "member";
		
		var onReceive  = new DataModel.JsonResponseHandler(
			(jsonResponse, dataModelRequest) => 
			{
			   Hashtable jsonObject = jsonResponse.GetJsonData(); 
				
			   // The callback fires once per non-null entry: a "success" key gives SUCCESS with
			   // its value, and any other key gives FAIL, so one response can produce several
			   // callbacks.
			   foreach (DictionaryEntry jsonEntry in jsonObject)
			   {
			   	if(jsonEntry.Value == null)
			   		continue;
			   	
			   	if(jsonEntry.Key.ToString().Equals("success"))
			   	{
			   		tempCallBack(LoadingStatus.SUCCESS,jsonEntry.Value.ToString());
			   	}
			   	else
			   	{
			   		tempCallBack(LoadingStatus.FAIL, "Sorry it didn't work this time - please try again later.");
			   	}
			   	
			   }
			}
		);
		
		Dictionary<string,string> parameters = new Dictionary<string, string>();
		{
			parameters["gameName"] = EvdaFenApplicationDetails.CurrentDetails.AppCode;
			parameters["leaderUserId"] = leaderProfile.user_id;
			parameters["memberUserId"] =  memberProfile.user_id;
			// The positions are crossed on purpose: the current leader is sent with the "member"
			// position and the chosen member with "Leader", which hands over leadership.
			parameters["leaderClubPosition"] = otherMemberClubPosition;
			parameters["memberClubPosition"] = clubPosition;
			parameters["platform"] = BuildPlatform.GetCurrentPlatform(true).ToString();
			parameters["gameVersion"] = EvdaFenApplicationDetails.CurrentDetails.ApplicationVersion;
		}
		
		DataModelRequest dataModelRequest = socialWebService.ActionChangeClubPosition_1(parameters,onReceive);
		dataModelRequest.SetTimeOut = true;
		// On any request exception the caller first gets FAIL, then each exception is logged and
		// its text collected for the statistics report.
		dataModelRequest.ErrorHandler = delegate(System.Exception[] exceptions)
		{
			tempCallBack(LoadingStatus.FAIL, "Sorry it didn't work this time - please try again later.");
			var errorMsgs = new List<string>();
			foreach (Exception exc in exceptions)
			{
				Debug.LogError("fuck you"+" init has exception:" +  exc);
				errorMsgs.Add(exc.ToString());
			}
			// The statistics call is queued onto the main thread because the error handler may run
			// on another thread.
			UIThreadDispatcher.Instance.EnqueueOnMainThread( () => {
				Mvx.Resolve<StatisticsService>().LogSocialErrorMsg( "MakeLeader", errorMsgs.ToArray());
			});
		};
		dataModelRequest.Priority(DataModelRequest.RequestPriority.High).Commit();
	}

	public void GetClubChatHistory(string clubId, Action<LoadingStatus, List<ChatInfo>> callBack)
	{
		// Passes a copy of History with FAIL, so a caller that changes the list leaves the stored
		// history untouched.
		callBack (LoadingStatus.FAIL, History.ToList());
	}
}
