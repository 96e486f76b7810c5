using EasyMobile;
using Elronex.Core.Helpers;
using UnityEngine;

namespace Elronex.Core.Notification
{
    /// <summary>
    /// Schedules local notifications under the game's ids; the store's id of each is kept in
    /// PlayerPrefs so a later session can cancel it.
    /// </summary>
    public class NotificationController : Singleton<NotificationController>
    {
        private const string IdPrefix = "notification_";

        public void ClearAllDeliveredNotifications()
        {
            EasyMobile.Notifications.ClearAllDeliveredNotifications();
        }

        public Notifications.Notification CreateNotification(string id, NotificationTime time, NotificationContent content, NotificationRepeat repeat)
        {
            return new Notifications.Notification { id = id, time = time, content = content, repeat = repeat };
        }

        /// <summary>
        /// Schedules it, replacing a pending one with the same id.
        /// </summary>
        public void SetNotification(Notifications.Notification notification)
        {
            CancelNotification(notification.id);
            string scheduledId = EasyMobile.Notifications.ScheduleLocalNotification(notification.time.Delay(), notification.content, notification.repeat);
            PlayerPrefs.SetString(IdPrefix + notification.id, scheduledId);
        }

        public void CancelNotification(string id)
        {
            if (PlayerPrefs.HasKey(IdPrefix + id))
            {
                EasyMobile.Notifications.CancelPendingLocalNotification(PlayerPrefs.GetString(IdPrefix + id));
                PlayerPrefs.DeleteKey(IdPrefix + id);
            }
        }
    }
}
