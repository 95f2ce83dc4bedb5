// Local push notifications. Whether the player was asked and allowed them is kept in the
// preferences; scheduling is the device's notification host, of which only a log line is left.
using UnityEngine;

namespace SellaZo.Services
{
    public class NotificationController : MonoBehaviour
    {
        private const string AskedKey = "NotificationController.IsAskedNotification";
        private const string AllowKey = "NotificationController.IsAllowNotification";

        /// <summary>The player was asked once whether to allow notifications.</summary>
        public static bool IsAskedNotification
        {
            get { return PlayerPrefs.GetInt(AskedKey, 0) == 1; }
            set { PlayerPrefs.SetInt(AskedKey, value ? 1 : 0); }
        }

        public static bool IsAllowNotification
        {
            get { return PlayerPrefs.GetInt(AllowKey, 0) == 1; }
            set { PlayerPrefs.SetInt(AllowKey, value ? 1 : 0); }
        }

        private const string ScheduleMysteryBoxKey = "IsScheduleMysteryBoxNotication";

        // Which reminders the player wants, as the settings panel's toggles set them; kept in the
        // user config under the keys the player preferences were moved to.
        public bool IsScheduleMysteryBoxNotication
        {
            get { return UserConfigService.Instance.GetBool(ScheduleMysteryBoxKey); }
            set { UserConfigService.Instance.SetBool(ScheduleMysteryBoxKey, value); }
        }

        public bool IsScheduleFirstStockNotification
        {
            get { return UserConfigService.Instance.GetBool(UserConfigKey.IsScheduleFirstStockNotication); }
            set { UserConfigService.Instance.SetBool(UserConfigKey.IsScheduleFirstStockNotication, value); }
        }

        public bool IsScheduleAllStockNotification
        {
            get { return UserConfigService.Instance.GetBool(UserConfigKey.IsScheduleAllStockNotication); }
            set { UserConfigService.Instance.SetBool(UserConfigKey.IsScheduleAllStockNotication, value); }
        }

        public bool IsScheduleChallengeResultNotification
        {
            get { return UserConfigService.Instance.GetBool(UserConfigKey.IsScheduleChallengeResultNotication); }
            set { UserConfigService.Instance.SetBool(UserConfigKey.IsScheduleChallengeResultNotication, value); }
        }

        public bool IsScheduleChallengeStartNotification
        {
            get { return UserConfigService.Instance.GetBool(UserConfigKey.IsScheduleChallengeStartNotication); }
            set { UserConfigService.Instance.SetBool(UserConfigKey.IsScheduleChallengeStartNotication, value); }
        }

        /// <summary>Schedules the game's reminders with the device; here only logged.</summary>
        public static void ScheduleNotifications()
        {
            Debug.Log("NotificationController.ScheduleNotifications: no notification host, allowed=" + IsAllowNotification);
        }
    }
}
