// Stand-in of the Unity engine's Event for this project, not the real engine: every OnGUI call is a repaint.
namespace UnityEngine
{
    public enum EventType
    {
        Repaint = 7,
        repaint = 7
    }

    public class Event
    {
        public static Event current = new Event();

        public EventType type
        {
            get { return EventType.Repaint; }
        }
    }
}
