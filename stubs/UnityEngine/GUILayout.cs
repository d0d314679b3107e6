// Stand-in of the Unity engine's GUILayout for this project, not the real engine: controls are recorded at flow-layout rects.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect)
        {
            GUILayoutUtility.BeginArea(screenRect);
        }

        public static void EndArea()
        {
            GUILayoutUtility.EndArea();
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
            GUILayoutUtility.BeginGroup(true, null, options);
        }

        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options)
        {
            GUILayoutUtility.BeginGroup(true, style, options);
        }

        public static void EndHorizontal()
        {
            GUILayoutUtility.EndGroup();
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
            GUILayoutUtility.BeginGroup(false, null, options);
        }

        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options)
        {
            GUILayoutUtility.BeginGroup(false, style, options);
        }

        public static void EndVertical()
        {
            GUILayoutUtility.EndGroup();
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            GUILayoutUtility.BeginScrollView(scrollPosition);
            return scrollPosition;
        }

        /// <summary>
        /// The scrollbar styles are ignored here.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
        {
            // scrollPosition comes back unchanged because no input moves it; Unity returns the
            // position as the user drags or scrolls it.
            return BeginScrollView(scrollPosition);
        }

        public static void EndScrollView()
        {
            GUILayoutUtility.EndGroup();
        }

        public static void Space(float pixels)
        {
            GUILayoutUtility.Space(pixels);
        }

        /// <summary>
        /// This does nothing here, so no leftover room is spread out; in Unity it takes the free
        /// space in its group.
        /// </summary>
        public static void FlexibleSpace()
        {
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            Label(text, GUI.skin.label, options);
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            Label(new GUIContent(text), style, options);
        }

        public static void Label(Texture image, params GUILayoutOption[] options)
        {
            Label(new GUIContent(image), GUI.skin.label, options);
        }

        static void Label(GUIContent content, GUIStyle style, GUILayoutOption[] options)
        {
            GUI.DoLabel("Label", GUILayoutUtility.Next(content, style, options), content, style);
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return Button(text, GUI.skin.button, options);
        }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            GUIContent content = new GUIContent(text);
            return GUI.DoButton("Button", GUILayoutUtility.Next(content, style, options), content, style);
        }

        /// <summary>
        /// Unlike Unity, where this is true on every frame while the button is held, it is true
        /// here once for each matching Press.
        /// </summary>
        public static bool RepeatButton(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.DoButton("RepeatButton", GUILayoutUtility.Next(content, style, options), content, style);
        }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            return Toggle(value, text, GUI.skin.toggle, options);
        }

        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options)
        {
            GUIContent content = new GUIContent(text);
            return GUI.DoToggle(GUILayoutUtility.Next(content, style, options), value, content, style);
        }

        /// <summary>
        /// thumb is ignored here.
        /// </summary>
        public static float HorizontalSlider(float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options)
        {
            return GUI.DoSlider(GUILayoutUtility.Next(GUIContent.none, slider, options), value, leftValue, rightValue, slider);
        }

        public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.DoTextField(GUILayoutUtility.Next(new GUIContent(text), style, options), text, maxLength, style);
        }

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption(0, width);
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption(1, height);
        }

        public static GUILayoutOption MinWidth(float minWidth)
        {
            return new GUILayoutOption(2, minWidth);
        }

        public static GUILayoutOption MinHeight(float minHeight)
        {
            return new GUILayoutOption(3, minHeight);
        }

        public static GUILayoutOption ExpandWidth(bool expand)
        {
            return new GUILayoutOption(4, expand ? 1 : 0);
        }

        public static GUILayoutOption ExpandHeight(bool expand)
        {
            return new GUILayoutOption(5, expand ? 1 : 0);
        }
    }
}
