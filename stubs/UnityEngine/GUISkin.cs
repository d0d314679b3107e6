// Stand-in of the Unity engine's GUISkin for this project, not the real engine: the default styles by name.
namespace UnityEngine
{
    public class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle("label", 0, 3);
        public GUIStyle button = new GUIStyle("button", 6, 6);
        public GUIStyle box = new GUIStyle("box", 6, 4);
        public GUIStyle toggle = new GUIStyle("toggle", 14, 3);
        public GUIStyle horizontalScrollbar = new GUIStyle("horizontalscrollbar", 9, 0);
        public GUIStyle verticalScrollbar = new GUIStyle("verticalscrollbar", 9, 0);
    }
}
