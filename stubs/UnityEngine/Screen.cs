// Stand-in of the Unity engine's screen for this project, not the real engine: a fixed 800x480 display.
namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get { return 800; } }
        public static int height { get { return 480; } }
        public static float dpi { get { return 160f; } }
        public static bool lockCursor;
        public static int sleepTimeout = SleepTimeout.SystemSetting;

        internal static void Reset()
        {
            lockCursor = false;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }
}
