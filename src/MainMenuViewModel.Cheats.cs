/*
 * Backs the main menu's debug and support actions and its app lifecycle handling. The gain buttons
 * grant currency only when the user's cheat flag is set and otherwise open the purchase panel.
 * Pause and resume save and log game time, stop or restart session timing, disconnect the database
 * and notify the ad service. Resume then recomputes offline progress before removing assets and
 * queuing popups. Contest shortcuts check whether the target item is hidden and route the request
 * to the order or decorate view model. Several helpers read Android device data through JNI, hash
 * a device identifier, or build a test contest record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using UnityEngine;
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;
using EvdaFen;
using EvdaFen.Data;
using EvdaFen.IO;
using EvdaFen.MVVM.Threading;
using EvdaFen.Threading;
using EvdaFen.Services.Chartboost;
using SellaZo.Models;
using SellaZo.Models.DB;
using SellaZo.Services;
using Cirrious.CrossCore;

public partial class MainMenuViewModel : BaseViewModel
{
	#region Gain Resource Button (Cheat)
	/// <summary>
	/// Without the cheat flag this opens the coin purchase panel instead of granting coins. When
	/// the order tab is open, the panel call also passes 0 as a second argument.
	/// </summary>
	void GainCoins()
	{
		if (!UserDataService.UserData.IsCheating)
		{
			if(GameController.Instance.IsOrderTabOpen)
			{
				ShowIapPanel(CurrencyType.CURRENCY_COIN, 0);
			}
			else
			{
				ShowIapPanel(CurrencyType.CURRENCY_COIN);  
			}

			return;
		}

		// A fixed grant of 100000 coins, recorded both as an earn with the CHEAT place and as a
		// coins_in statistics transaction of the same amount.
		int gainAmount = 100000;
		UserDataService.EarnCoin(gainAmount, TransactionPlace.CHEAT);

		// log transaction
		Mvx.Resolve<StatisticsService>().LogTransaction(StatisticsService.TransactionType.coins_in, StatisticsService.TransactionSubType.cheat, StatisticsService.TransactionSubSubType.none, gainAmount, 0, string.Empty, 0, string.Empty);
	}

	/// <summary>
	/// The command is created on first access and cached in its backing field, so every binding
	/// shares one instance.
	/// </summary>
	public ICommand GainGemsCommand
	{
		get
		{
			return _GainGemsCommand ?? (_GainGemsCommand = new MvxCommand(GainGems));
		}
	}

	/// <summary>
	/// Mirrors GainCoins for gems, with the same purchase panel fallback when the cheat flag is
	/// off.
	/// </summary>
	void GainGems()
	{
		if (!UserDataService.UserData.IsCheating)
		{
			if(GameController.Instance.IsOrderTabOpen)
			{
				ShowIapPanel(CurrencyType.CURRENCY_GEM, 0);
			}
			else
			{
				ShowIapPanel(CurrencyType.CURRENCY_GEM);    
			}
			return;
		}

		// Grants 1000 gems and logs them. GainKeys is then called, and its own cheat check always
		// passes here because this point is reached only with the flag set.
		int gainAmount = 1000;
		UserDataService.EarnGem(gainAmount, TransactionPlace.CHEAT);

		// log transaction
		Mvx.Resolve<StatisticsService>().LogTransaction(StatisticsService.TransactionType.gems_in, StatisticsService.TransactionSubType.cheat, StatisticsService.TransactionSubSubType.none, gainAmount, 0, string.Empty, 0, string.Empty);

		GainKeys();
	}

	public ICommand ResetGameCommand
	{
		get
		{
			return _ResetGameCommand ?? (_ResetGameCommand = new MvxCommand(ResetGame));
		}
	}

	/// <summary>
	/// Preferences are closed first. The user database is deleted only if a DatabaseManager
	/// resolves and is connected, so a disconnected database survives the reset. A restart message
	/// is published in every case.
	/// </summary>
	void ResetGame()
	{
		Preferences.Instance.Close();
		DatabaseManager db;
		if (Mvx.TryResolve(out db) && db.IsConnected)
		{
			db.Disconnect();
			db.DeleteUserDb();
		}
		Publish(new RestartGameMessage(this));
	}
	#endregion


	//Private Methods
	void PauseGame(PauseGameMessage message)
	{
		// The flag is set before the rest of the pause work, so it is already true even if a later
		// step throws.
		IsPaused = true;

		this.UserDataService.SaveGameTime();
		// Writes one comma-separated record of wall-clock, unbiased and game-time values. The
		// resume record has the same field order, so the two kinds of line can be compared.
		AppDelegate.TimeLog.LogToTransactionFile(
			string.Join
			(
				",",
				new [] { "Pause",
					DateTime.Now.ToString(), UnbiasedTime.Instance.Now().ToString(), UnbiasedTime.Instance.timeOffset.ToString(),
					EvdaFen.GameTime.Time.ToString(),
					GameTime.ElapsedOfflineGameTime.ToString(), GameTime.CurrentGameTime.ToString(),
					GameTime.StartGameServerTime.AddSeconds(GameTime.TimeSinceReturn).ToString(), GameTime.Calculated.ToString(),
				}
			), true
		);

		//Notification always on
		NotificationController.ScheduleNotifications();

		// The game tick stops before the session timer. The total is copied out before Reset
		// because Reset clears the running session time.
		GameController.Instance.EnableGameTick (false);
		this.UserDataService.UserStatLogger.SessionTime.Stop();
		this.UserDataService.UserStatLogger.TotalSessionTime = this.UserDataService.UserStatLogger.TotalSessionTimeRunTime;
		this.UserDataService.UserStatLogger.SessionTime.Reset ();

		// A database disconnect failure is logged without its details and does not stop the ad
		// service pause below.
		try
		{
			//Save the database only exists
			DatabaseManager db;
			if (Mvx.TryResolve(out db) && db.IsConnected)
			{
				db.Disconnect();
			}
		}
		catch (Exception ex)
		{
			UnityEngine.Debug.Log("<color=red>Caught Non Fatal Exception</color>");
		}

		try
		{
			VungleService vungleService = Mvx.Resolve<VungleService>();
			vungleService.OnPause();
		}
		catch (Exception ex)
		{
			UnityEngine.Debug.Log("<color=red>Caught Non Fatal Exception</color>");
		}
	}

	void ResumeGame(ResumeGameMessage message)
	{
		IsPaused = false;
		this.UserDataService.UserStatLogger.SessionTime.Start();

		// Offline progress is computed from the saved game time, the sign-out time and the current
		// unbiased UTC time. It must run before the log and the asset removal below, which read
		// the GameTime values it sets.
		var now = UnbiasedTime.Instance.Now(true).ToUniversalTime();
		GameTime.Calculate(UserDataService.UserData.GameTime, UserDataService.UserData.SignOutTime, now);
		UserDataService.OfflineGameCalculations(GameTime.CurrentGameTime, GameTime.ElapsedOfflineGameTime);

		AppDelegate.TimeLog.LogToTransactionFile(
			string.Join
			(
				",",
				new [] { "resume",
					DateTime.Now.ToString(), UnbiasedTime.Instance.Now().ToString(), UnbiasedTime.Instance.timeOffset.ToString(),
					EvdaFen.GameTime.Time.ToString(),
					GameTime.ElapsedOfflineGameTime.ToString(), GameTime.CurrentGameTime.ToString(),
					GameTime.StartGameServerTime.AddSeconds(GameTime.TimeSinceReturn).ToString(), GameTime.Calculated.ToString(),
				}
			), true
		);

		// Expired furniture is removed while offline. Its resale value and item count feed the
		// return popups, and game time is saved right after.
		if (GameController.Instance.FurnitureService != null)
		{
			int resaleValue4Offline = 0;
			int removedItemCount4Offline = 0;
			GameController.Instance.FurnitureService.OfflineRemoveAsset(out resaleValue4Offline, out removedItemCount4Offline);
			this.UserDataService.SaveGameTime();

			// The return popups are skipped on the first launch. They are queued on the main
			// thread rather than run here.
			if (!isFirstLaunch)
			{
				UIThreadDispatcher.Instance.EnqueueOnMainThread(ShowReturnPopups(resaleValue4Offline, removedItemCount4Offline, false));
			}

			if (GameController.Instance.MysteryService.IsUnlockFirstItem)
			{
				UIThreadDispatcher.Instance.EnqueueOnMainThread(CheckAndShowMysteryPanel(false));
			}
		}

		if (GameController.Instance.SpecialDealService != null)
		{
			GameController.Instance.SpecialDealService.OnStartSession();
		}

		// The same rewarded ad id is passed for both arguments.
		AdsManager.requestRewardBasedAd(EvdaFenApplicationDetails.CurrentDetails.AdmobInfo.RewardedAdsId, EvdaFenApplicationDetails.CurrentDetails.AdmobInfo.RewardedAdsId);

		// Unlike in PauseGame, this resolve is not wrapped in try/catch, so a failure here
		// propagates out of ResumeGame.
		VungleService vungleService = Mvx.Resolve<VungleService>();
		vungleService.OnResume();
	}
	#region Contest Tester button
	public ICommand ShowNagAdsCommand
	{
		get
		{
			return _ShowNagAdsCommand ?? (_ShowNagAdsCommand = new MvxCommand(ShowNagAds));
		}
	}

	/// <summary>
	/// If no Chartboost service resolves, no interstitial is shown, but the nag button is still
	/// hidden.
	/// </summary>
	void ShowNagAds()
	{
		IChartboostService chartboostService;
		if (Mvx.TryResolve(out chartboostService))
		{
			chartboostService.ShowInterstitial("None");
		}
		ShowNagButton = false;
	}

	public ICommand GainKeysCommand
	{
		get
		{
			return _GainKeysCommand ?? (_GainKeysCommand = new MvxCommand(GainKeys));
		}
	}

	/// <summary>
	/// Does nothing unless the cheat flag is set.
	/// </summary>
	void GainKeys()
	{
		if (UserDataService.UserData.IsCheating)
		{
			GameController.Instance.ContestService.CheatResetKey();
		}
	}
	#endregion

	public ICommand ContestCommand
	{
		get
		{
			return _ContestCommand ?? (_ContestCommand = new MvxCommand(OnContestButtonClicked));
		}
	}

	void OnContestButtonClicked()
	{
		ShowAlert(AlertFactory.CreateComingSoonAlert());
	}

	/// <summary>
	/// CanHide always follows the message. IsShow is only ever forced to false here and is never
	/// set back to true.
	/// </summary>
	void UpdateHeaderUI(HeaderUIMessage message)
	{
		SlotPanel.CanHide = message.CanExpandSlotBar;
		if (message.ForceHideSlotBar)
		{
			SlotPanel.IsShow = false;
		}
	}

	void findItemInOrderPanel()
	{
		// In the editor, a nonzero preset ProductId jumps straight to the order state, and the
		// prompt below is still shown afterwards.
		if (Application.isEditor && GameController.Instance.ProductId != 0)
		{
			StateService.Instance.GoToOrderState(GameController.Instance.ProductId);
		}

		Prime31.EtceteraAndroid.showAlertPrompt("Find the item in order panel",
			"Enter the product id",
			"product id",
			string.Empty,
			"Find!",
			"Cancel");

		// Any earlier handler is unsubscribed before the field is replaced, so repeated calls
		// never leave two handlers attached.
		Prime31.EtceteraAndroidManager.promptFinishedWithTextEvent -= showAlertPromptCb;
		showAlertPromptCb = (str) =>
		{
			// The handler unsubscribes itself before parsing, so each prompt is answered once.
			Prime31.EtceteraAndroidManager.promptFinishedWithTextEvent -= showAlertPromptCb;

			// The prompt text must be an integer product id, because int.Parse throws on anything
			// else.
			StateService.Instance.GoToOrderState(int.Parse(str));
		};

		Prime31.EtceteraAndroidManager.promptFinishedWithTextEvent += showAlertPromptCb;
	}

	void CheatUnlockQuest()
	{
		if (GameController.Instance.CheatUnlockQuestId != 0)
		{
			GameController.Instance.QuestService.AddQuest(GameController.Instance.CheatUnlockQuestId, true, true);
		}
	}

	    void CheatBuyDeal()
    {
        // The editor path uses the preset deal id: it downloads the deal, unlocks its contents and
        // grants its VIP points when the deal is found.
        if (Application.isEditor && GameController.Instance.CheatUnlockDealId != 0)
        {
			GameController.Instance.OmgBundleUpdateService.DownloadSpecialDeal(GameController.Instance.CheatUnlockDealId);

            UserDataService.UnlockSpecialDealContents(GameController.Instance.CheatUnlockDealId);

            SpecialDeal specialDeal = UserDataService.GetSpecialDeal(GameController.Instance.CheatUnlockDealId);
            if (specialDeal != null)
            {
                UserDataService.EarnVIP_Pt(specialDeal.VipPoint, TransactionPlace.SPECIAL_DEAL);
            }
        }

        Prime31.EtceteraAndroid.showAlertPrompt("Cheat Buy Deal",
            "Enter the deal id",
            "Deal id",
            "Deal id",
            "Buy",
            "Cancel");

        // Same subscription pattern as findItemInOrderPanel: old handler removed, new one removes
        // itself when it fires.
        Prime31.EtceteraAndroidManager.promptFinishedWithTextEvent -= showAlertPromptCb;
        showAlertPromptCb = (str) =>
        {
            Prime31.EtceteraAndroidManager.promptFinishedWithTextEvent -= showAlertPromptCb;

            // Contents are unlocked before the deal is looked up. The download and the VIP grant
            // happen only if GetSpecialDeal returns a deal for the entered id.
            UserDataService.UnlockSpecialDealContents(int.Parse(str));

            SpecialDeal specialDeal = UserDataService.GetSpecialDeal(int.Parse(str));
            if (specialDeal != null)
            {
				GameController.Instance.OmgBundleUpdateService.DownloadSpecialDeal(specialDeal.SpecialDealId);

                UserDataService.EarnVIP_Pt(specialDeal.VipPoint, TransactionPlace.SPECIAL_DEAL);
            }
        };

        Prime31.EtceteraAndroidManager.promptFinishedWithTextEvent += showAlertPromptCb;
    }


	/// <summary>
	/// Empty input returns empty rather than a hash. Any other input gives the 16-byte MD5 as 32
	/// lowercase hex characters, for example 0x0A becomes "0a". Encoding.Default makes the bytes
	/// depend on the platform's default encoding.
	/// </summary>
	static string getMd5Hash(string input)
	{
		if (input == string.Empty)
			return string.Empty;

		// Create a new instance of the MD5CryptoServiceProvider object.
		System.Security.Cryptography.MD5CryptoServiceProvider md5Hasher = new System.Security.Cryptography.MD5CryptoServiceProvider();
		// Convert the input string to a byte array and compute the hash.
		byte[] data = md5Hasher.ComputeHash(System.Text.Encoding.Default.GetBytes(input));
		// Create a new Stringbuilder to collect the bytes
		// and create a string.
		StringBuilder sBuilder = new StringBuilder();
		// Loop through each byte of the hashed data 
		// and format each one as a hexadecimal string.
		for (int i = 0; i < data.Length; i++)
		{
			sBuilder.Append(data[i].ToString("x2"));
		}
		// Return the hexadecimal string.
		return sBuilder.ToString();
	}

	/// <summary>
	/// Reads Build.VERSION.SDK_INT through JNI. The using block disposes the Java class reference.
	/// </summary>
	int GetSDKLevel()
	{
		using (AndroidJavaClass clsVersion = new AndroidJavaClass("android.os.Build$VERSION"))
		{
			int SDK_INT = clsVersion.GetStatic<int>("SDK_INT");
			return SDK_INT;
		}
	}

	/// <summary>
	/// Tries the telephony device id first. If that call throws or yields null or empty, it falls
	/// back to the secure ANDROID_ID setting, but only when oldBehavior is false. Next it tries the
	/// wlan0 hardware address. The chosen value is always returned as its MD5 hex hash.
	/// </summary>
	private static string generateDeviceUniqueIdentifier(bool oldBehavior)
	{
		string deviceId = string.Empty;
		// Static reference to UnityPlayer class
		AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

		// Static reference to current activity from UnityPlayer class 
		AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

		// Getting Context from AndroidJavaClass 
		AndroidJavaClass Context = new AndroidJavaClass("android.content.Context");
		string Context_TELEPHONY_SERVICE = Context.GetStatic<string>("TELEPHONY_SERVICE");

		// Static Reference to Telephony Manager 
		AndroidJavaObject telephonyManager = currentActivity.Call<AndroidJavaObject>("getSystemService", Context_TELEPHONY_SERVICE);

		// A thrown call counts as missing permission. A null result is normalized to empty just
		// below.
		bool noPermission = false;
		try
		{
			deviceId = telephonyManager.Call<string>("getDeviceId");
			UnityEngine.Debug.Log("try1: " + deviceId);
		}
		catch (System.Exception e)
		{
			noPermission = true;
		}

		if (deviceId == null)
			deviceId = string.Empty;

		// The condition reduces to: the call threw, or it returned nothing.
		if (noPermission || (!noPermission && deviceId == string.Empty))
		{
			if (noPermission)
			{
				UnityEngine.Debug.Log("noPermission");
			}

			if (!noPermission && deviceId == string.Empty)
			{
				UnityEngine.Debug.Log("!noPermission && id == ''");
			}

			if (!oldBehavior)
			{
				AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
				var android_ID = secure.GetStatic<string>("ANDROID_ID");
				var contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
				deviceId = secure.CallStatic<string>("getString", contentResolver, android_ID);
				if (deviceId == null)
					deviceId = string.Empty;
			}
		}
									
		// Last resort
		if (deviceId == string.Empty)
		{
			// If reading the file fails, this initial value is kept. Colons are stripped from
			// whatever was read before hashing.
			string macAddr = "00000000000000000000000000000000";
			try
			{
				System.IO.StreamReader sr = new System.IO.StreamReader("/sys/class/net/wlan0/address");
				macAddr = sr.ReadLine();
				sr.Close();
			}
			catch (System.Exception e)
			{
			}
			deviceId = macAddr.Replace(":", string.Empty);
		}

		return getMd5Hash(deviceId);
	}

	#region Download asset selectively

	/// <summary>
	/// Download different asset than before.
	/// </summary>
	public IEnumerable DownloadModifiedAsset()
	{
		// Runs as a Unity coroutine: the first yield waits for the request to finish, then either
		// the error or the body is logged. The using block disposes the request when enumeration
		// ends.
		string baseURL = "http://downloads.example:10001/Download/omg/bundles/0.0";
		using (var w = new WWW(baseURL + "/filelist.txt"))
		{
		yield return w;
		if (w.error != null)
		{
			Debug.Log(w.error);
			yield break;
		}
		else
		{
			Debug.Log(w.text);
		}
		}
	}
	#endregion 

	#region Contest Requirement 
	public void OnContestRequirementGoCallback(object obj)
	{
		// This is a direct cast, so a non-null argument of another type throws, while null passes
		// through and fails the check below.
		var closure = (ContestRequirementGoParameter)obj;
		if (closure != null && closure.ShortcutCondition != null)
		{
			if (closure.Requirement.RequirementType == "BoutiqueStockItem")
			{
				bool isHidden = false;
				if (closure.ShortcutCondition.Label == "SpecificItem")
				{
					// A non-positive IntValue falls back to IntValueOr. For example, IntValue 0
					// with IntValueOr 42 gives 42. The other shortcut branches resolve their ids
					// the same way.
					int productId = closure.ShortcutCondition.IntValue <= 0 ? closure.ShortcutCondition.IntValueOr : closure.ShortcutCondition.IntValue;
					Product p = GameController.Instance.UserDataService.GetProductByItemId(productId);
					if (p != null && p.IsHidden && !GameController.Instance.UserDataService.HasUserUnlockItem(p))
					{
						isHidden = true;
						GameController.Instance.ShowPopupWhenItemIsHidden(p, true);
					}
				}
				else if (closure.ShortcutCondition.Label == "Brand")
				{
					int brandId = closure.ShortcutCondition.IntValue <= 0 ? closure.ShortcutCondition.IntValueOr : closure.ShortcutCondition.IntValue;
					Brand brand = UserDataService.GetBrand(brandId);
					// A brand counts as hidden when its display name contains "vip" in any case
					// and the user's VIP level is 0.
					if (brand != null && brand.DisplayName.ToLower().Contains("vip") && UserDataService.CurrentVIPLevelConfig.VipLevel == 0)
					{
						isHidden = true;
						GameController.Instance.ShowPopupWhenNoItemInVIP();
					}
				}

				// The order view model is called only when no hidden-item popup was shown.
				if (!isHidden)
				{
					GameController.Instance.MainMenuViewModel.OrderViewModel.OnContestRequirementGoCallback(obj);
				}
			}
			else if (closure.Requirement.RequirementType == "BoutiqueMannequin" || closure.Requirement.RequirementType == "BoutiqueDressStaff")
			{
				// Mannequin and staff-dressing requirements just return to the normal state, and
				// the argument is not forwarded.
				StateService.Instance.GoToNormalState();
			}
			else if (closure.Requirement.RequirementType == "BoutiqueFurniture")
			{
				bool isHidden = false;
				if (closure.ShortcutCondition.Label == "Furniture")
				{
					int furnitureId = closure.ShortcutCondition.IntValue <= 0 ? closure.ShortcutCondition.IntValueOr : closure.ShortcutCondition.IntValue;
					Furniture furniture = GameController.Instance.UserDataService.GetFurniture(furnitureId);
					if (furniture != null && furniture.IsHidden && !GameController.Instance.UserDataService.HasUserUnlockItem(furniture))
					{
						isHidden = true;
						GameController.Instance.ShowPopupWhenFurnitureIsHidden(furniture, true);
					}
				}
				else if (closure.ShortcutCondition.Label == "Wallpaper")
				{
					int wallpaperId = closure.ShortcutCondition.IntValue <= 0 ? closure.ShortcutCondition.IntValueOr : closure.ShortcutCondition.IntValue;
					Wallpaper wallpaper = GameController.Instance.UserDataService.GetWallpaper(wallpaperId);
					if (wallpaper != null && wallpaper.IsHidden && !GameController.Instance.UserDataService.HasUserUnlockItem(wallpaper))
					{
						isHidden = true;
						GameController.Instance.ShowPopupWhenWallpaperIsHidden(wallpaper, true);
					}
				}
				else if (closure.ShortcutCondition.Label == "FloorTile")
				{
					int floorTileId = closure.ShortcutCondition.IntValue <= 0 ? closure.ShortcutCondition.IntValueOr : closure.ShortcutCondition.IntValue;
					FloorTile floorTile = GameController.Instance.UserDataService.GetFloorTile(floorTileId);
					if (floorTile != null && floorTile.IsHidden && !GameController.Instance.UserDataService.HasUserUnlockItem(floorTile))
					{
						isHidden = true;
						GameController.Instance.ShowPopupWhenFloorTileIsHidden(floorTile, true);
					}
				}

				if (!isHidden)
				{
					DecorateViewModel.OnContestRequirementGoCallback(obj);
				}
			}
			else
			{
				// Every other requirement type goes straight to the decorate view model without a
				// hidden check.
				DecorateViewModel.OnContestRequirementGoCallback(obj);
			}
		}
	}
	#endregion

	#region OnGuiMethod

	bool CreateGUIButton(string text)
	{
		// Draws a 50-pixel-tall layout button. It returns true on the GUI pass where the button is
		// clicked.
		return GUILayout.Button(text, GUILayout.Height(50));
	}

	UserContest GetFakeContest()
	{
		// Reuses the stored contest for _ContestId if one exists. Otherwise a record with fixed
		// fields is created and persisted first.
		UserContest ucDB = GameController.Instance.ContestService.GetUserContest(int.Parse(_ContestId));
		if (ucDB == null)
		{
			ucDB = new UserContest();
			ucDB.ContestId = _ContestId.ParseInt();
			ucDB.SubmittedPath = "http://gallery.example/images/galleries/7719/fake01-20141017333705.jpg";
			ucDB.ServerRecordId = -1000;
			ucDB.UserLastUpdate = 1487844929;
			ucDB.Rewarded = 0;
			ucDB.Create();
		}
		// Ranking, player count and meta are overwritten and saved on both the new and the
		// existing record. Empty _ContestMeta falls back to the current dressing meta.
		ucDB.Ranking = _Rank.ParseInt();
		ucDB.TotalUser = _TotalPlayers.ParseInt();
		ucDB.Meta = !string.IsNullOrEmpty(_ContestMeta) ? _ContestMeta : GameController.Instance.ContestService.GetCurrentDressingMeta();  
		ucDB.Save();


		// The record is added to the in-memory dictionary only when its id is absent, so an
		// existing entry there is left in place.
		if (!GameController.Instance.ContestService.UserContestDictionary.ContainsKey(ucDB.ContestId))
		{
			GameController.Instance.ContestService.UserContestDictionary[ucDB.ContestId] = ucDB;
		}
		
		return ucDB;
	}

	#endregion
}
