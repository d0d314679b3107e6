// Stand-in of the Unity engine for this project, not the real engine: the world, the frame loop, messages and levels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Engine
    {
        class Pending
        {
            public MonoBehaviour target;
            public string method;
            public float due, rate;
        }

        static List<GameObject> world = new List<GameObject>();
        static List<GameObject> prefabs = new List<GameObject>();
        static List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        static List<Pending> invokes = new List<Pending>();
        static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        internal static List<string> levels = new List<string>();
        internal static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static int building;
        static Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        static MethodInfo shallow = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static void Register(GameObject go)
        {
            go.inWorld = true;
            world.Add(go);
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            return world.Where(go => !go.destroyed).ToList();
        }

        static List<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in AllObjects())
            {
                if (go.activeInHierarchy)
                {
                    list.AddRange(go.comps.OfType<MonoBehaviour>());
                }
            }
            return list;
        }

        static MethodInfo Method(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                }
                methods[key] = m;
            }
            return m;
        }

        internal static bool Call(MonoBehaviour b, string name, object arg = null)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null)
            {
                return false;
            }
            ParameterInfo[] ps = m.GetParameters();
            try
            {
                m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, ps.Length == 0 ? null : new[] { Convert(arg, ps[0].ParameterType) }, null);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            return true;
        }

        static object Convert(object v, Type t)
        {
            if (v == null || t.IsInstanceOfType(v))
            {
                return v == null && t.IsValueType ? Activator.CreateInstance(t) : v;
            }
            if (t.IsEnum)
            {
                return Enum.Parse(t, v.ToString(), true);
            }
            return System.Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }

        internal static void Message(List<GameObject> targets, string name, object arg, SendMessageOptions options)
        {
            bool any = false;
            foreach (GameObject go in targets)
            {
                if (go && go.activeInHierarchy)
                {
                    foreach (MonoBehaviour b in go.comps.OfType<MonoBehaviour>().ToList())
                    {
                        any |= b && Call(b, name, arg);
                    }
                }
            }
            if (!any && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                if (b.deferred)
                {
                    return;
                }
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b && b.enabled && b.go.activeInHierarchy)
            {
                Call(b, "OnEnable");
            }
        }

        static void Activate(MonoBehaviour b)
        {
            if (!b.go.inWorld)
            {
                return;
            }
            if (building > 0)
            {
                b.deferred = true;
                deferred.Add(b);
            }
            else if (b.go.activeInHierarchy)
            {
                Wake(b);
            }
        }

        internal static void Build(Action builder)
        {
            building++;
            try
            {
                builder();
            }
            finally
            {
                building--;
            }
            if (building > 0)
            {
                return;
            }
            List<MonoBehaviour> list = deferred;
            deferred = new List<MonoBehaviour>();
            list.ForEach(b => b.deferred = false);
            foreach (MonoBehaviour b in list)
            {
                if (b && !b.awoken && b.go.inWorld && b.go.activeInHierarchy)
                {
                    Wake(b);
                }
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.self == value)
            {
                return;
            }
            bool was = go.activeInHierarchy;
            go.self = value;
            if (!go.inWorld || was == go.activeInHierarchy)
            {
                return;
            }
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            Affected(go, list);
            foreach (MonoBehaviour b in list)
            {
                if (value)
                {
                    Wake(b);
                }
                else if (b && b.awoken && b.enabled)
                {
                    Call(b, "OnDisable");
                }
            }
        }

        static void Affected(GameObject go, List<MonoBehaviour> list)
        {
            list.AddRange(go.comps.OfType<MonoBehaviour>());
            foreach (Transform t in go.transform.kids)
            {
                if (t.gameObject.self)
                {
                    Affected(t.gameObject, list);
                }
            }
        }

        internal static void EnabledChanged(Behaviour be)
        {
            if (be is MonoBehaviour b && b && b.awoken && b.go.inWorld && b.go.activeInHierarchy)
            {
                Call(b, b.enabled ? "OnEnable" : "OnDisable");
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.comps.Add(c);
            if (c is MonoBehaviour b)
            {
                Defaults(b, 0);
                Activate(b);
            }
            return c;
        }

        /// <summary>
        /// Only public fields count as serialized in this stub, unlike Unity, which also serializes
        /// private fields marked SerializeField, so such private fields are neither filled with
        /// defaults by AddComponent nor copied by Instantiate here.
        /// </summary>
        static IEnumerable<FieldInfo> Serialized(Type t)
        {
            return t.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.IsInitOnly && !f.IsNotSerialized);
        }

        static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        static bool Custom(Type t)
        {
            return t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Object).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System");
        }

        static void Defaults(object o, int depth)
        {
            foreach (FieldInfo f in Serialized(o.GetType()))
            {
                if (f.GetValue(o) == null)
                {
                    f.SetValue(o, Default(f.FieldType, f.Name, depth));
                }
            }
        }

        static object Default(Type t, string name, int depth)
        {
            if (t == typeof(string))
            {
                return "";
            }
            if (t.IsArray)
            {
                return Array.CreateInstance(t.GetElementType(), 0);
            }
            if (t == typeof(GUIStyle))
            {
                GUIStyle style = new GUIStyle();
                style.name = name;
                return style;
            }
            if (t == typeof(AnimationCurve))
            {
                return new AnimationCurve();
            }
            if (IsList(t))
            {
                return Activator.CreateInstance(t);
            }
            if (!Custom(t) || depth > 6)
            {
                return null;
            }
            object o = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            Defaults(o, depth + 1);
            return o;
        }

        internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src is null)
            {
                Object o = (Object)shallow.Invoke(original, null);
                o.name = original.name + "(Clone)";
                return o;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> made = new List<GameObject>();
            GameObject root = Clone(src, null, map, made);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = place ? position : src.transform.position;
            root.transform.localRotation = place ? rotation : src.transform.rotation;
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, (Component)pair.Value, map);
                    ((Component)pair.Value).Cloned();
                }
            }
            foreach (GameObject go in made)
            {
                foreach (MonoBehaviour b in go.comps.OfType<MonoBehaviour>().ToList())
                {
                    Activate(b);
                }
            }
            return (Object)map[original];
        }

        static GameObject Clone(GameObject src, GameObject parent, Dictionary<object, object> map, List<GameObject> made)
        {
            GameObject go = new GameObject(src.name);
            made.Add(go);
            go.tag = src.tag;
            go.layer = src.layer;
            go.self = src.self;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform t = go.transform, s = src.transform;
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            if (parent != null)
            {
                t.Attach(parent.transform);
            }
            foreach (Component c in src.comps)
            {
                if (!(c is Transform))
                {
                    Component n = (Component)(c is MonoBehaviour ? Activator.CreateInstance(c.GetType(), true) : shallow.Invoke(c, null));
                    n.go = go;
                    if (n is Behaviour nb)
                    {
                        nb.enabled = ((Behaviour)c).enabled;
                    }
                    go.comps.Add(n);
                    map[c] = n;
                }
            }
            foreach (Transform k in s.kids)
            {
                Clone(k.gameObject, go, map, made);
            }
            return go;
        }

        static void CopyFields(Component old, Component n, Dictionary<object, object> map)
        {
            if (old is MonoBehaviour)
            {
                foreach (FieldInfo f in Serialized(old.GetType()))
                {
                    f.SetValue(n, Copy(f.GetValue(old), map, 0));
                }
                return;
            }
            for (Type t = old.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(n, Copy(f.GetValue(n), map, 0));
                }
            }
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v is Object o)
            {
                return map.TryGetValue(o, out object r) ? r : o;
            }
            if (v is Array a)
            {
                Array n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++)
                {
                    n.SetValue(Copy(a.GetValue(i), map, depth), i);
                }
                return n;
            }
            if (v != null && IsList(v.GetType()))
            {
                IList n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in (IList)v)
                {
                    n.Add(Copy(x, map, depth));
                }
                return n;
            }
            if (v != null && Custom(v.GetType()) && depth < 7)
            {
                object n = shallow.Invoke(v, null);
                foreach (FieldInfo f in Serialized(v.GetType()))
                {
                    f.SetValue(n, Copy(f.GetValue(v), map, depth + 1));
                }
                return n;
            }
            // Other references, such as a Dictionary in a public field, pass to the clone as the
            // same object in this stub, while Unity, which does not serialize such types, leaves
            // that field at its initial value.
            return v;
        }

        internal static void MakePrefab(GameObject go)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.inWorld = false;
                world.Remove(t.gameObject);
                prefabs.Add(t.gameObject);
            }
        }

        internal static void Destroy(Object o, float t)
        {
            if (o)
            {
                doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t));
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (!o)
            {
                return;
            }
            if (!(o is Component) && !(o is GameObject))
            {
                o.destroyed = true;
                return;
            }
            GameObject go = o as GameObject;
            List<Component> list = new List<Component>();
            if (go is null)
            {
                list.Add((Component)o);
            }
            else
            {
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                {
                    list.AddRange(t.gameObject.comps);
                }
            }
            foreach (MonoBehaviour b in list.OfType<MonoBehaviour>())
            {
                if (b.awoken && b.enabled && b.go.activeInHierarchy)
                {
                    Call(b, "OnDisable");
                }
            }
            foreach (MonoBehaviour b in list.OfType<MonoBehaviour>())
            {
                if (b.awoken)
                {
                    Call(b, "OnDestroy");
                }
            }
            foreach (Component c in list)
            {
                c.destroyed = true;
                c.go.destroyed = go is object;
            }
            if (go is null)
            {
                list[0].go.comps.Remove(list[0]);
            }
            else if (go.transform.parent)
            {
                go.transform.parent.kids.Remove(go.transform);
            }
        }

        internal static void AddInvoke(MonoBehaviour b, string name, float time, float rate)
        {
            invokes.Add(new Pending { target = b, method = name, due = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour b)
        {
            invokes.RemoveAll(p => ReferenceEquals(p.target, b));
        }

        static void RunInvokes()
        {
            foreach (Pending p in invokes.OrderBy(p => p.due).ToList())
            {
                while (invokes.Contains(p) && p.due <= Time.time)
                {
                    if (!p.target || p.rate < 0)
                    {
                        invokes.Remove(p);
                    }
                    else
                    {
                        p.due += p.rate;
                    }
                    if (p.target)
                    {
                        Call(p.target, p.method);
                    }
                    if (p.rate <= 0)
                    {
                        break;
                    }
                }
            }
        }

        static void Each(string name)
        {
            foreach (MonoBehaviour b in Scripts())
            {
                if (b && b.started && b.enabled && b.go.activeInHierarchy)
                {
                    Call(b, name);
                }
            }
        }

        internal static void SendAll(string name, object arg = null)
        {
            foreach (MonoBehaviour b in Scripts())
            {
                if (b)
                {
                    Call(b, name, arg);
                }
            }
        }

        internal static void Frame()
        {
            Input.NextFrame();
            int steps = Time.Advance(StandIn.FrameSeconds);
            foreach (MonoBehaviour b in Scripts())
            {
                if (b && !b.started && b.awoken && b.enabled && b.go.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            for (int i = 0; i < steps; i++)
            {
                Time.inFixed = true;
                Each("FixedUpdate");
                Time.inFixed = false;
            }
            Each("Update");
            RunInvokes();
            Each("LateUpdate");
            GUI.BeginFrame();
            // OnGUI runs once per frame in this stub, unlike Unity, which calls it several times
            // per frame, once for each GUI event such as layout and repaint.
            foreach (MonoBehaviour b in Scripts().Where(b => Method(b.GetType(), "OnGUI") != null).OrderByDescending(b => b.guiDepth).ToList())
            {
                if (b && b.started && b.enabled && b.go.activeInHierarchy)
                {
                    GUI.BeginBehaviour();
                    Call(b, "OnGUI");
                    b.guiDepth = GUI.depth;
                }
            }
            GUI.EndFrame();
            for (int i = 0; i < doomed.Count; i++)
            {
                if (doomed[i].Value <= Time.time)
                {
                    Object o = doomed[i].Key;
                    doomed.RemoveAt(i--);
                    DestroyNow(o);
                }
            }
            LoadQueued();
        }

        internal static void LoadQueued()
        {
            while (levels.Count > 0)
            {
                string level = levels[0];
                levels.RemoveAt(0);
                Load(level);
            }
            world.RemoveAll(go => go.destroyed);
        }

        static void Load(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0)
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded");
                return;
            }
            foreach (GameObject go in AllObjects())
            {
                if (!go.transform.parent && !go.keep)
                {
                    DestroyNow(go);
                }
            }
            Application.loadedLevelName = name;
            StandIn.Print("[level] " + name);
            Build(scenes[index].Value);
            SendAll("OnLevelWasLoaded", index);
        }

        internal static void Quit()
        {
            if (!StandIn.HasQuit)
            {
                StandIn.HasQuit = true;
                SendAll("OnApplicationQuit");
                PlayerPrefs.Save();
                StandIn.Print("[quit]");
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in world.Concat(prefabs))
            {
                go.destroyed = true;
                go.comps.ForEach(c => c.destroyed = true);
            }
            world.Clear();
            prefabs.Clear();
            deferred.Clear();
            invokes.Clear();
            doomed.Clear();
            levels.Clear();
            scenes.Clear();
            building = 0;
        }
    }
}
