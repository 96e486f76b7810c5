// Stand-in for EasyMobile's local Notifications: pending notifications kept in memory, nothing is shown.
using System;
using System.Collections.Generic;

namespace EasyMobile
{
    public enum NotificationRepeat { None, EveryMinute, EveryHour, EveryDay, EveryWeek }

    public class NotificationContent
    {
        public string title;
        public string body;
        public Dictionary<string, object> userInfo;
    }

    public class NotificationRequest
    {
        public string id;
        public NotificationContent content;
        public DateTime nextTriggerDate;
        public NotificationRepeat repeat;
    }

    public static class Notifications
    {
        /// <summary>Scheduled and not cancelled (tests read and clear it).</summary>
        public static readonly List<NotificationRequest> Pending = new List<NotificationRequest>();
        /// <summary>Shown by the system earlier; tests may add to it.</summary>
        public static readonly List<NotificationRequest> Delivered = new List<NotificationRequest>();

        private static int lastId;

        /// <summary>Returns the new notification's id.</summary>
        public static string ScheduleLocalNotification(DateTime triggerDate, NotificationContent content) => Schedule(triggerDate, content, NotificationRepeat.None);

        public static string ScheduleLocalNotification(TimeSpan delay, NotificationContent content, NotificationRepeat repeat) => Schedule(DateTime.Now + delay, content, repeat);

        private static string Schedule(DateTime date, NotificationContent content, NotificationRepeat repeat)
        {
            NotificationRequest request = new NotificationRequest { id = (++lastId).ToString(), content = content, nextTriggerDate = date, repeat = repeat };
            Pending.Add(request);
            return request.id;
        }

        public static void CancelPendingLocalNotification(string id) => Pending.RemoveAll(r => r.id == id);

        public static void CancelAllPendingLocalNotifications() => Pending.Clear();

        public static void ClearAllDeliveredNotifications() => Delivered.Clear();

        public static void GetPendingLocalNotifications(Action<NotificationRequest[]> callback) => callback(Pending.ToArray());
    }
}
