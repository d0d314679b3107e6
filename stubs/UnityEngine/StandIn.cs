// Stand-in of the Unity engine for this project, not the real engine: the host API and the command-line player.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class StandIn
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static float FrameSeconds { get; set; } = 1f / 30;
        public static TextWriter Output { get; set; } = Console.Out;
        public static bool HasQuit { get; internal set; }
        public static List<string> OpenedUrls { get; } = new List<string>();

        public static void Print(string line)
        {
            Output.WriteLine(line);
        }

        public static void RegisterScene(string name, Action builder)
        {
            Engine.scenes.Add(new KeyValuePair<string, Action>(name, builder));
        }

        public static void Build(Action builder)
        {
            Engine.Build(builder);
        }

        public static GameObject MakePrefab(GameObject go)
        {
            Engine.MakePrefab(go);
            return go;
        }

        public static void LoadLevel(string name)
        {
            Application.LoadLevel(name);
            Engine.LoadQueued();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n && !HasQuit; i++)
            {
                Engine.Frame();
            }
        }

        public static void Reset()
        {
            Engine.Reset();
            Time.Reset();
            Application.Reset();
            FrameSeconds = 1f / 30;
            HasQuit = false;
            OpenedUrls.Clear();
            Input.Reset();
            Physics.Reset();
            GUI.Reset();
            PlayerPrefs.Reset();
            Screen.Reset();
            AudioSource.Reset();
        }

        public static void Run(TextReader input)
        {
            string line;
            while (!HasQuit && (line = input.ReadLine()) != null)
            {
                Execute(line);
            }
        }

        public static void Execute(string line)
        {
            // Splits the line into words, a double-quoted run counting as one word without its
            // quotes: click "play now" gives the words click and play now.
            List<string> t = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
            if (t.Count == 0)
            {
                return;
            }
            int i = 1;
            try
            {
                switch (t[0])
                {
                    case "frames":
                        RunFrames(t.Count > 1 ? int.Parse(t[1]) : 1);
                        break;
                    case "gui":
                        Print(GUI.ListControls());
                        break;
                    case "click":
                        GUI.Press(Join(t, 1));
                        break;
                    case "slide":
                    case "type":
                        GUI.SetValue(t[1], Join(t, 2));
                        break;
                    case "key":
                        Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), t[1], true));
                        break;
                    case "tilt":
                        Input.SetAcceleration(Vector(t, 1));
                        break;
                    case "mouse":
                        Input.SetMouse(Number(t[1]), Number(t[2]), t.Count > 3 ? t[3] : "");
                        break;
                    case "touch":
                        Input.SetTouch(Number(t[1]), Number(t[2]), t.Count > 3 ? t[3] : "");
                        break;
                    case "axis":
                        // The axis name is every word between the command and the last word, and
                        // that last word is the value, so names with spaces need no quotes.
                        Input.SetAxis(string.Join(" ", t.GetRange(1, t.Count - 2)), Number(t[t.Count - 1]));
                        break;
                    case "contact":
                    case "stay":
                    case "separate":
                        GameObject a = Named(t, ref i, 1);
                        Physics.Contact(a, Named(t, ref i, 0), t[0] == "contact" ? "enter" : t[0] == "stay" ? "stay" : "exit");
                        break;
                    case "move":
                        Named(t, ref i, 3).transform.position = Vector(t, i);
                        break;
                    case "send":
                        GameObject target = Named(t, ref i, 1);
                        target.SendMessage(t[i], i + 1 < t.Count ? Join(t, i + 1) : null, SendMessageOptions.RequireReceiver);
                        break;
                    case "get":
                        object v = Path(Named(t, ref i, 1), t[i], out string[] path);
                        for (int k = 1; k < path.Length; k++)
                        {
                            v = Get(v, Member(v.GetType(), path[k]));
                        }
                        Print(v == null ? "null" : v is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : v.ToString());
                        break;
                    case "set":
                        GameObject owner = Named(t, ref i, 2);
                        Set(Path(owner, t[i], out path), path, 1, Join(t, i + 1));
                        break;
                    case "level":
                        Print(Application.loadedLevelName);
                        break;
                    case "prefs":
                        Print(PlayerPrefs.Dump());
                        break;
                    case "pause":
                    case "resume":
                        Engine.SendAll("OnApplicationPause", t[0] == "pause");
                        if (t[0] == "pause")
                        {
                            PlayerPrefs.Save();
                        }
                        break;
                    case "quit":
                        Engine.Quit();
                        break;
                    default:
                        Print("ERROR: unknown command: " + line);
                        break;
                }
            }
            catch (Exception e)
            {
                Print("ERROR: " + line + ": " + e.Message);
            }
        }

        static string Join(List<string> t, int from)
        {
            return string.Join(" ", t.Skip(from));
        }

        static float Number(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        static Vector3 Vector(List<string> t, int i)
        {
            return new Vector3(Number(t[i]), Number(t[i + 1]), Number(t[i + 2]));
        }

        /// <summary>
        /// Tries the longest run of words from i that still leaves after words behind, then shorter
        /// runs, so names with spaces work: for move Big Rock 1 2 3 with after 3, "Big Rock" is
        /// tried first. An exact name beats one ending in (Clone), and an active object beats an
        /// inactive one. On a match, i moves past the name.
        /// </summary>
        static GameObject Named(List<string> t, ref int i, int after)
        {
            for (int k = t.Count - after; k > i; k--)
            {
                string name = string.Join(" ", t.GetRange(i, k - i));
                GameObject go = Engine.AllObjects().Where(g => g.name == name || g.name == name + "(Clone)").OrderBy(g => g.name != name).ThenBy(g => !g.activeInHierarchy).FirstOrDefault();
                if (go != null)
                {
                    i = k;
                    return go;
                }
            }
            throw new ArgumentException("no object named " + Join(t, i));
        }

        static object Path(GameObject go, string spec, out string[] path)
        {
            path = spec.Split('.');
            string name = path[0];
            // The word GameObject picks the object itself; any other word picks the first
            // component whose class, or one of its base classes, has that simple name.
            if (name == "GameObject")
            {
                return go;
            }
            foreach (Component c in go.comps)
            {
                for (Type k = c.GetType(); k != null; k = k.BaseType)
                {
                    if (k.Name == name)
                    {
                        return c;
                    }
                }
            }
            throw new ArgumentException("no component " + name + " on " + go.name);
        }

        static MemberInfo Member(Type type, string name)
        {
            for (Type k = type; k != null; k = k.BaseType)
            {
                MemberInfo m = k.GetMember(name, MemberTypes.Field | MemberTypes.Property, Members).FirstOrDefault();
                if (m != null)
                {
                    return m;
                }
            }
            throw new ArgumentException("no member " + name + " in " + type.Name);
        }

        static object Get(object o, MemberInfo m)
        {
            return m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o);
        }

        static object Set(object o, string[] path, int i, string value)
        {
            MemberInfo m = Member(o.GetType(), path[i]);
            Type type = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
            bool last = i == path.Length - 1;
            // Goes down the path first and writes the value at its end. A struct read through a
            // member is a copy, so it is written back after the change. A class is changed in
            // place and is not written back.
            object v = last ? Parse(value, type) : Set(Get(o, m), path, i + 1, value);
            if (last || type.IsValueType)
            {
                if (m is FieldInfo field)
                {
                    field.SetValue(o, v);
                }
                else
                {
                    ((PropertyInfo)m).SetValue(o, v);
                }
            }
            return o;
        }

        static object Parse(string value, Type type)
        {
            if (type == typeof(Vector3))
            {
                return Vector(value.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList(), 0);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, value, true);
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
