// Stand-in of the Unity engine's audio for this project, not the real engine: nothing is heard,
// sources only keep their settings and play for their clip's length in game time.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public static readonly List<string> OneShots = new List<string>();
        public AudioClip clip;
        public float volume = 1f;
        public float panLevel = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public bool ignoreListenerVolume;
        public bool ignoreListenerPause;
        Run run = new Run();

        sealed class Run
        {
            internal bool awake, playing;
            internal float offset, since = Time.time;
        }

        internal override void Cloned()
        {
            run = new Run();
        }

        Run Settle()
        {
            Run r = run;
            if (!r.awake)
            {
                r.awake = true;
                r.playing = playOnAwake && clip != null;
            }
            if (r.playing && !loop && (clip == null || r.offset + Time.time - r.since >= clip.length))
            {
                r.playing = false;
                r.offset = 0f;
            }
            return r;
        }

        public bool isPlaying
        {
            get { return Settle().playing; }
        }

        public void Play()
        {
            Run r = Settle();
            if (r.playing)
            {
                r.offset = 0f;
            }
            r.since = Time.time;
            r.playing = clip != null;
        }

        public void Pause()
        {
            Run r = Settle();
            if (r.playing)
            {
                r.offset += Time.time - r.since;
                r.playing = false;
            }
        }

        public void Stop()
        {
            Run r = Settle();
            r.playing = false;
            r.offset = 0f;
        }

        /// <summary>
        /// Only the clip's name is recorded, and volumeScale is ignored. Unity plays the clip,
        /// scaled by volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null)
            {
                OneShots.Add(clip.name);
            }
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            if (clip != null)
            {
                OneShots.Add(clip.name);
            }
        }

        internal static void Reset()
        {
            OneShots.Clear();
            AudioListener.volume = 1f;
            AudioListener.pause = false;
        }
    }
}
