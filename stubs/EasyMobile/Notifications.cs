// Stand-in for EasyMobile's local Notifications: pending notifications kept in memory, nothing is shown.
using System;
using System.Collections.Generic;

namespace EasyMobile
{
    public enum NotificationRepeat { None }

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
    }

    public static class Notifications
    {
        /// <summary>Scheduled and not cancelled (tests read and clear it).</summary>
        public static readonly List<NotificationRequest> Pending = new List<NotificationRequest>();
        /// <summary>Shown by the system earlier; tests may add to it.</summary>
        public static readonly List<NotificationRequest> Delivered = new List<NotificationRequest>();

        private static int lastId;

        /// <summary>Returns the new notification's id.</summary>
        public static string ScheduleLocalNotification(TimeSpan delay, NotificationContent content, NotificationRepeat repeat) => Schedule(DateTime.Now + delay, content);

        private static string Schedule(DateTime date, NotificationContent content)
        {
            NotificationRequest request = new NotificationRequest { id = (++lastId).ToString(), content = content, nextTriggerDate = date };
            Pending.Add(request);
            Console.WriteLine($"[Notification] scheduled {request.id} {date:yyyy-MM-dd HH:mm} {content.title}");
            return request.id;
        }

        public static void CancelPendingLocalNotification(string id)
        {
            Pending.RemoveAll(r => r.id == id);
            Console.WriteLine("[Notification] cancelled " + id);
        }

        public static void ClearAllDeliveredNotifications() => Delivered.Clear();
    }
}
