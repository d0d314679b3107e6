// Stand-in of the Unity engine for this project, not the real engine: game time.
using System;

namespace UnityEngine
{
    public static class Time
    {
        static float delta, fixedLeft;
        internal static bool inFixed;

        public static float time { get; private set; }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : delta; } }
        public static float fixedDeltaTime { get; set; }
        public static float maximumDeltaTime { get; set; }
        public static float timeScale { get; set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        static Time()
        {
            Reset();
        }

        internal static void Reset()
        {
            time = delta = fixedLeft = realtimeSinceStartup = 0;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
            maximumDeltaTime = 1f / 3;
            timeScale = 1;
        }

        internal static int Advance(float step)
        {
            frameCount++;
            // Real time here is the sum of the frame steps, not the wall clock that Unity reads.
            realtimeSinceStartup += step;
            delta = step * timeScale;
            time += delta;
            fixedLeft += delta;
            int steps = 0;
            int most = Math.Max(1, (int)(maximumDeltaTime / fixedDeltaTime + 0.001f));
            while (steps < most && fixedLeft >= fixedDeltaTime * 0.9999f)
            {
                fixedLeft -= fixedDeltaTime;
                steps++;
            }
            fixedLeft %= fixedDeltaTime;
            return steps;
        }
    }
}
