// Stands in for the Prime31 plug-in suite as the game calls it: AdMob (its events and the
// rewarded-ad calls), FacebookCombo, EtceteraAndroid/EtceteraAndroidManager and the null-safe
// fire() extensions. No ad network or Facebook host is called: a requested rewarded ad is received
// at once and stays ready, and showing it rewards the user at once (no video plays); there is never
// a Facebook session, and events are only logged.
using System;

namespace Prime31
{
    public static class AdMob
    {
        public static event Action receivedAdEvent;
        public static event Action<string> failedToReceiveAdEvent;
        public static event Action interstitialReceivedAdEvent;
        public static event Action<string> interstitialFailedToReceiveAdEvent;
        public static event Action rewardBasedAdReceivedEvent;
        public static event Action<string> rewardBasedAdFailedEvent;
        public static event Action<string, float> rewardBasedAdRewardedUserEvent;

        private static bool rewardBasedAdLoaded;

        /// <summary>The requested rewarded ad is received at once.</summary>
        public static void requestRewardBasedAd(string iosAdUnitId, string androidAdUnitId)
        {
            rewardBasedAdLoaded = true;
            rewardBasedAdReceivedEvent.fire();
        }

        /// <summary>Shows the loaded rewarded ad, which rewards the user at once.</summary>
        public static void showRewardBasedAd()
        {
            if (!rewardBasedAdLoaded)
            {
                UnityEngine.Debug.Log("AdMob: no rewarded ad loaded");
                return;
            }
            rewardBasedAdRewardedUserEvent.fire("reward", 1f);
        }
    }

    public static class FacebookCombo
    {
        public static bool isSessionValid() { return false; }

        public static void logEvent(string eventName)
        {
            UnityEngine.Debug.Log("Facebook event: " + eventName);
        }
    }

    public static class EtceteraAndroid
    {
        /// <summary>There is no native dialog here, so the prompt is never answered.</summary>
        public static void showAlertPrompt(string title, string message, string promptHint, string promptText, string positiveButton, string negativeButton)
        {
            UnityEngine.Debug.Log("Alert prompt (not shown): " + title);
        }
    }

    public static class EtceteraAndroidManager
    {
        public static event Action<string> promptFinishedWithTextEvent;
    }

    public static class ActionExtensions
    {
        public static void fire(this Action handler) { if (handler != null) handler(); }
        public static void fire<T>(this Action<T> handler, T param) { if (handler != null) handler(param); }
        public static void fire<T, U>(this Action<T, U> handler, T first, U second) { if (handler != null) handler(first, second); }
        public static void fire<T, U, V>(this Action<T, U, V> handler, T first, U second, V third) { if (handler != null) handler(first, second, third); }
    }
}
