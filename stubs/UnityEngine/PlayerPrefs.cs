// Part of the plain stand-in for the Unity engine (PlayerPrefs kept in a text file, Resources from host registrations).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    // File format: one "key=type:value" a line (type i, f or s); '\', '=' and line breaks are escaped.
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values = new Dictionary<string, object>();
        private static string s_File;

        internal static void Open(string file)
        {
            s_File = file;
            s_Values.Clear();
            if (!File.Exists(file))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(file))
            {
                int eq = line.IndexOf('=');
                if (eq < 0 || line.Length < eq + 3 || line[eq + 2] != ':')
                {
                    continue;
                }
                string key = Unescape(line.Substring(0, eq));
                string value = Unescape(line.Substring(eq + 3));
                switch (line[eq + 1])
                {
                    case 'i':
                        s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case 'f':
                        s_Values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    default:
                        s_Values[key] = value;
                        break;
                }
            }
        }

        internal static void Close()
        {
            s_File = null;
            s_Values.Clear();
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("=", "\\e").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 'e' ? '=' : c);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes only once Open has named a file; before Open, or after Close, this call does
        /// nothing and values live in memory only. Unity keeps prefs in platform storage and also
        /// writes them when the application quits.
        /// </summary>
        public static void Save()
        {
            if (s_File == null)
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in s_Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(Escape(kv.Key)).Append('=').Append(type).Append(':').Append(Escape(value)).Append('\n');
            }
            File.WriteAllText(s_File, sb.ToString());
        }

        public static bool HasKey(string key)
        {
            return s_Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            s_Values.Remove(key);
        }

        public static void DeleteAll()
        {
            s_Values.Clear();
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return s_Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return s_Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return s_Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            s_Values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            s_Values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            s_Values[key] = value ?? "";
        }
    }

    public static class Resources
    {
        private static List<string> s_Paths = new List<string>();
        private static Dictionary<string, Func<Object>> s_Loaders = new Dictionary<string, Func<Object>>();
        private static Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        internal static void Register(string path, Func<Object> load)
        {
            if (!s_Loaders.ContainsKey(path))
            {
                s_Paths.Add(path);
            }
            s_Loaders[path] = load;
            s_Loaded.Remove(path);
        }

        internal static void Clear()
        {
            s_Paths.Clear();
            s_Loaders.Clear();
            s_Loaded.Clear();
        }

        private static Object Get(string path)
        {
            Object o;
            if (s_Loaded.TryGetValue(path, out o) && o != null)
            {
                return o;
            }
            Func<Object> load;
            if (!s_Loaders.TryGetValue(path, out load))
            {
                return null;
            }
            o = EngineHost.BuildAsset(load);
            s_Loaded[path] = o;
            return o;
        }

        // A GameObject prefab asked for as a component type answers with that component of the prefab.
        private static Object As(Object asset, Type type)
        {
            if (asset == null || type.IsInstanceOfType(asset))
            {
                return asset;
            }
            GameObject go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return null;
        }

        public static Object Load(string path)
        {
            return Get(path);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return As(Get(path), systemTypeInstance);
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)As(Get(path), typeof(T));
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string folder = path.TrimEnd('/') + "/";
            List<Object> result = new List<Object>();
            foreach (string p in s_Paths.ToArray())
            {
                if (p == path || p.StartsWith(folder, StringComparison.Ordinal))
                {
                    Object o = As(Get(p), systemTypeInstance);
                    if (o != null)
                    {
                        result.Add(o);
                    }
                }
            }
            return result.ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++)
            {
                result[i] = (T)all[i];
            }
            return result;
        }

        /// <summary>
        /// The asset is loaded during this call and stored in the request. Unity loads it in the
        /// background, and the asset is there only once the request is done.
        /// </summary>
        public static ResourceRequest LoadAsync(string path)
        {
            return new ResourceRequest { m_Asset = Load(path) };
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest { m_Asset = Load<T>(path) };
        }

        /// <summary>
        /// Does nothing in this stub; Unity frees the given asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        /// <summary>
        /// Returns an operation without unloading anything, while Unity unloads the assets that
        /// nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }
}
