using UnityEngine;

namespace Advertising.AdSDK
{
    /// <summary>
    /// Reports the engine's uncaught exceptions, which reach the log callback as LogType.Exception,
    /// under the ad listener's name while that listener lives.
    /// </summary>
    public class CrashHandler
    {
        private readonly AdSDKListener _listener;

        public CrashHandler(AdSDKListener listener)
        {
            _listener = listener;
            Application.logMessageReceived += OnLogMessageReceived;
        }

        private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            if (type != LogType.Exception || _listener == null)
            {
                return;
            }
            Debug.Log(_listener.name + "\nCrash: " + condition + "\n" + stackTrace);
        }
    }
}
