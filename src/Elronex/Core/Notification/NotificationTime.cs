using System;

namespace Elronex.Core.Notification
{
    /// <summary>
    /// When a notification fires: a time of day when hasExactTime, else a delay from now.
    /// </summary>
    [Serializable]
    public class NotificationTime
    {
        public bool hasExactTime;
        public int hours;
        public int minutes;
        public int seconds;

        /// <summary>
        /// The wait from now; a time of day already past today is taken tomorrow.
        /// </summary>
        public TimeSpan Delay()
        {
            TimeSpan span = new TimeSpan(hours, minutes, seconds);
            if (!hasExactTime)
            {
                return span;
            }
            DateTime fire = DateTime.Today + span;
            if (fire <= DateTime.Now)
            {
                fire = fire.AddDays(1);
            }
            return fire - DateTime.Now;
        }
    }
}
