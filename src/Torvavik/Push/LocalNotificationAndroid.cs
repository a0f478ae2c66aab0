using UnityEngine;

namespace Torvavik.Push
{
    /// <summary>
    /// Local notifications that the phone's alarm service shows, scheduled through the plugin's
    /// Java class.
    /// </summary>
    public static class LocalNotificationAndroid
    {
        private const string JavaClassPath = "com.torvavik.push.LocalNotification";

        /// <summary>
        /// Shows the notification after delay seconds and then every period seconds; the Java side
        /// takes milliseconds, and a notification with the same id replaces the earlier one.
        /// </summary>
        public static void SendRepeatingNotification(int id, long delay, long period, string title, string text)
        {
            new AndroidJavaClass(JavaClassPath).CallStatic("SendRepeatingNotification", id, delay * 1000L, period * 1000L, title, text);
        }
    }
}
