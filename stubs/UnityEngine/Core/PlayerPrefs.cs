// Stand-in for Unity's PlayerPrefs (UnityEngine): key/value pairs written through to a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_values;
        private static string s_loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        // Read the file at first use (and again when the data folder changed).
        private static Dictionary<string, object> Values
        {
            get
            {
                string file = FilePath;
                if (s_values == null || s_loadedFrom != file)
                {
                    s_values = new Dictionary<string, object>();
                    s_loadedFrom = file;
                    if (File.Exists(file))
                    {
                        foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length != 3)
                            {
                                continue;
                            }
                            string key = Unescape(parts[0]);
                            string value = Unescape(parts[2]);
                            switch (parts[1])
                            {
                                case "int":
                                    s_values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                                    break;
                                case "float":
                                    s_values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                                    break;
                                default:
                                    s_values[key] = value;
                                    break;
                            }
                        }
                    }
                }
                return s_values;
            }
        }

        private static void Write()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> p in Values)
            {
                string type = p.Value is int ? "int" : p.Value is float ? "float" : "string";
                string value = p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                sb.Append(Escape(p.Key)).Append('\t').Append(type).Append('\t').Append(Escape(value)).Append('\n');
            }
            File.WriteAllText(s_loadedFrom, sb.ToString(), new UTF8Encoding(false));
        }

        private static string Escape(string _s)
        {
            return _s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string _s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < _s.Length; i++)
            {
                char c = _s[i];
                if (c == '\\' && i + 1 < _s.Length)
                {
                    char n = _s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        private static void Set(string _key, object _value)
        {
            // Each set rewrites the whole file at once, while Unity keeps changes in memory until
            // Save is called or the application quits.
            Values[_key] = _value;
            Write();
        }

        public static void SetInt(string _key, int _value)
        {
            Set(_key, _value);
        }

        public static void SetFloat(string _key, float _value)
        {
            Set(_key, _value);
        }

        public static void SetString(string _key, string _value)
        {
            Set(_key, _value ?? "");
        }

        public static int GetInt(string _key, int _defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(_key, out v) && v is int i ? i : _defaultValue;
        }

        public static float GetFloat(string _key, float _defaultValue = 0f)
        {
            object v;
            return Values.TryGetValue(_key, out v) && v is float f ? f : _defaultValue;
        }

        public static string GetString(string _key, string _defaultValue = "")
        {
            object v;
            return Values.TryGetValue(_key, out v) && v is string s ? s : _defaultValue;
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Write();
        }

        public static void Save()
        {
            // Nothing is pending here, since every set and DeleteAll has already written the file;
            // Save only writes it again.
            Write();
        }

        internal static void ClearMemory()
        {
            s_values = null;
            s_loadedFrom = null;
        }
    }
}
