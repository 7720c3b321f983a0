// Stand-in for the Unity engine's audio (not Unity's code): clips have only a length and sources only keep time; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        bool playing, paused;
        double start, held;

        // Audio runs on unscaled time, as Unity's does.
        public bool isPlaying
        {
            get { return playing && !paused && clip != null && (loop || (Engine.clock - start) * pitch < clip.length); }
        }

        public void Play()
        {
            start = Engine.clock;
            playing = true;
            paused = false;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            if (playing && !paused)
            {
                held = Engine.clock - start;
                paused = true;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                start = Engine.clock - held;
                paused = false;
            }
        }
    }
}
