// Stand-in of the Unity engine's immediate-mode GUI for this project, not the real engine: controls draw nothing, they are recorded.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class GUI
    {
        internal class Control
        {
            public string kind, text, image, style, value;
            public bool enabled;
            public Rect rect;
        }

        /// <summary>
        /// matrix, color and depth are stored but Draw ignores them, so recorded rects are never
        /// transformed and nothing is ordered by depth; in Unity all three change what is drawn.
        /// </summary>
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static Color color = Color.white;
        public static int depth;
        public static bool enabled = true;
        internal static Vector2 offset;
        static GUISkin defaultSkin, currentSkin;
        static Stack<Vector2> clips = new Stack<Vector2>();
        static List<Control> frame = new List<Control>(), last = new List<Control>();
        static List<string> presses = new List<string>(), nextPresses = new List<string>();
        static List<string[]> values = new List<string[]>(), nextValues = new List<string[]>();

        public static GUISkin skin
        {
            get { return currentSkin ?? (currentSkin = DefaultSkin()); }
            set { currentSkin = value ?? DefaultSkin(); }
        }

        static GUISkin DefaultSkin()
        {
            return defaultSkin ?? (defaultSkin = new GUISkin());
        }

        internal static void Reset()
        {
            frame.Clear();
            last.Clear();
            presses.Clear();
            nextPresses.Clear();
            values.Clear();
            nextValues.Clear();
            defaultSkin = null;
            GUIUtility.hotControl = 0;
            BeginBehaviour();
        }

        internal static void BeginFrame()
        {
            frame = new List<Control>();
            presses = nextPresses;
            nextPresses = new List<string>();
            values = nextValues;
            nextValues = new List<string[]>();
        }

        internal static void BeginBehaviour()
        {
            matrix = Matrix4x4.identity;
            color = Color.white;
            enabled = true;
            depth = 0;
            currentSkin = DefaultSkin();
            offset = new Vector2(0, 0);
            clips.Clear();
            GUILayoutUtility.Begin();
        }

        internal static void EndFrame()
        {
            last = frame;
            frame = new List<Control>();
            presses.Clear();
            values.Clear();
        }

        public static string ListControls()
        {
            List<string> lines = new List<string>();
            for (int i = 0; i < last.Count; i++)
            {
                Control c = last[i];
                string line = "#" + i + " " + c.kind + " \"" + c.text.Replace("\n", "\\n") + "\"";
                if (!string.IsNullOrEmpty(c.style))
                    line += " [" + c.style + "]";
                if (!string.IsNullOrEmpty(c.image))
                    line += " " + c.image;
                if (c.value != null)
                    line += " " + c.value;
                if (!c.enabled)
                    line += " (disabled)";
                lines.Add(line);
            }
            return string.Join("\n", lines);
        }

        public static void Press(string x)
        {
            nextPresses.Add(x);
        }

        public static void SetValue(string x, string v)
        {
            nextValues.Add(new string[] { x, v });
        }

        internal static void PushClip(float x, float y)
        {
            clips.Push(offset);
            offset = new Vector2(offset.x + x, offset.y + y);
        }

        internal static void PopClip()
        {
            offset = clips.Pop();
        }

        /// <summary>
        /// This only shifts the origin by the group's position, and contents are not clipped to its
        /// size as they are in Unity.
        /// </summary>
        public static void BeginGroup(Rect position)
        {
            PushClip(position.x, position.y);
        }

        public static void EndGroup()
        {
            PopClip();
        }

        static Control Draw(string kind, Rect r, GUIContent content, GUIStyle style, string value)
        {
            Control c = new Control();
            c.kind = kind;
            c.text = content.text ?? "";
            c.image = content.image != null ? content.image.name : null;
            c.style = style != null ? style.name : null;
            c.value = value;
            c.enabled = enabled;
            c.rect = new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height);
            frame.Add(c);
            return c;
        }

        static bool Matches(Control c, string x)
        {
            int i = frame.Count - 1;
            if (x.StartsWith("#"))
                return x == "#" + i && i < last.Count && last[i].kind == c.kind;
            return x == c.style || x == c.text || x == c.image;
        }

        /// <summary>
        /// A control reports a press only if Press named it before this frame began. The name can
        /// be its style name, text or image name, or "#" plus its index when the previous frame's
        /// control at that index had the same kind. Unity reacts to mouse and keyboard events
        /// instead.
        /// </summary>
        static bool Take(Control c)
        {
            if (c.enabled)
                foreach (string x in presses)
                    if (Matches(c, x))
                    {
                        presses.Remove(x);
                        return true;
                    }
            return false;
        }

        static string TakeValue(Control c)
        {
            if (c.enabled)
                foreach (string[] v in values)
                    if (Matches(c, v[0]))
                    {
                        values.Remove(v);
                        return v[1];
                    }
            return null;
        }

        internal static void DoLabel(string kind, Rect r, GUIContent content, GUIStyle style)
        {
            Draw(kind, r, content, style, null);
        }

        internal static bool DoButton(string kind, Rect r, GUIContent content, GUIStyle style)
        {
            return Take(Draw(kind, r, content, style, null));
        }

        internal static bool DoToggle(Rect r, bool value, GUIContent content, GUIStyle style)
        {
            Control c = Draw("Toggle", r, content, style, null);
            if (Take(c))
                value = !value;
            c.value = value ? "on" : "off";
            return value;
        }

        internal static float DoSlider(Rect r, float value, float left, float right, GUIStyle slider)
        {
            Control c = Draw("HorizontalSlider", r, GUIContent.none, slider, null);
            string v = TakeValue(c);
            if (v != null)
                value = Mathf.Clamp(float.Parse(v, CultureInfo.InvariantCulture), Mathf.Min(left, right), Mathf.Max(left, right));
            c.value = value.ToString(CultureInfo.InvariantCulture);
            return value;
        }

        internal static string DoTextField(Rect r, string text, int maxLength, GUIStyle style)
        {
            Control c = Draw("TextField", r, GUIContent.none, style, null);
            string v = TakeValue(c);
            if (v != null)
                text = v.Length > maxLength ? v.Substring(0, maxLength) : v;
            c.text = text;
            return text;
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            DoLabel("Label", position, new GUIContent(text), style);
        }

        public static void Label(Rect position, Texture image)
        {
            DoLabel("Label", position, new GUIContent(image), skin.label);
        }

        public static void Box(Rect position, string text)
        {
            DoLabel("Box", position, new GUIContent(text), skin.box);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            DoLabel("DrawTexture", position, new GUIContent(image), null);
        }

        /// <summary>
        /// scaleMode is ignored here; Unity uses it to fit the texture into position.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            DrawTexture(position, image);
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return Button(position, new GUIContent(text), style);
        }

        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            return Button(position, new GUIContent(image), style);
        }

        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            return DoButton("Button", position, content, style);
        }

        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
        {
            return DoToggle(position, value, content, style);
        }
    }
}
