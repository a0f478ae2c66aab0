using System.IO;
using UnityEngine;

namespace Torvavik.Utils
{
    /// <summary>
    /// Facts about the app and calls to the phone; the phone is reached through the plugin's Java
    /// class, as the other Torvavik classes do.
    /// </summary>
    public static class Utils
    {
        private const string JavaClassPath = "com.torvavik.utils.Utils";

        public static string GetApplicationIdentifer()
        {
            return Application.identifier;
        }

        public static string GetApplicationName()
        {
            return Application.productName;
        }

        /// <summary>
        /// Number of files in the folder of the streaming assets, e.g. the pictures of the bundled
        /// set "Default".
        /// </summary>
        public static int GetAssetsFilesCount(string folder)
        {
            return Directory.GetFiles(FileUtils.CombinePath(Application.streamingAssetsPath, folder)).Length;
        }

        /// <summary>
        /// Opens the phone's share dialog with the text and the image file.
        /// </summary>
        public static void Share(string title, string text, string imagePath)
        {
            new AndroidJavaClass(JavaClassPath).CallStatic("Share", title, text, imagePath);
        }

        public static bool IsPackageExists(string package)
        {
            return new AndroidJavaClass(JavaClassPath).CallStatic<bool>("IsPackageExists", package);
        }

        public static void LaunchApplication(string package)
        {
            new AndroidJavaClass(JavaClassPath).CallStatic("LaunchApplication", package);
        }
    }
}
