// Stand-in for the engine's Time (UnityEngine): a clock that advances by EngineLoop.FrameTime each frame.
namespace UnityEngine
{
    public static partial class Time
    {
        internal static double s_Time, s_Unscaled;
        static float s_Delta, s_UnscaledDelta, s_TimeScale = 1f;

        public static float time => (float)s_Time;
        public static float deltaTime => s_Delta;
        public static float unscaledTime => (float)s_Unscaled;
        public static float unscaledDeltaTime => s_UnscaledDelta;
        public static int frameCount => EngineLoop.Frame;

        internal static void Advance(float dt)
        {
            s_UnscaledDelta = dt;
            s_Delta = dt * s_TimeScale;
            s_Unscaled += dt;
            s_Time += s_Delta;
        }
        internal static void ResetTime() { s_Time = s_Unscaled = 0; s_Delta = s_UnscaledDelta = 0f; s_TimeScale = 1f; }
    }
}
