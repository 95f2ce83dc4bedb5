using System;
using System.Collections;
using System.Collections.Generic;
using EvdaFen.WebService;
using SellaZo.Services;
using UnityEngine;

/*
 * GameController's members that the other GameController files use and do not declare: logging,
 * profiling, delayed and frame-skipped actions, the pop-up gate, spending currency, and the
 * start-up checks and fetches (the remote config and A/B tests from the game's server, bundle
 * download callbacks).
 */
public partial class GameController
{
    /// <summary>What a rewarded video is being played for.</summary>
    public enum RewardAdsMode
    {
        CustomerVideoAd,
        TipsBoost,
        SoldOutBoost,
    }

    /// <summary>An action waiting for a number of frames to pass (DelayFrame).</summary>
    public class SkipFrameValues
    {
        public int Frames;
        public Action Action;
    }

    /// <summary>Where settings' FAQ and Email buttons go, as the remote config gives them.</summary>
    public string FaqUrl = string.Empty;
    public string SupportEmail = string.Empty;

    public bool IsLockedCamera
    {
        get { return _IsLockedCamera; }
        set { _IsLockedCamera = value; }
    }

    public void Log(string message)
    {
        Debug.Log(message);
    }

    public void LogWarning(string message)
    {
        Debug.LogWarning(message);
    }

    public void LogError(string message)
    {
        Debug.LogError(message);
    }

    /// <summary>Starts or restarts the stopwatch for tag (the same pair as DatabaseManager's).</summary>
    public void StartProfile(string tag)
    {
        if (!sws.ContainsKey(tag))
        {
            sws.Add(tag, System.Diagnostics.Stopwatch.StartNew());
        }
        else
        {
            sws[tag].Reset();
            sws[tag].Start();
        }
    }

    /// <summary>Logs the time since StartProfile(tag) and stops its stopwatch. Unknown tags are ignored.</summary>
    public void EndProfile(string tag)
    {
        if (sws.ContainsKey(tag))
        {
            Log(tag + " Time: " + sws[tag].Elapsed.TotalMilliseconds + "ms");
            sws[tag].Stop();
        }
    }

    /// <summary>
    /// Runs action after the given seconds on the game controller's coroutines. Called as
    /// GameController.Delay(...) and, through GameControllerExtensions, as Instance.Delay(...).
    /// </summary>
    public static void Delay(float seconds, Action action)
    {
        Instance.StartCoroutine(DelayEnumerator(seconds, action));
    }

    private static IEnumerator DelayEnumerator(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        if (action != null)
        {
            action();
        }
    }

    /// <summary>Runs action once the given number of frames has passed (SkipFrameIEnumerator).</summary>
    public void DelayFrame(int frames, Action action)
    {
        SkipFrameAction.Add(new SkipFrameValues { Frames = frames, Action = action });
    }

    /// <summary>
    /// Counts down the frames of every waiting DelayFrame action, one per frame, and runs the
    /// ones whose count has run out. Started by EnableGameTick.
    /// </summary>
    private IEnumerator SkipFrameIEnumerator()
    {
        while (true)
        {
            yield return null;
            foreach (SkipFrameValues values in SkipFrameAction.ToArray())
            {
                values.Frames--;
                if (values.Frames <= 0)
                {
                    SkipFrameAction.Remove(values);
                    if (values.Action != null)
                    {
                        values.Action();
                    }
                }
            }
        }
    }

    /// <summary>
    /// A pop-up state may be entered while the main menu is not in it already and no panel,
    /// alert, dialog or map change has the screen.
    /// </summary>
    public bool CanGoPopupState()
    {
        return !IsAlertViewShowing && !IsIapPanelShowing && !IsMysteryPanelShowing && !IsVipPanelShowing
            && !IsVipLevelupShowing && !IsProfilePanelShowing && !IsSettingPanelShowing
            && !IsCollectCurrencyPanelShowing && !IsQuestPanelViewShowing && !IsDialogPlaying
            && !IsTraveling && !switchingMap
            && (MainMenuViewModel == null || MainMenuViewModel.CurrentState != MainState.Popup);
    }

