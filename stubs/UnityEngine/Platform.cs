// Stand-in of the Unity engine's platform services for this project, not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, WP8Player = 20
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Stand-in Android device"; } }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            StandIn.Print("[vibrate]");
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        /// <summary>
        /// No Java code runs here: an AndroidJavaObject result is a new stub, and any other type
        /// gives its default.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + methodName) : default(T);
        }

        /// <summary>
        /// Only getMetrics with one stub argument acts, filling that argument's fields from Screen
        /// for Get to read.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            if (methodName == "getMetrics" && args.Length == 1 && args[0] is AndroidJavaObject)
            {
                Dictionary<string, object> m = ((AndroidJavaObject)args[0]).fields;
                m["density"] = Screen.dpi / 160f;
                m["densityDpi"] = (int)Screen.dpi;
                m["widthPixels"] = Screen.width;
                m["heightPixels"] = Screen.height;
            }
        }

        public T Get<T>(string fieldName)
        {
            object v;
            return fields.TryGetValue(fieldName, out v) ? (T)Convert.ChangeType(v, typeof(T)) : default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + fieldName) : default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
