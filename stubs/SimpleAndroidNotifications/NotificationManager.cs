// Stand-in for the Simple Android Notifications plugin (absent): no device, so notifications are only logged.
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Bell
    }

    public static class NotificationManager
    {
        public static void SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon icon = NotificationIcon.Bell, bool silent = false) =>
            Debug.Log($"Notification in {delay}: {title} - {message}");

        public static void CancelAll() => Debug.Log("Notifications: cancel all");

        public static void CancelAllDisplayed() => Debug.Log("Notifications: cancel all displayed");
    }
}
