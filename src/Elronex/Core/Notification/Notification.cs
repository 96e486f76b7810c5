using EasyMobile;

namespace Elronex.Core.Notification.Notifications
{
    /// <summary>
    /// A local notification of the game, under its own id, before it is set.
    /// </summary>
    public class Notification
    {
        public string id;
        public NotificationTime time;
        public NotificationContent content;
        public NotificationRepeat repeat;
    }
}
