// Stand-in of the Unity engine for this project, not the real engine: the application.
namespace UnityEngine
{
    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        internal static void Reset()
        {
            loadedLevelName = "";
            platform = RuntimePlatform.Android;
        }

        public static void LoadLevel(string name)
        {
            Engine.levels.Add(name);
        }

        public static void OpenURL(string url)
        {
            // The address is only recorded and printed; Unity opens it in the browser.
            StandIn.OpenedUrls.Add(url);
            StandIn.Print("[url] " + url);
        }

        public static void Quit()
        {
            Engine.Quit();
        }
    }
}
