// Stand-in for the Unity engine's audio: clips have a length, sources keep their settings and "play" for the clip's length in game time; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds; a clip read by a Resources loader may set it.</summary>
        public float length { get; set; } = 1f;
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        double m_startedAt;
        bool m_playing;

        float Elapsed => (float)(Time.now - m_startedAt);
        public bool isPlaying => m_playing && clip && isActiveAndEnabled && (loop || Elapsed < clip.length);
        public float time => !isPlaying ? 0f : loop && clip.length > 0f ? Elapsed % clip.length : Elapsed;

        public void Play() { m_playing = true; m_startedAt = Time.now; }
        public void Stop() { m_playing = false; }
    }
}
