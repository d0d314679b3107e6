// Stand-in of the Unity engine's legacy animation for this project, not the real engine:
// clips are only names and lengths, played in game time and sampled lazily.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode
    {
        /// <summary>
        /// ClampForever is absent, so a clip can only stop at its end or loop. Unity's ClampForever
        /// holds the last frame and keeps the state playing.
        /// </summary>
        Default = 0, Once = 1, Loop = 2, PingPong = 4
    }

    // The scenes give no curve keys (as the editor's default, empty), and an empty curve evaluates to 0.
    public class AnimationCurve
    {
        public float Evaluate(float t)
        {
            return 0f;
        }
    }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        internal Animation owner;
        internal bool on;
        float start, since, rate = 1f;

        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }

        public float length
        {
            get { return clip.length; }
        }

        public float speed
        {
            get { return rate; }
            set
            {
                Rebase(time);
                rate = value;
            }
        }

        public float time
        {
            get
            {
                owner.Settle();
                return on ? start + (Time.time - since) * rate : start;
            }
            set { Rebase(value); }
        }

        void Rebase(float t)
        {
            start = t;
            since = Time.time;
        }

        internal void Begin(float at)
        {
            on = true;
            since = at;
        }

        internal void Halt()
        {
            on = false;
            start = 0f;
        }

        internal float End()
        {
            WrapMode w = clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode;
            if (!on || rate == 0f || w == WrapMode.Loop || w == WrapMode.PingPong)
            {
                return float.PositiveInfinity;
            }
            return since + ((rate > 0f ? length : 0f) - start) / rate;
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        List<AnimationState> states = new List<AnimationState>();
        Run run = new Run();

        sealed class Run
        {
            internal float born = Time.time;
            internal bool awake;
            internal Queue<AnimationState> queued = new Queue<AnimationState>();
        }

        internal override void Cloned()
        {
            run = new Run();
            states = states.Select(s => new AnimationState { owner = this, clip = s.clip, name = s.name }).ToList();
        }

        public AnimationState this[string name]
        {
            get { return states.FirstOrDefault(s => s.name == name); }
        }

        public bool isPlaying
        {
            get
            {
                Settle();
                return states.Any(s => s.on);
            }
        }

        internal void Settle()
        {
            if (!run.awake)
            {
                run.awake = true;
                if (playAutomatically && clip != null)
                {
                    State(clip).Begin(run.born);
                }
            }
            while (true)
            {
                AnimationState first = null;
                float end = Time.time;
                foreach (AnimationState s in states)
                {
                    float e = s.End();
                    if (e <= end)
                    {
                        first = s;
                        end = e;
                    }
                }
                if (first == null)
                {
                    return;
                }
                first.Halt();
                if (run.queued.Count > 0 && !states.Any(s => s.on))
                {
                    run.queued.Dequeue().Begin(end);
                }
            }
        }

        AnimationState State(AnimationClip c)
        {
            AnimationState s = states.FirstOrDefault(x => x.clip == c) ?? this[c.name];
            if (s == null)
            {
                AddClip(c, c.name);
                s = this[c.name];
            }
            return s;
        }

        public void AddClip(AnimationClip c, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { owner = this, clip = c, name = newName });
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = this[name];
            return s != null ? s.clip : null;
        }

        public bool Play()
        {
            return clip != null && Play(State(clip).name);
        }

        public bool Play(string name)
        {
            Settle();
            AnimationState s = this[name];
            if (s == null)
            {
                return false;
            }
            foreach (AnimationState o in states)
            {
                if (o != s && o.on)
                {
                    o.Halt();
                }
            }
            if (!s.on)
            {
                s.Begin(Time.time);
            }
            return true;
        }

        /// <summary>
        /// Returns and queues the named state itself; Unity makes and returns a separate queued
        /// copy of the state.
        /// </summary>
        public AnimationState PlayQueued(string name)
        {
            AnimationState s = this[name];
            if (s != null)
            {
                if (!isPlaying)
                {
                    Play(name);
                }
                else
                {
                    run.queued.Enqueue(s);
                }
            }
            return s;
        }

        public bool IsPlaying(string name)
        {
            Settle();
            AnimationState s = this[name];
            return s != null && s.on;
        }

        public void Stop()
        {
            Settle();
            run.queued.Clear();
            foreach (AnimationState s in states)
            {
                s.Halt();
            }
        }

        public IEnumerator GetEnumerator()
        {
            return states.ToList().GetEnumerator();
        }
    }
}
