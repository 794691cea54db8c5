// Stand-in for the Unity engine's audio: clips with a length, sources that "play" for that length
// in frame time and log what they play, and the listener's master volume. No sound is made.
using System.Collections.Generic;
using System.Linq;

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

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> playing_ = new List<AudioSource>();
        float remaining_;

        public AudioClip clip;
        public float volume = 1f;
        public float pan;
        public int priority = 128;
        public bool playOnAwake = true;

        public bool isPlaying { get { return remaining_ > 0; } }

        public void Play() { start(clip); }
        public void PlayOneShot(AudioClip oneShot) { start(oneShot); }

        public void Stop()
        {
            remaining_ = 0;
            playing_.Remove(this);
        }

        /// <summary>
        /// Unlike Unity, pan, priority, playOnAwake and AudioListener.volume change nothing here,
        /// and overlapping plays share one countdown, kept at the longer of the time left and the
        /// new clip's length.
        /// </summary>
        void start(AudioClip c)
        {
            if (c == null) return;
            Debug.Log("audio: " + c.name + " (" + tag + ", volume " + volume + ")");
            remaining_ = Mathf.Max(remaining_, c.length);
            if (!playing_.Contains(this)) playing_.Add(this);
        }

        internal static void advance(float dt)
        {
            foreach (AudioSource s in playing_.ToList())
            {
                s.remaining_ -= dt;
                if (s.remaining_ <= 0 || s.destroyed_) s.Stop();
            }
        }

        internal static void reset()
        {
            playing_.Clear();
            AudioListener.volume = 1f;
        }
    }
}
