// Stand-in of the Unity engine's GUIContent for this project, not the real engine.
namespace UnityEngine
{
    public class GUIContent
    {
        public static GUIContent none = new GUIContent("");
        public string text;
        public Texture image;

        public GUIContent(string text)
        {
            this.text = text;
        }

        public GUIContent(Texture image)
        {
            this.image = image;
            text = "";
        }
    }
}
