// Stand-in of the Unity engine for this project, not the real engine: the log.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            StandIn.Print(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            StandIn.Print("ERROR: " + message);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }
    }
}
