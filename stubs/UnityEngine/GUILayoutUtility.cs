// Stand-in of the Unity engine's GUI layout for this project, not the real engine: a plain one-pass flow layout.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUILayoutUtility
    {
        class Group
        {
            public bool horizontal, scroll;
            public float x, y, w, h, knownW, knownH, outerX, outerY;
        }

        static Stack<Group> groups = new Stack<Group>();
        static Group top;
        static Rect last;

        internal static void Begin()
        {
            groups.Clear();
            top = new Group { knownW = Screen.width, knownH = Screen.height };
            last = new Rect();
        }

        static float CursorX()
        {
            return top.x + (top.horizontal ? top.w : 0);
        }

        static float CursorY()
        {
            return top.y + (top.horizontal ? 0 : top.h);
        }

        /// <summary>
        /// In a horizontal group, ExpandWidth is ignored here, and in a vertical group it takes the
        /// group's full known width; Unity shares the leftover width among all expanding elements.
        /// </summary>
        static void Size(GUILayoutOption[] options, ref float w, ref float h)
        {
            foreach (GUILayoutOption o in options)
            {
                if (o.type == 0)
                    w = o.value;
                else if (o.type == 1)
                    h = o.value;
                else if (o.type == 2)
                    w = Mathf.Max(w, o.value);
                else if (o.type == 3)
                    h = Mathf.Max(h, o.value);
                else if (o.type == 4 && o.value > 0 && !top.horizontal && top.knownW > 0)
                    w = top.knownW;
                else if (o.type == 5 && o.value > 0 && top.horizontal && top.knownH > 0)
                    h = top.knownH;
            }
        }

        /// <summary>
        /// Elements are placed edge to edge here; Unity also spaces them by their styles' margins.
        /// </summary>
        static Rect Add(float w, float h)
        {
            last = new Rect(CursorX(), CursorY(), w, h);
            if (top.horizontal)
            {
                top.w += w;
                top.h = Mathf.Max(top.h, h);
            }
            else
            {
                top.h += h;
                top.w = Mathf.Max(top.w, w);
            }
            return last;
        }

        internal static Rect Next(GUIContent content, GUIStyle style, GUILayoutOption[] options)
        {
            Vector2 s = style != null ? style.CalcSize(content) : GUIStyle.Estimate(content);
            return GetRect(s.x, s.y, options);
        }

        internal static void Space(float pixels)
        {
            Rect r = last;
            if (top.horizontal)
                Add(pixels, 0);
            else
                Add(0, pixels);
            last = r;
        }

        internal static void BeginGroup(bool horizontal, GUIStyle style, GUILayoutOption[] options)
        {
            float w = style != null ? style.fixedWidth : 0, h = style != null ? style.fixedHeight : 0;
            if (w == 0 && !top.horizontal)
                w = top.knownW;
            if (h == 0 && top.horizontal)
                h = top.knownH;
            Size(options, ref w, ref h);
            Group g = new Group { horizontal = horizontal, x = CursorX(), y = CursorY(), knownW = w, knownH = h };
            groups.Push(top);
            top = g;
        }

        internal static void EndGroup()
        {
            Group g = top;
            top = groups.Pop();
            if (g.scroll)
            {
                GUI.PopClip();
                last = new Rect(g.outerX, g.outerY, Mathf.Max(g.w, g.knownW), g.h);
                Add(last.width, last.height);
            }
            else
                Add(Mathf.Max(g.w, g.knownW), Mathf.Max(g.h, g.knownH));
        }

        internal static void BeginArea(Rect r)
        {
            GUI.PushClip(r.x, r.y);
            groups.Push(top);
            top = new Group { knownW = r.width, knownH = r.height };
        }

        internal static void EndArea()
        {
            top = groups.Pop();
            GUI.PopClip();
        }

        internal static void BeginScrollView(Vector2 position)
        {
            Group g = new Group { scroll = true, outerX = CursorX(), outerY = CursorY(), knownW = top.horizontal ? 0 : top.knownW };
            GUI.PushClip(g.outerX - position.x, g.outerY - position.y);
            groups.Push(top);
            top = g;
        }

        public static Rect GetRect(float width, float height, params GUILayoutOption[] options)
        {
            Size(options, ref width, ref height);
            return Add(width, height);
        }

        public static Rect GetRect(GUIContent content, GUIStyle style)
        {
            return Next(content, style, new GUILayoutOption[0]);
        }

        public static Rect GetAspectRect(float aspect)
        {
            float w = !top.horizontal && top.knownW > 0 ? top.knownW : top.w;
            return Add(w, w / aspect);
        }

        public static Rect GetLastRect()
        {
            return last;
        }
    }
}
