// Stand-in of the Unity engine's particle types for this project, not the real engine: no particles are simulated,
// a system only keeps its settings and counts as emitting for its duration in game time.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public bool loop = true;
        public bool playOnAwake = true;
        public bool enableEmission = true;
        public float emissionRate = 10f;
        public float startLifetime = 5f;
        Run run = new Run();

        sealed class Run
        {
            internal bool awake, playing;
            internal float since = Time.time, stopped = float.NegativeInfinity;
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
                r.playing = playOnAwake;
            }
            if (r.playing && !loop && Time.time - r.since >= duration)
            {
                r.playing = false;
                r.stopped = r.since + duration;
            }
            return r;
        }

        public bool isPlaying
        {
            get { return Settle().playing; }
        }

        /// <summary>
        /// Unlike Unity's count of live particles, this is emissionRate times seconds since Play,
        /// capped at startLifetime and at least 1 (rate 10: 20 after 2 s), and 0 once stopped.
        /// </summary>
        public int particleCount
        {
            get
            {
                Run r = Settle();
                return r.playing && enableEmission ? Mathf.Max(1, (int)(emissionRate * Mathf.Min(Time.time - r.since, startLifetime))) : 0;
            }
        }

        public bool IsAlive()
        {
            Run r = Settle();
            return r.playing || Time.time - r.stopped < startLifetime;
        }

        public void Play()
        {
            Run r = Settle();
            if (!r.playing)
            {
                r.playing = true;
                r.since = Time.time;
            }
        }

        public void Stop()
        {
            Run r = Settle();
            if (r.playing)
            {
                r.playing = false;
                r.stopped = Time.time;
            }
        }

        public void Clear()
        {
            Settle().stopped = float.NegativeInfinity;
        }
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;

        public int particleCount
        {
            // Fixed at 1 or 0, not a live count.
            get { return emit ? 1 : 0; }
        }
    }

    public class ParticleAnimator : Component
    {
        public Color[] colorAnimation = new Color[5];
    }
}
