// Stand-in for the engine's Random (UnityEngine): a seeded, repeatable xorshift generator whose seed reads back its current state; a fixed seed after EngineLoop.Reset.
namespace UnityEngine
{
    public static partial class Random
    {
        /// <summary>
        /// The generator starts from this fixed seed on every run, unlike Unity, which picks a
        /// different seed at startup.
        /// </summary>
        const int DefaultSeed = 12345;
        static uint s_X, s_Y, s_Z, s_W;
        static Random() { InitState(DefaultSeed); }

        public static void InitState(int seed)
        {
            s_X = (uint)seed; s_Y = s_X * 1812433253u + 1u; s_Z = s_Y * 1812433253u + 1u; s_W = s_Z * 1812433253u + 1u;
        }
        public static int seed { get => (int)s_X; set => InitState(value); }
        internal static void ResetSeed() { InitState(DefaultSeed); }

        static uint Next()
        {
            uint t = s_X ^ (s_X << 11);
            s_X = s_Y; s_Y = s_Z; s_Z = s_W;
            return s_W = s_W ^ (s_W >> 19) ^ t ^ (t >> 8);
        }
        public static float value => (Next() & 0x7FFFFF) / (float)0x7FFFFF;
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            return max < min ? max + 1 + (int)(Next() % (uint)(min - max)) : min + (int)(Next() % (uint)(max - min));
        }
    }
}
