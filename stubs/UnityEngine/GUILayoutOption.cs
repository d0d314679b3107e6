// Stand-in of the Unity engine's GUILayoutOption and ScaleMode for this project, not the real engine.
namespace UnityEngine
{
    public class GUILayoutOption
    {
        internal int type;
        internal float value;

        internal GUILayoutOption(int type, float value)
        {
            this.type = type;
            this.value = value;
        }
    }

    public enum ScaleMode
    {
        StretchToFill,
        ScaleAndCrop,
        ScaleToFit
    }
}
