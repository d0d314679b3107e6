// Stand-in of the Unity engine's input for this project, not the real engine: input comes from the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27, Space = 32, RightArrow = 275, LeftArrow = 276
    }

    public enum TouchPhase
    {
        Began, Moved, Stationary, Ended, Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
                static readonly Dictionary<string, float> pendingAxes = new Dictionary<string, float>(), axes = new Dictionary<string, float>();
        static readonly Queue<Action> mouseEvents = new Queue<Action>(), touchEvents = new Queue<Action>();
        static Vector3 pendingAcceleration = new Vector3(0f, 0f, -1f), accel = new Vector3(0f, 0f, -1f), mouse;
        static bool mouseDown, mouseHeld, mouseUp, touching;
        static Touch touch;

        public static Vector3 acceleration { get { return accel; } }
        public static Vector3 mousePosition { get { return mouse; } }
        /// <summary>
        /// At most one touch exists here, while Unity reports every finger on the screen.
        /// </summary>
        public static int touchCount { get { return touching ? 1 : 0; } }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        /// <summary>
        /// Only button 0 is ever tracked here; Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }

        /// <summary>
        /// An axis that was never set gives 0 here, and GetButton only tests for nonzero; Unity
        /// throws ArgumentException for names not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string name)
        {
            float v;
            return axes.TryGetValue(name, out v) ? v : 0f;
        }

        public static bool GetButton(string name)
        {
            return GetAxis(name) != 0f;
        }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || !touching)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            Touch t = touch;
            t.deltaTime = Time.deltaTime;
            return t;
        }

        public static void PressKey(KeyCode key)
        {
            pendingKeys.Add(key);
        }

        public static void SetAcceleration(Vector3 a)
        {
            pendingAcceleration = a;
        }

        public static void SetAxis(string name, float v)
        {
            pendingAxes[name] = v;
        }

        public static void SetMouse(float x, float y, string state)
        {
            mouseEvents.Enqueue(() =>
            {
                mouse = new Vector3(x, y, 0f);
                if (state == "down")
                {
                    mouseDown = mouseHeld = true;
                }
                else if (state == "held")
                {
                    mouseHeld = true;
                }
                else if (state == "up")
                {
                    mouseUp = true;
                    mouseHeld = false;
                }
            });
        }

        public static void SetTouch(float x, float y, string phase)
        {
            touchEvents.Enqueue(() =>
            {
                Vector2 p = new Vector2(x, y);
                if (phase == "began" || !touching)
                {
                    touch = new Touch { position = p, phase = TouchPhase.Began };
                    touching = true;
                }
                else
                {
                    touch.deltaPosition = p - touch.position;
                    touch.position = p;
                    touch.phase = phase == "ended" ? TouchPhase.Ended : TouchPhase.Moved;
                }
                if (phase == "ended" && touch.phase == TouchPhase.Began)
                {
                    touch.phase = TouchPhase.Ended;
                }
            });
        }

        internal static void NextFrame()
        {
            keys.Clear();
            keys.UnionWith(pendingKeys);
            pendingKeys.Clear();
            foreach (KeyValuePair<string, float> a in pendingAxes)
            {
                axes[a.Key] = a.Value;
            }
            pendingAxes.Clear();
            accel = pendingAcceleration;
            mouseDown = mouseUp = false;
            if (mouseEvents.Count > 0)
            {
                mouseEvents.Dequeue()();
            }
            if (touching)
            {
                touching = touch.phase != TouchPhase.Ended;
                touch.phase = TouchPhase.Stationary;
                touch.deltaPosition = Vector2.zero;
            }
            if (touchEvents.Count > 0)
            {
                touchEvents.Dequeue()();
            }
        }

        internal static void Reset()
        {
            pendingKeys.Clear();
            keys.Clear();
            pendingAxes.Clear();
            axes.Clear();
            mouseEvents.Clear();
            touchEvents.Clear();
            pendingAcceleration = accel = new Vector3(0f, 0f, -1f);
            mouse = Vector3.zero;
            mouseDown = mouseHeld = mouseUp = touching = false;
        }
    }
}
