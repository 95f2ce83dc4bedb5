using System;
using System.Collections;
using System.Collections.Generic;
using EvdaFen.WebService;
using SellaZo.Services;
using UnityEngine;

/*
 * GameController's members that no first-commit piece declares: logging, profiling, delayed and
 * frame-skipped actions, the pop-up gate, spending currency, and the start-up checks and
 * fetches (remote config, bundle download callbacks), which make no network calls in this build.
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
    /// A pop-up state may be entered while no panel, alert, dialog or map change has the
    /// screen.
    /// </summary>
    public bool CanGoPopupState()
    {
        return !IsAlertViewShowing && !IsIapPanelShowing && !IsMysteryPanelShowing && !IsVipPanelShowing
            && !IsVipLevelupShowing && !IsProfilePanelShowing && !IsSettingPanelShowing
            && !IsCollectCurrencyPanelShowing && !IsQuestPanelViewShowing && !IsDialogPlaying
            && !IsTraveling && !switchingMap;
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

    /// <summary>Fetches the remote game config. Offline in this build: the local defaults stay.</summary>
    private void GetConfig()
    {
        Log("GetConfig: offline, local config kept");
    }

    /// <summary>Fetches the advanced settings from the server. Offline in this build: the defaults stay.</summary>
    private void GetAdvancedSettings()
    {
        Log("GetAdvancedSettings: offline, defaults kept");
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
