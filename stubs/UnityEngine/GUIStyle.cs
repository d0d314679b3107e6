// Stand-in of the Unity engine's GUIStyle and its parts for this project, not the real engine: sizes are a plain text estimate.
namespace UnityEngine
{
    public class Font : Object
    {
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class RectOffset
    {
        public int left, right, top, bottom;

        internal RectOffset Copy()
        {
            return new RectOffset { left = left, right = right, top = top, bottom = bottom };
        }
    }

    public class GUIStyle
    {
        public string name = "";
        public GUIStyleState normal = new GUIStyleState();
        public Font font;
        public float fixedWidth, fixedHeight;
        public RectOffset border = new RectOffset(), padding = new RectOffset();

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            normal = new GUIStyleState { textColor = other.normal.textColor };
            font = other.font;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            border = other.border.Copy();
            padding = other.padding.Copy();
        }

        internal GUIStyle(string name, int border, int padding)
        {
            this.name = name;
            this.border = new RectOffset { left = border, right = border, top = border, bottom = border };
            this.padding = new RectOffset { left = padding, right = padding, top = padding, bottom = padding };
        }

        internal static Vector2 Estimate(GUIContent content)
        {
            float w = 0, h = 20;
            if (content.image != null)
            {
                w = content.image.width;
                h = content.image.height;
            }
            if (!string.IsNullOrEmpty(content.text))
            {
                w += 10 * content.text.Length;
                h = Mathf.Max(h, 20);
            }
            return new Vector2(w, h);
        }

        /// <summary>
        /// Unity measures the glyphs of the font, but here width is 10 per character plus
        /// horizontal padding. For example, "OK" in the button style (padding 6) gives 20+12 = 32
        /// by 20+12 = 32, unless fixed sizes are set.
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            Vector2 s = Estimate(content);
            return new Vector2(fixedWidth > 0 ? fixedWidth : s.x + padding.left + padding.right, fixedHeight > 0 ? fixedHeight : s.y + padding.top + padding.bottom);
        }
    }
}
