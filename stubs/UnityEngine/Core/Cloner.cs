// Stand-in for Unity's serialization copy (UnityEngine): Instantiate builds a deep copy of a GameObject tree and its fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        internal static readonly Assembly s_stubs = typeof(Object).Assembly;
        private const BindingFlags k_declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static Dictionary<Type, FieldInfo[]> s_copied = new Dictionary<Type, FieldInfo[]>();
        private static Dictionary<Type, bool> s_deepStructs = new Dictionary<Type, bool>();

        internal static bool IsStubType(Type _type)
        {
            return _type.Assembly == s_stubs;
        }

        private static bool IsEngineBase(Type _type)
        {
            return _type == typeof(Object) || _type == typeof(Component) || _type == typeof(Behaviour)
                || _type == typeof(MonoBehaviour) || _type == typeof(Transform) || _type == typeof(ScriptableObject)
                || _type == typeof(object) || _type == typeof(ValueType);
        }

        // Unity's rule for a game field: public or [SerializeField], not static/const/readonly/[NonSerialized], of a serializable type.
        internal static bool IsSerializedGameField(FieldInfo _f)
        {
            if (_f.IsStatic || _f.IsLiteral || _f.IsInitOnly || _f.IsNotSerialized)
            {
                return false;
            }
            if (!_f.IsPublic && !_f.IsDefined(typeof(SerializeField), false))
            {
                return false;
            }
            return IsSerializableType(_f.FieldType, 0);
        }

        internal static bool IsSerializableType(Type _t, int _depth)
        {
            if (_t.IsPrimitive || _t.IsEnum || _t == typeof(string) || _t == typeof(decimal))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(_t) || _t.IsInterface || _t == typeof(object) || _t.IsPointer)
            {
                return false;
            }
            if (typeof(Object).IsAssignableFrom(_t) || IsStubType(_t))
            {
                return true;
            }
            if (_t.IsArray)
            {
                return _depth == 0 && _t.GetArrayRank() == 1 && IsSerializableType(_t.GetElementType(), 1);
            }
            if (_t.IsGenericType && _t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return _depth == 0 && IsSerializableType(_t.GetGenericArguments()[0], 1);
            }
            if (_t.IsGenericType || _t.IsAbstract)
            {
                return false;
            }
            return _t.IsSerializable || Attribute.IsDefined(_t, typeof(SerializableAttribute));
        }

        // Fields copied by Instantiate: game types by Unity's rule; stand-in types keep all their state.
        internal static FieldInfo[] CopiedFields(Type _type)
        {
            FieldInfo[] result;
            if (s_copied.TryGetValue(_type, out result))
            {
                return result;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = _type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                bool stub = IsStubType(t);
                foreach (FieldInfo f in t.GetFields(k_declared))
                {
                    if (f.IsLiteral || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (stub ? !f.IsNotSerialized : IsSerializedGameField(f))
                    {
                        list.Add(f);
                    }
                }
            }
            result = list.ToArray();
            s_copied[_type] = result;
            return result;
        }

        internal static object CreateRaw(Type _type)
        {
            if (_type.IsValueType || _type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(_type, true);
            }
            object o = RuntimeHelpers.GetUninitializedObject(_type);
            if (o is Object uo)
            {
                uo.NewInstanceId();
            }
            return o;
        }

        // A struct whose fields hold references to copy (not a plain math value).
        internal static bool IsDeepStruct(Type _type)
        {
            bool deep;
            if (s_deepStructs.TryGetValue(_type, out deep))
            {
                return deep;
            }
            s_deepStructs[_type] = false;
            foreach (FieldInfo f in _type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type ft = f.FieldType;
                if ((!ft.IsValueType && ft != typeof(string)) || (ft.IsValueType && !ft.IsPrimitive && !ft.IsEnum && ft != _type && IsDeepStruct(ft)))
                {
                    deep = true;
                    break;
                }
            }
            s_deepStructs[_type] = deep;
            return deep;
        }
    }

    // One Instantiate call: originals mapped to their copies, copied plain objects by reference.
    internal sealed class CloneContext
    {
        public Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        public Dictionary<object, object> visited = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

        public object Clone(object _value)
        {
            // A null field stays null in the copy made here. Unity's serializer, unlike this stub,
            // gives a null string, array, List or [Serializable] class field of a game type an
            // empty or new default value in the clone.
            if (_value == null)
            {
                return null;
            }
            if (_value is Object o)
            {
                Object copy;
                return map.TryGetValue(o, out copy) ? copy : o;
            }
            Type t = _value.GetType();
            if (t.IsPrimitive || t.IsEnum || _value is string || _value is decimal || _value is Delegate || _value is Type)
            {
                return _value;
            }
            if (t.IsValueType)
            {
                if (!Serialization.IsDeepStruct(t))
                {
                    return _value;
                }
                object box = _value;
                CopyAllFields(_value, box, t);
                return box;
            }
            // Fields that share one plain object get one shared copy here, through visited.
            // Unity's serializer, outside [SerializeReference], writes each such field on its own,
            // so its clone holds separate objects.
            object done;
            if (visited.TryGetValue(_value, out done))
            {
                return done;
            }
            if (_value is Array array)
            {
                Array copyArray = Array.CreateInstance(t.GetElementType(), array.Length);
                visited[_value] = copyArray;
                for (int i = 0; i < array.Length; i++)
                {
                    object item = array.GetValue(i);
                    copyArray.SetValue(item is Delegate ? null : Clone(item), i);
                }
                return copyArray;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copyList = (IList)Activator.CreateInstance(t);
                visited[_value] = copyList;
                foreach (object item in (IList)_value)
                {
                    if (!(item is Delegate))
                    {
                        copyList.Add(Clone(item));
                    }
                }
                return copyList;
            }
            if (_value is IDictionary dict && t.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary copyDict = (IDictionary)Activator.CreateInstance(t);
                visited[_value] = copyDict;
                foreach (DictionaryEntry e in dict)
                {
                    copyDict[Clone(e.Key)] = Clone(e.Value);
                }
                return copyDict;
            }
            if (Serialization.IsStubType(t) || (t.IsSerializable && (t.Namespace == null || !t.Namespace.StartsWith("System"))))
            {
                object copy = Serialization.CreateRaw(t);
                visited[_value] = copy;
                CopyFields(_value, copy, t);
                return copy;
            }
            return _value;
        }

        // Copies the fields Instantiate copies (stand-in types: all; game types: serialized ones).
        public void CopyFields(object _from, object _to, Type _type)
        {
            foreach (FieldInfo f in Serialization.CopiedFields(_type))
            {
                f.SetValue(_to, Clone(f.GetValue(_from)));
            }
        }

        private void CopyAllFields(object _from, object _box, Type _type)
        {
            foreach (FieldInfo f in _type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                f.SetValue(_box, Clone(f.GetValue(_from)));
            }
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object _original, Transform _parent, bool _worldStays, Vector3? _position, Quaternion? _rotation)
        {
            if (!Object.IsAlive(_original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = _original as GameObject;
            if (source is null && _original is Component comp)
            {
                source = comp.gameObject;
            }
            if (source is null)
            {
                return CloneAsset(_original);
            }

            CloneContext ctx = new CloneContext();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = BuildCopy(source, ctx, pairs);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                ctx.CopyFields(p.Key, p.Value, p.Key.GetType());
                if (p.Key is Behaviour b)
                {
                    ((Behaviour)p.Value).m_enabled = b.m_enabled;
                }
            }

            Transform src = source.transform;
            Transform dst = copy.transform;
            if (_position.HasValue)
            {
                if (_parent != null)
                {
                    dst.SetParent(_parent, false);
                }
                dst.position = _position.Value;
                dst.rotation = _rotation.Value;
            }
            else if (_parent != null)
            {
                if (_worldStays)
                {
                    dst.m_localPosition = src.position;
                    dst.m_localRotation = src.rotation;
                    dst.m_localScale = src.lossyScale;
                }
                dst.SetParent(_parent, _worldStays);
            }
            else
            {
                dst.m_localPosition = src.position;
                dst.m_localRotation = src.rotation;
            }

            bool underTemplate = _parent != null && _parent.m_gameObject.m_dormant;
            if (!underTemplate)
            {
                Host.MakeLive(copy);
                Placeholders.FillTree(copy);
                Host.ActivateTree(copy);
            }
            if (_original is Component)
            {
                Object result;
                ctx.map.TryGetValue(_original, out result);
                return result;
            }
            return copy;
        }

        private static GameObject BuildCopy(GameObject _src, CloneContext _ctx, List<KeyValuePair<Component, Component>> _pairs)
        {
            GameObject go = new GameObject(_src.name, true);
            go.m_activeSelf = _src.m_activeSelf;
            go.tag = _src.tag;
            go.layer = _src.layer;
            go.hideFlags = _src.hideFlags;
            if (_src.m_transform is RectTransform)
            {
                Transform.MakeRect(go);
            }
            Transform st = _src.m_transform;
            Transform dt = go.m_transform;
            dt.m_localPosition = st.m_localPosition;
            dt.m_localRotation = st.m_localRotation;
            dt.m_localScale = st.m_localScale;
            _ctx.map[_src] = go;
            _ctx.map[st] = dt;
            if (st is RectTransform)
            {
                _ctx.CopyFields(st, dt, st.GetType());
            }
            foreach (Component c in _src.m_components)
            {
                if (c.m_destroyed || c is Transform)
                {
                    continue;
                }
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_gameObject = go;
                go.m_components.Add(nc);
                _ctx.map[c] = nc;
                _pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in st.m_children)
            {
                if (child.m_gameObject.m_destroyed)
                {
                    continue;
                }
                GameObject cc = BuildCopy(child.m_gameObject, _ctx, _pairs);
                cc.m_transform.m_parent = dt;
                dt.m_children.Add(cc.m_transform);
            }
            return go;
        }

        // Instantiate of an asset (material, texture, ScriptableObject...): a new instance with its fields copied.
        private static Object CloneAsset(Object _original)
        {
            Type t = _original.GetType();
            Object copy = (Object)Serialization.CreateRaw(t);
            CloneContext ctx = new CloneContext();
            ctx.map[_original] = copy;
            ctx.CopyFields(_original, copy, t);
            copy.name = _original.name + "(Clone)";
            return copy;
        }
    }
}
