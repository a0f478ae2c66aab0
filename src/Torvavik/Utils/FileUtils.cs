using UnityEngine;

namespace Torvavik.Utils
{
    public static class FileUtils
    {
        /// <summary>
        /// Joins the parts with single slashes, for file paths and for a server address plus a
        /// file name: ("http://127.0.0.1:8000/", "list.json") gives "http://127.0.0.1:8000/list.json"
        /// and ("/data", "Default", "Default_1.jpg") gives "/data/Default/Default_1.jpg".
        /// </summary>
        public static string CombinePath(params string[] parts)
        {
            string path = parts[0];
            for (int i = 1; i < parts.Length; i++)
            {
                path = path.TrimEnd('/') + "/" + parts[i].TrimStart('/');
            }
            return path;
        }

        /// <summary>
        /// Keeps the file out of the phone's cloud backup, through the plugin's Java class.
        /// </summary>
        public static void SetNoBackupFlag(string path)
        {
            new AndroidJavaClass("com.torvavik.utils.FileUtils").CallStatic("SetNoBackupFlag", path);
        }
    }
}
