// Stand-in for the engine's Application and Screen (UnityEngine): paths from EngineLoop settings, an Android phone with a 1280x720 screen.
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static string dataPath => EngineLoop.DataPath.Replace('\\', '/');
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        public static string persistentDataPath { get { Directory.CreateDirectory(EngineLoop.PersistentDataPath); return EngineLoop.PersistentDataPath.Replace('\\', '/'); } }
        public static bool isPlaying => true;
        // Settable so that tests can take the network away.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string identifier => "com.example.jigsaw";
        public static string productName => "Jigsaw Puzzles";

        /// <summary>
        /// OpenURL only writes a log line here. In Unity, it opens the address.
        /// </summary>
        public static void OpenURL(string url) { EngineLoop.AddLog("Application.OpenURL " + url); }
        public static void Quit() { EngineLoop.Quit(); }
        internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }
    }

    public static partial class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1280x720 here. In Unity, Screen reports the pixel size of
        /// the real display.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }
}
