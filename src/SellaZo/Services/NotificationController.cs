// Local push notifications. Whether the player was asked and allowed them, and which reminders
// the player wants, is kept in the user config; the reminders go to the device's notification
// service (LocalNotifications).
using System;
using System.Linq;
using Cirrious.CrossCore;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.Services
{
    public class NotificationController : MonoBehaviour
    {
        /// <summary>The player was asked once whether to allow notifications.</summary>
        public static bool IsAskedNotification
        {
            get { return UserConfigService.Instance.GetBool(UserConfigKey.IsAskedNotication); }
            set { UserConfigService.Instance.SetBool(UserConfigKey.IsAskedNotication, value); }
        }

        public static bool IsAllowNotification
        {
            get { return UserConfigService.Instance.GetBool(UserConfigKey.IsAllowNotification); }
            set { UserConfigService.Instance.SetBool(UserConfigKey.IsAllowNotification, value); }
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

        /// <summary>Each order's reminder (on until the player turns it off); the first-stock one is only the first order's.</summary>
        public bool IsScheduleAllStockNotification
        {
            get { return UserConfigService.Instance.GetInt(UserConfigKey.IsScheduleAllStockNotication, 1) == 1; }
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

        /// <summary>
        /// Replaces the reminders scheduled with the device, unless the player said no when asked:
        /// each slot's order when it is ready (or only the first, or none, as the player chose), the
        /// next mystery box when the player wants it, and the events (event_notification) still to come.
        /// </summary>
        public static void ScheduleNotifications()
        {
            LocalNotifications.CancelAll();
            if (IsAskedNotification && !IsAllowNotification)
                return;
            var userDataService = Mvx.Resolve<UserDataService>();
            DateTime now = UnbiasedTime.Instance.Now();
            bool allStock = UserConfigService.Instance.GetInt(UserConfigKey.IsScheduleAllStockNotication, 1) == 1;
            var slots = userDataService.UserSlotList.Where(x => x.ProductId > 0 && userDataService.GetSlotRemainingTime(x) > 0)
                .OrderBy(x => userDataService.GetSlotRemainingTime(x));
            foreach (UserSlot slot in slots.Take(allStock ? int.MaxValue : UserConfigService.Instance.GetBool(UserConfigKey.IsScheduleFirstStockNotication) ? 1 : 0))
            {
                // Game time runs TimeScale times as fast as the clock.
                float seconds = userDataService.GetSlotRemainingTime(slot) / EvdaFen.GameTime.TimeScale;
                LocalNotifications.Schedule(now.AddSeconds(seconds), userDataService.GetProduct(slot.ProductId).Name + " is ready!");
            }
            if (UserConfigService.Instance.GetBool(ScheduleMysteryBoxKey) && userDataService.UserData.NextMysteryBoxDate > DateTime.MinValue)
                LocalNotifications.Schedule(userDataService.UserData.NextMysteryBoxDate.ToLocalTime(), "Your mystery boxes are ready!");
            foreach (EventNotification eventNotification in userDataService.GetEventNotificationList().Where(x => x.EventDate > now))
                LocalNotifications.Schedule(eventNotification.EventDate, eventNotification.EventText);
        }
    }
}
