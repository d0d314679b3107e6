// Stand-in of the Unity engine's PlayerPrefs for this project, not the real engine: kept in a text file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt"; }
        }

        /// <summary>
        /// Unlike Unity's storage, the text file is read once, on first use: a line counts only
        /// with exactly three tab-separated fields (type, key and value), and an int or float value
        /// that fails to parse throws.
        /// </summary>
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] f = line.Split('\t');
                            if (f.Length == 3)
                            {
                                string v = Unescape(f[2]);
                                prefs[Unescape(f[1])] = f[0] == "int" ? int.Parse(v, CultureInfo.InvariantCulture)
                                    : f[0] == "float" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                            }
                        }
                    }
                }
                return prefs;
            }
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                }
                b.Append(c);
            }
            return b.ToString();
        }

        static string TypeName(object v)
        {
            return v is int ? "int" : v is float ? "float" : "string";
        }

        static string Text(object v)
        {
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Prefs[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Prefs[key] = value ?? "";
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Prefs.OrderBy(p => p.Key, StringComparer.Ordinal)
                .Select(p => TypeName(p.Value) + "\t" + Escape(p.Key) + "\t" + Escape(Text(p.Value))));
        }

        public static string Dump()
        {
            return string.Join("\n", Prefs.OrderBy(p => p.Key, StringComparer.Ordinal)
                .Select(p => p.Key + " (" + TypeName(p.Value) + ") = " + Escape(Text(p.Value))));
        }

        internal static void Reset()
        {
            prefs = null;
        }
    }
}
