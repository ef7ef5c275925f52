// Stand-in for VoxelBusters local notifications: scheduled notifications are kept in a list and never shown.
using System;
using System.Collections.Generic;

namespace VoxelBusters.NativePlugins
{
    public enum eNotificationRepeatInterval { NONE }

    public class CrossPlatformNotification
    {
        public class iOSSpecificProperties
        {
            public bool HasAction { get; set; }
            public string AlertAction { get; set; }
        }

        public class AndroidSpecificProperties
        {
            public string ContentTitle { get; set; }
            public string TickerText { get; set; }
        }

        public string AlertBody { get; set; }
        public DateTime FireDate { get; set; }
        public eNotificationRepeatInterval RepeatInterval { get; set; }
        public iOSSpecificProperties iOSProperties { get; set; }
        public AndroidSpecificProperties AndroidProperties { get; set; }
    }

    public class NotificationService
    {
        /// <summary>Notifications scheduled and not cancelled since.</summary>
        public List<CrossPlatformNotification> Scheduled { get; } = new List<CrossPlatformNotification>();
        public int CancelAllCount { get; private set; }

        /// <summary>
        /// This only records and prints the notification, unlike the plugin, which hands it to the
        /// device's notification system.
        /// </summary>
        public void ScheduleLocalNotification(CrossPlatformNotification notification)
        {
            Scheduled.Add(notification);
            Console.WriteLine("[Notifications] scheduled at " + notification.FireDate + ": " + notification.AlertBody);
        }

        public void CancelAllLocalNotification()
        {
            CancelAllCount++;
            Scheduled.Clear();
            Console.WriteLine("[Notifications] all cancelled");
        }
    }
}