    /// <summary>
    /// Spends the amount of the currency when the player has enough, then calls back with
    /// whether it was spent. Without enough the callback gets false and, with notEnoughAlert, the
    /// store's panel opens on the currency and the amount missing (as OrderViewModel.OnNotEnoughCoin).
    /// </summary>
    public void SpendCurrency(CurrencyType type, int amount, Action<bool> callback, TransactionPlace tp = TransactionPlace.NONE, bool notEnoughAlert = true, string meta = "")
    {
        bool success = false;
        int missing = 0;
        switch (type)
        {
            case CurrencyType.CURRENCY_COIN:
            case CurrencyType.Coin:
                type = CurrencyType.CURRENCY_COIN;
                missing = amount - UserDataService.UserData.UserCoin;
                if (success = UserDataService.CanSpendCoin(amount)) UserDataService.SpendCoin(amount, tp, meta);
                break;
            case CurrencyType.CURRENCY_GEM:
            case CurrencyType.Gem:
                type = CurrencyType.CURRENCY_GEM;
                missing = amount - UserDataService.UserData.UserGem;
                if (success = UserDataService.CanSpendGem(amount)) UserDataService.SpendGem(amount, tp, meta);
                break;
            case CurrencyType.CURRENCY_TICKET:
                missing = amount - UserDataService.UserData.UserTicket;
                if (success = UserDataService.CanSpendTicket(amount)) UserDataService.SpendTicket(amount, tp);
                break;
            case CurrencyType.CURRENCY_KEY:
                missing = amount - UserDataService.UserData.UserKey;
                if (success = UserDataService.CanSpendKey(amount)) UserDataService.SpendKey(amount);
                break;
        }
        if (!success && notEnoughAlert)
        {
            LogWarning("Not enough " + type + " to spend " + amount);
            ShowIapPanel(type, missing);
        }
        if (callback != null)
        {
            callback(success);
        }
    }

    /// <summary>
    /// Fetches the remote game config from the game's server: whether video-ad customers are on
    /// (their parameters are set up again once it is known), whether transactions go to the
    /// statistics, whether a contest's winner's items are sold, and the FAQ page and support
    /// address. Without an answer the local defaults stay.
    /// </summary>
    private void GetConfig()
    {
        ContestService.ServerPost("config", new Dictionary<string, string> { { "user_id", DynamoDBService.UserId } }, answer =>
        {
            Hashtable config = answer as Hashtable;
            if (config == null)
            {
                Log("GetConfig: no answer, local config kept");
                return;
            }
            EableVideoAdByRemote = Convert.ToBoolean(config["video_ad"]);
            SendTransactionStat = Convert.ToBoolean(config["transaction_stat"]);
            EnableContestWinnerItem = Convert.ToBoolean(config["contest_winner_item"]);
            FaqUrl = config["faq_url"] as string ?? FaqUrl;
            SupportEmail = config["support_email"] as string ?? SupportEmail;
            Cirrious.CrossCore.Mvx.Resolve<StatisticsService>().SendTransactionStat = SendTransactionStat;
            InitVideoAdParameter();
        });
    }

    /// <summary>
    /// Fetches the advanced settings from the game's server: the A/B tests, each with its groups'
    /// shares (the player's group is drawn once and kept) and whether it runs. Without an answer
    /// no test runs.
    /// </summary>
    public void GetAdvancedSettings()
    {
        ContestService.ServerPost("advanced_settings", new Dictionary<string, string> { { "user_id", DynamoDBService.UserId } }, answer =>
        {
            Hashtable settings = answer as Hashtable;
            if (settings == null)
            {
                Log("GetAdvancedSettings: no answer, defaults kept");
                return;
            }
            foreach (Hashtable test in (ArrayList)settings["ab_tests"])
            {
                string name = (string)test["name"];
                string group = ABTestService.InitUserTestGroup(name, Convert.ToInt32(test["a"]), Convert.ToInt32(test["b"]), Convert.ToInt32(test["c"] ?? 0));
                ABTestService.SetTestEnable(name, Convert.ToBoolean(test["enable"]));
                Log("A/B test " + name + ": group " + group + (ABTestService.IsABTestEnable(name) ? ", running" : ", off"));
            }
        });
    }

    private void OnBundleDownloadComplete(IStateAndProgress state)
    {
        Log("Bundle download complete");
    }

    private void OnBundleDownloadErrorCallback(IStateAndProgress state)
    {
        LogError("Bundle download failed");
    }

    private void OnRecoveryDownloadBundleErrorCallback(IStateAndProgress state)
    {
        LogError("Recovery bundle download failed");
    }

    /// <summary>
    /// Polls at start-up whether the internet can be reached. This build makes no network
    /// calls, so there is nothing to poll.
    /// </summary>
    private IEnumerator CheckInternetAvailable()
    {
        yield break;
    }
}

/// <summary>Lets GameController.Instance.Delay(...) reach the static GameController.Delay.</summary>
public static class GameControllerExtensions
{
    public static void Delay(this GameController gameController, float seconds, Action action)
    {
        GameController.Delay(seconds, action);
    }
}
