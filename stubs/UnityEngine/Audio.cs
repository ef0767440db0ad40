// Stand-in for the Unity engine (UnityEngine.dll), which is not rebuilt here: audio clips and
// sources. Nothing is heard; a source plays for its clip's length in game time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A silent clip of the given length.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        float startTime = -1;

        public bool isPlaying
        {
            get { return startTime >= 0 && clip != null && (loop || Time.time - startTime < clip.length); }
        }

        public void Play() { startTime = Time.time; }

        public void Stop() { startTime = -1; }

        public void Pause() { startTime = -1; }
    }
}
