// Stand-in for the ToastNotifications library (not served by the package registry): how long and how
// many notifications stay open, and which ones a clear closes.
using System;

namespace ToastNotifications.Lifetime
{
    /// <summary>
    /// Closes each notification after a lifetime and keeps at most a number open.
    /// </summary>
    public class TimeAndCountBasedLifetimeSupervisor
    {
        public TimeAndCountBasedLifetimeSupervisor(TimeSpan notificationLifetime, MaximumNotificationCount maximumNotificationCount)
        {
            NotificationLifetime = notificationLifetime;
            MaximumNotificationCount = maximumNotificationCount;
        }

        public TimeSpan NotificationLifetime { get; }

        public MaximumNotificationCount MaximumNotificationCount { get; }
    }

    /// <summary>
    /// The most notifications open at one time.
    /// </summary>
    public class MaximumNotificationCount
    {
        private MaximumNotificationCount(int count)
        {
            Count = count;
        }

        public int Count { get; }

        public static MaximumNotificationCount FromCount(int count)
        {
            return new MaximumNotificationCount(Math.Max(1, count));
        }
    }
}

namespace ToastNotifications.Lifetime.Clear
{
    /// <summary>
    /// Clears every open notification.
    /// </summary>
    public class ClearAll
    {
    }
}
