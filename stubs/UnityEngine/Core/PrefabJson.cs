// Stand-in for Unity's prefab files (UnityEngine): reads the prefab JSON of Resources into a dormant template tree.
// Format: {"name", "active", "tag", "layer", "components": [{"type": "Name", "fields": {...}}], "children": [...]}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class PrefabJson
    {
        private const BindingFlags k_all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly JsonDocumentOptions s_options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        private sealed class Context
        {
            public string path;
            public GameObject root;
        }

        #region Templates
        internal static GameObject BuildTemplate(string _json, string _path, string _name)
        {
            using (JsonDocument doc = JsonDocument.Parse(_json, s_options))
            {
                Context ctx = new Context { path = _path };
                List<KeyValuePair<object, JsonElement>> fields = new List<KeyValuePair<object, JsonElement>>();
                ctx.root = BuildObject(doc.RootElement, null, _name, fields, ctx);
                foreach (KeyValuePair<object, JsonElement> p in fields)
                {
                    SetMembers(p.Key, p.Value, ctx);
                }
                return ctx.root;
            }
        }

        private static GameObject BuildObject(JsonElement _e, GameObject _parent, string _defaultName, List<KeyValuePair<object, JsonElement>> _fields, Context _ctx)
        {
            JsonElement v;
            string name = _e.TryGetProperty("name", out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : _defaultName;
            GameObject go = new GameObject(name, true);
            if (_parent is not null)
            {
                go.m_transform.m_parent = _parent.m_transform;
                _parent.m_transform.m_children.Add(go.m_transform);
            }
            // A child in a UI hierarchy has a RectTransform, as the editor makes it.
            if (_parent is not null && Placeholders.InUI(_parent.m_transform))
            {
                Transform.MakeRect(go);
            }
            if (_e.TryGetProperty("active", out v) && (v.ValueKind == JsonValueKind.False || v.ValueKind == JsonValueKind.True))
            {
                go.m_activeSelf = v.GetBoolean();
            }
            if (_e.TryGetProperty("tag", out v) && v.ValueKind == JsonValueKind.String)
            {
                go.tag = v.GetString();
            }
            if (_e.TryGetProperty("layer", out v))
            {
                go.layer = v.ValueKind == JsonValueKind.Number ? v.GetInt32() : LayerMask.NameToLayer(v.GetString());
            }
            HashSet<Component> fromJson = new HashSet<Component>();
            if (_e.TryGetProperty("components", out v) && v.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement ce in v.EnumerateArray())
                {
                    JsonElement tv;
                    string typeName = ce.TryGetProperty("type", out tv) ? tv.GetString() : null;
                    // A component is named by its type, simple or full, where a Unity prefab
                    // points at its script asset. When several types share a simple name,
                    // TypeIndex.Find picks one by its ranking.
                    Type type = TypeIndex.Find(typeName, typeof(Component));
                    if (type == null)
                    {
                        Debug.LogWarning("Prefab " + _ctx.path + ": unknown component type '" + typeName + "'");
                        continue;
                    }
                    Component c;
                    if (type == typeof(Transform))
                    {
                        c = go.m_transform;
                    }
                    else if (type == typeof(RectTransform))
                    {
                        c = Transform.MakeRect(go);
                    }
                    else
                    {
                        // A component already added by a [RequireComponent] is the one the JSON describes.
                        c = null;
                        foreach (Component existing in go.m_components)
                        {
                            if (existing.GetType() == type && !fromJson.Contains(existing) && !(existing is Transform))
                            {
                                c = existing;
                                break;
                            }
                        }
                        if (c == null)
                        {
                            c = Host.AddComponent(go, type, false);
                        }
                    }
                    if (c == null)
                    {
                        continue;
                    }
                    fromJson.Add(c);
                    if (ce.TryGetProperty("fields", out tv) && tv.ValueKind == JsonValueKind.Object)
                    {
                        _fields.Add(new KeyValuePair<object, JsonElement>(c, tv.Clone()));
                    }
                }
            }
            if (_e.TryGetProperty("children", out v) && v.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement child in v.EnumerateArray())
                {
                    BuildObject(child, go, "GameObject", _fields, _ctx);
                }
            }
            return go;
        }

        // A ScriptableObject asset: {"type": "Name", "fields": {...}} (or the fields alone).
        internal static Object BuildAsset(string _json, string _path, string _name, Type _type)
        {
            using (JsonDocument doc = JsonDocument.Parse(_json, s_options))
            {
                JsonElement rootElement = doc.RootElement;
                JsonElement v;
                Type type = _type;
                if (rootElement.TryGetProperty("type", out v) && v.ValueKind == JsonValueKind.String)
                {
                    Type named = TypeIndex.Find(v.GetString(), typeof(ScriptableObject));
                    if (named != null && _type.IsAssignableFrom(named))
                    {
                        type = named;
                    }
                }
                if (type.IsAbstract)
                {
                    return null;
                }
                ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
                so.name = _name;
                Context ctx = new Context { path = _path };
                SetMembers(so, rootElement.TryGetProperty("fields", out v) ? v : rootElement, ctx);
                return so;
            }
        }
        #endregion

        #region Fields
        private static void SetMembers(object _target, JsonElement _fields, Context _ctx)
        {
            Type type = _target.GetType();
            foreach (JsonProperty p in _fields.EnumerateObject())
            {
                if (_target is ScriptableObject && (p.Name == "type" || p.Name == "name"))
                {
                    continue;
                }
                // Any instance field matches, public or private, with or without SerializeField or
                // NonSerialized, as long as it is not readonly or const. Failing that, a writable
                // property matches, and its setter then runs. Unity's serializer writes only
                // serialized fields and never calls a setter.
                FieldInfo f = FindField(type, p.Name);
                PropertyInfo prop = f == null ? FindProperty(type, p.Name) : null;
                if (f == null && prop == null)
                {
                    Debug.LogWarning("Prefab " + _ctx.path + ": unknown field '" + p.Name + "' on " + type.Name);
                    continue;
                }
                Type memberType = f != null ? f.FieldType : prop.PropertyType;
                try
                {
                    object current = f != null ? f.GetValue(_target) : null;
                    object value = Convert(p.Value, memberType, _ctx, current);
                    if (f != null)
                    {
                        f.SetValue(_target, value);
                    }
                    else
                    {
                        prop.SetValue(_target, value);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("Prefab " + _ctx.path + ": field '" + p.Name + "' on " + type.Name + ": " + (e.InnerException ?? e).Message);
                }
            }
        }

        private static FieldInfo FindField(Type _type, string _name)
        {
            for (Type t = _type; t != null && t != typeof(object); t = t.BaseType)
            {
                FieldInfo f = t.GetField(_name, k_all | BindingFlags.DeclaredOnly);
                if (f != null && !f.IsInitOnly && !f.IsLiteral)
                {
                    return f;
                }
            }
            return null;
        }

        private static PropertyInfo FindProperty(Type _type, string _name)
        {
            for (Type t = _type; t != null && t != typeof(object); t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(_name, k_all | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
                {
                    return p;
                }
            }
            return null;
        }

        private static object Convert(JsonElement _v, Type _t, Context _ctx, object _current)
        {
            // Nullable value types are read as their underlying type or as null, though Unity's
            // serializer does not store them.
            Type underlying = Nullable.GetUnderlyingType(_t);
            if (underlying != null)
            {
                return _v.ValueKind == JsonValueKind.Null ? null : Convert(_v, underlying, _ctx, null);
            }
            if (_v.ValueKind == JsonValueKind.Null)
            {
                return _t.IsValueType ? Activator.CreateInstance(_t) : null;
            }
            if (_t == typeof(string))
            {
                return _v.ValueKind == JsonValueKind.String ? _v.GetString() : _v.GetRawText();
            }
            if (_t == typeof(bool))
            {
                if (_v.ValueKind == JsonValueKind.True || _v.ValueKind == JsonValueKind.False)
                {
                    return _v.GetBoolean();
                }
                return _v.ValueKind == JsonValueKind.Number ? _v.GetDouble() != 0 : bool.Parse(_v.GetString());
            }
            if (_t.IsEnum)
            {
                if (_v.ValueKind == JsonValueKind.Number)
                {
                    return Enum.ToObject(_t, _v.GetInt64());
                }
                return Enum.Parse(_t, _v.GetString().Replace('|', ','), true);
            }
            if (_t.IsPrimitive || _t == typeof(decimal))
            {
                double d = _v.ValueKind == JsonValueKind.String ? double.Parse(_v.GetString(), CultureInfo.InvariantCulture) : _v.GetDouble();
                if (_t == typeof(char))
                {
                    return (char)(int)d;
                }
                return System.Convert.ChangeType(d, _t, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(_t))
            {
                return _v.ValueKind == JsonValueKind.String ? Reference(_v.GetString(), _t, _ctx) : null;
            }
            if (_t.IsArray)
            {
                Type elem = _t.GetElementType();
                List<object> items = new List<object>();
                foreach (JsonElement e in _v.EnumerateArray())
                {
                    items.Add(Convert(e, elem, _ctx, null));
                }
                Array array = Array.CreateInstance(elem, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                return array;
            }
            if (_t.IsGenericType && _t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type elem = _t.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(_t);
                foreach (JsonElement e in _v.EnumerateArray())
                {
                    list.Add(Convert(e, elem, _ctx, null));
                }
                return list;
            }
            if (_t.IsValueType)
            {
                object box = Activator.CreateInstance(_t);
                if (_v.ValueKind == JsonValueKind.Array)
                {
                    SetStructFromNumbers(box, _t, _v);
                }
                else
                {
                    SetMembers(box, _v, _ctx);
                }
                return box;
            }
            if (_v.ValueKind == JsonValueKind.Object && !_t.IsAbstract && !_t.IsInterface)
            {
                // Any non-abstract class is built from a JSON object here, whether or not it is
                // marked Serializable, which Unity's serializer requires.
                object instance = Serialization.CreateRaw(_t);
                SetMembers(instance, _v, _ctx);
                return instance;
            }
            Debug.LogWarning("Prefab " + _ctx.path + ": cannot read a " + _t.Name + " from " + _v.GetRawText());
            return _current;
        }

        private static readonly Dictionary<string, string[]> s_structMembers = new Dictionary<string, string[]>
        {
            { "Vector2", new string[] { "x", "y" } },
            { "Vector3", new string[] { "x", "y", "z" } },
            { "Vector4", new string[] { "x", "y", "z", "w" } },
            { "Quaternion", new string[] { "x", "y", "z", "w" } },
            { "Vector2Int", new string[] { "x", "y" } },
            { "Vector3Int", new string[] { "x", "y", "z" } },
            { "Color", new string[] { "r", "g", "b", "a" } },
            { "Color32", new string[] { "r", "g", "b", "a" } },
            { "Rect", new string[] { "x", "y", "width", "height" } },
        };

        // Vectors, quaternions, colours and rects as arrays of numbers.
        private static void SetStructFromNumbers(object _box, Type _t, JsonElement _v)
        {
            string[] names;
            if (!s_structMembers.TryGetValue(_t.Name, out names))
            {
                List<string> fieldNames = new List<string>();
                foreach (FieldInfo f in _t.GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    fieldNames.Add(f.Name);
                }
                names = fieldNames.ToArray();
            }
            if (_t == typeof(Color))
            {
                SetNumber(_box, _t, "a", 1.0);
            }
            else if (_t == typeof(Color32))
            {
                SetNumber(_box, _t, "a", 255.0);
            }
            int i = 0;
            foreach (JsonElement e in _v.EnumerateArray())
            {
                if (i >= names.Length)
                {
                    break;
                }
                SetNumber(_box, _t, names[i], e.GetDouble());
                i++;
            }
        }

        private static void SetNumber(object _box, Type _t, string _name, double _value)
        {
            FieldInfo f = _t.GetField(_name, k_all);
            if (f != null)
            {
                f.SetValue(_box, System.Convert.ChangeType(_value, f.FieldType, CultureInfo.InvariantCulture));
                return;
            }
            PropertyInfo p = _t.GetProperty(_name, k_all);
            if (p != null && p.CanWrite)
            {
                p.SetValue(_box, System.Convert.ChangeType(_value, p.PropertyType, CultureInfo.InvariantCulture));
            }
        }

        // "#a/b": the object at that path inside the prefab ("#": its root); any other string: a Resources path.
        private static object Reference(string _s, Type _t, Context _ctx)
        {
            if (string.IsNullOrEmpty(_s))
            {
                return null;
            }
            if (_s[0] != '#')
            {
                // A reference names a Resources path, so only assets under Resources can be
                // linked, while a Unity prefab can point at any asset of the project.
                Object loaded = Resources.Load(_s, _t);
                if (loaded is null)
                {
                    Debug.LogWarning("Prefab " + _ctx.path + ": no resource '" + _s + "' of type " + _t.Name);
                }
                return loaded;
            }
            if (_ctx.root == null)
            {
                return null;
            }
            string path = _s.Substring(1).Trim('/');
            // Objects inside the prefab are found by their path of names from the root, where
            // Unity links them by file identifiers. Two siblings with the same name therefore
            // resolve to whichever Find returns.
            Transform target = path.Length == 0 ? _ctx.root.transform : _ctx.root.transform.Find(path);
            if (target == null)
            {
                Debug.LogWarning("Prefab " + _ctx.path + ": no object at '" + _s + "'");
                return null;
            }
            if (_t == typeof(GameObject) || _t == typeof(Object))
            {
                return target.gameObject;
            }
            if (_t.IsInstanceOfType(target))
            {
                return target;
            }
            Component c = target.gameObject.GetComponent(_t);
            if (c == null)
            {
                Debug.LogWarning("Prefab " + _ctx.path + ": no " + _t.Name + " on '" + _s + "'");
            }
            return c;
        }
        #endregion
    }

    // Finds component and asset types by simple or full name across the game's and the stand-ins' assemblies.
    internal static class TypeIndex
    {
        private static Dictionary<string, List<Type>> s_byName;
        private static int s_assemblyCount;

        internal static Type Find(string _name, Type _base)
        {
            if (string.IsNullOrEmpty(_name))
            {
                return null;
            }
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (s_byName == null || assemblies.Length != s_assemblyCount)
            {
                Build(assemblies);
            }
            List<Type> candidates;
            if (!s_byName.TryGetValue(_name, out candidates))
            {
                return null;
            }
            Type best = null;
            int bestRank = int.MaxValue;
            foreach (Type t in candidates)
            {
                if (!_base.IsAssignableFrom(t))
                {
                    continue;
                }
                // Full name first, then the game's own types, then the engine's, then other stand-ins.
                int rank = t.FullName == _name ? 0 : !Serialization.IsStubType(t) ? 1 : (t.Namespace ?? "").StartsWith("UnityEngine") ? 2 : 3;
                if (rank < bestRank)
                {
                    best = t;
                    bestRank = rank;
                }
            }
            return best;
        }

        private static void Build(Assembly[] _assemblies)
        {
            s_byName = new Dictionary<string, List<Type>>();
            s_assemblyCount = _assemblies.Length;
            string stubs = Serialization.s_stubs.GetName().Name;
            foreach (Assembly a in _assemblies)
            {
                bool related = a == Serialization.s_stubs;
                if (!related && !a.IsDynamic)
                {
                    foreach (AssemblyName r in a.GetReferencedAssemblies())
                    {
                        if (r.Name == stubs)
                        {
                            related = true;
                            break;
                        }
                    }
                }
                if (!related)
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = Array.FindAll(e.Types, t => t != null);
                }
                foreach (Type t in types)
                {
                    Add(t.Name, t);
                    if (t.FullName != null && t.FullName != t.Name)
                    {
                        Add(t.FullName, t);
                    }
                }
            }
        }

        private static void Add(string _key, Type _t)
        {
            List<Type> list;
            if (!s_byName.TryGetValue(_key, out list))
            {
                list = new List<Type>();
                s_byName[_key] = list;
            }
            list.Add(_t);
        }
    }
}
