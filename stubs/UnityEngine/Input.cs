// Stand-in for the engine's Input (UnityEngine): keys and touches injected by tests and the host; the mouse follows touch 0.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keys and touches are injected rather than read from a device: BeginFrame publishes them,
    /// EndFrame drops ended touches and turns the rest Stationary, and unlike Unity, mousePosition
    /// can be set.
    /// </summary>
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static partial class Input
    {
        static readonly HashSet<KeyCode> s_PendingDown = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static Touch[] s_Pending;
        static Touch[] s_Touches = new Touch[0];
        static bool s_MouseWas, s_MouseIs;

        public static Vector3 mousePosition { get; set; }

        // GetKeyDown(k) is true during the next frame only.
        public static void InjectKeyDown(KeyCode key) { s_PendingDown.Add(key); }
        // The touches apply from the next frame; a touch then stays down (Stationary) until injected Ended/Canceled; an empty call clears.
        public static void InjectTouches(params Touch[] touches) { s_Pending = touches ?? new Touch[0]; }

        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static int touchCount => s_Touches.Length;
        public static Touch GetTouch(int index) => s_Touches[index];
        /// <summary>
        /// Only button 0 is ever down here, and it counts as pressed on the first frame that touch
        /// 0 is live.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && s_MouseIs && !s_MouseWas;

        internal static void BeginFrame()
        {
            s_Down = new HashSet<KeyCode>(s_PendingDown);
            s_PendingDown.Clear();
            if (s_Pending != null) { s_Touches = s_Pending; s_Pending = null; }
            s_MouseWas = s_MouseIs;
            s_MouseIs = s_Touches.Length > 0 && s_Touches[0].phase != TouchPhase.Ended && s_Touches[0].phase != TouchPhase.Canceled;
            if (s_Touches.Length > 0) mousePosition = s_Touches[0].position;
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Touches = s_Touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
        }

        internal static void ResetInput()
        {
            s_PendingDown.Clear(); s_Down.Clear(); s_Pending = null; s_Touches = new Touch[0];
            s_MouseWas = s_MouseIs = false; mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode { None = 0, Escape = 27, Q = 113 }
}
