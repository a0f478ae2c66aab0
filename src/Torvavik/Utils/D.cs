using UnityEngine;

namespace Torvavik.Utils
{
    /// <summary>
    /// Short name for debug output to the engine's log.
    /// </summary>
    public static class D
    {
        public static void Log(object message)
        {
            Debug.Log(message);
        }
    }
}
