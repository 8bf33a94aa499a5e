// Stand-in for Unity's Resources (UnityEngine): loads prefab JSON templates, text assets, animator controllers, blank art.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        private static Dictionary<string, GameObject> s_templates = new Dictionary<string, GameObject>();

        internal static string RootPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string _path)
        {
            return Load(_path, typeof(Object));
        }

        public static T Load<T>(string _path) where T : Object
        {
            return Load(_path, typeof(T)) as T;
        }

        public static Object Load(string _path, Type _type)
        {
            if (string.IsNullOrEmpty(_path) || _type == null)
            {
                return null;
            }
            string path = _path.Replace('\\', '/').Trim().TrimStart('/');
            string key = path + "|" + _type.FullName;
            Object cached;
            if (s_cache.TryGetValue(key, out cached) && Object.IsAlive(cached))
            {
                return cached;
            }
            Object result = null;
            try
            {
                result = LoadUncached(path, _type);
            }
            catch (Exception e)
            {
                Debug.LogError("Resources.Load(\"" + path + "\") failed: " + e.Message);
            }
            if (!(result is null))
            {
                s_cache[key] = result;
            }
            return result;
        }

        // The file at that path under Resources/, matching names without case as Unity does; null if none.
        private static string FindFile(string _relative)
        {
            string exact = Path.Combine(RootPath, _relative);
            if (File.Exists(exact))
            {
                return exact;
            }
            string current = RootPath;
            string[] parts = _relative.Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                if (!Directory.Exists(current))
                {
                    return null;
                }
                string match = null;
                IEnumerable<string> entries = i == parts.Length - 1 ? Directory.EnumerateFiles(current) : Directory.EnumerateDirectories(current);
                foreach (string entry in entries)
                {
                    if (string.Equals(Path.GetFileName(entry), parts[i], StringComparison.OrdinalIgnoreCase))
                    {
                        match = entry;
                        break;
                    }
                }
                if (match == null)
                {
                    return null;
                }
                current = match;
            }
            return current;
        }

        private static Object LoadUncached(string _path, Type _type)
        {
            string lastPart = Path.GetFileName(_path);
            string json = FindFile(_path + ".json");

            // A controller asked for by type is read from Animators/<path>.json, a folder this
            // stub adds to the path itself, where Unity loads the controller asset found at the
            // given path.
            if (typeof(RuntimeAnimatorController).IsAssignableFrom(_type) || (_type == typeof(Object) && _path.StartsWith("Animators/")))
            {
                string file = _path.StartsWith("Animators/") ? json : FindFile("Animators/" + _path + ".json");
                if (file != null)
                {
                    RuntimeAnimatorController rac = RuntimeAnimatorController.FromJson(lastPart, File.ReadAllText(file));
                    if (rac != null)
                    {
                        rac.name = lastPart;
                    }
                    return rac;
                }
                return Blank(_type, lastPart);
            }

            if (_type == typeof(TextAsset))
            {
                return LoadText(_path, lastPart, true);
            }

            // Prefabs and ScriptableObjects are built here from a .json file at the path, not from
            // imported assets as in Unity.
            if (json != null)
            {
                if (_type == typeof(GameObject) || _type == typeof(Object) || typeof(Component).IsAssignableFrom(_type))
                {
                    GameObject template = LoadTemplate(_path, json, lastPart);
                    if (template is null)
                    {
                        return null;
                    }
                    if (typeof(Component).IsAssignableFrom(_type))
                    {
                        return template.GetComponent(_type);
                    }
                    return template;
                }
                if (typeof(ScriptableObject).IsAssignableFrom(_type))
                {
                    return PrefabJson.BuildAsset(File.ReadAllText(json), _path, lastPart, _type);
                }
            }

            if (_type == typeof(Object))
            {
                return LoadText(_path, lastPart, false);
            }

            if (_type == typeof(Texture2D) || _type == typeof(Texture) || _type == typeof(Sprite))
            {
                foreach (string ext in new string[] { ".png", ".jpg", ".jpeg" })
                {
                    string image = FindFile(_path + ext);
                    if (image != null)
                    {
                        Texture2D tex = new Texture2D(2, 2);
                        tex.LoadImage(File.ReadAllBytes(image));
                        tex.name = lastPart;
                        if (_type == typeof(Sprite))
                        {
                            // The sprite covers the whole image with a centred pivot, whatever
                            // import settings Unity would have applied.
                            Sprite sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                            sprite.name = lastPart;
                            return sprite;
                        }
                        return tex;
                    }
                }
            }
            // Art types with no file come back as a blank asset from Blank, where Unity's
            // Resources.Load returns null for a missing asset.
            return Blank(_type, lastPart);
        }

        private static TextAsset LoadText(string _path, string _name, bool _withJson)
        {
            // Only these extensions are found as text here, tried in this order, while Unity also
            // imports others such as .html and .yaml.
            string[] exts = _withJson ? new string[] { ".txt", ".csv", ".bytes", ".json", ".xml" } : new string[] { ".txt", ".csv", ".bytes", ".xml" };
            foreach (string ext in exts)
            {
                string file = FindFile(_path + ext);
                if (file != null)
                {
                    return new TextAsset(_name, File.ReadAllBytes(file));
                }
            }
            return null;
        }

        private static GameObject LoadTemplate(string _path, string _file, string _name)
        {
            GameObject template;
            if (s_templates.TryGetValue(_path, out template) && Object.IsAlive(template))
            {
                return template;
            }
            template = PrefabJson.BuildTemplate(File.ReadAllText(_file), _path, _name);
            s_templates[_path] = template;
            return template;
        }

        // An art asset of the stand-in engine with no file: a blank one; anything else missing is null.
        internal static Object Blank(Type _type, string _name)
        {
            if (!Serialization.IsStubType(_type) || _type == typeof(Object) || _type == typeof(GameObject)
                || typeof(Component).IsAssignableFrom(_type) || _type == typeof(TextAsset))
            {
                return null;
            }
            return Placeholders.NewAsset(_type, _name);
        }

        internal static void Clear()
        {
            foreach (GameObject t in s_templates.Values)
            {
                t.m_destroyed = true;
            }
            s_templates.Clear();
            s_cache.Clear();
        }
    }
}
