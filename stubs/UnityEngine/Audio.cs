// Stand-in for the engine's audio (UnityEngine): AudioSource/AudioListener keep their settings and log playback to EngineLoop.Log; AudioClip is a named holder.
namespace UnityEngine
{
    public sealed partial class AudioClip : Object
    {
        public float length { get; private set; }
        // A silent clip with a name, e.g. for scene builders.
        public static AudioClip Create(string name, int lengthSamples = 44100, int channels = 1, int frequency = 44100, bool stream = false) =>
            new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    public partial class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool mute;

        void Say(string what) { EngineLoop.AddLog("AudioSource " + name + " " + what); }
        static string N(AudioClip c) => c != null ? c.name : "null";
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { Say("PlayOneShot " + N(c) + " volume=" + volume * volumeScale + (mute ? " muted" : "")); }
    }

    public partial class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
