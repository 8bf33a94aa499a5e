// Stand-in for the scenes' wiring of views and art (UnityEngine): blank objects and assets for a game component's unset engine fields.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        private const BindingFlags k_declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Abstract engine types and the concrete stand-in that obviously fits.
        private static readonly Dictionary<string, string> s_concrete = new Dictionary<string, string>
        {
            { "UnityEngine.Renderer", "UnityEngine.MeshRenderer" },
            { "UnityEngine.Collider", "UnityEngine.BoxCollider" },
            { "UnityEngine.UI.Graphic", "UnityEngine.UI.Image" },
            { "UnityEngine.UI.MaskableGraphic", "UnityEngine.UI.Image" },
            { "TMPro.TMP_Text", "TMPro.TextMeshProUGUI" },
            { "UnityEngine.Texture", "UnityEngine.Texture2D" },
        };

        private static Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        internal static Type Concrete(Type _type)
        {
            string name;
            if (_type.FullName != null && s_concrete.TryGetValue(_type.FullName, out name))
            {
                Type t = Serialization.s_stubs.GetType(name);
                if (t != null && _type.IsAssignableFrom(t) && !t.IsAbstract)
                {
                    return t;
                }
            }
            return _type.IsAbstract || _type.IsInterface ? null : _type;
        }

        // Engine-typed serialized fields declared by the game's classes.
        private static FieldInfo[] EngineFields(Type _type)
        {
            FieldInfo[] result;
            if (s_fields.TryGetValue(_type, out result))
            {
                return result;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = _type; t != null && !Serialization.IsStubType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(k_declared))
                {
                    Type ft = f.FieldType;
                    if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)))
                    {
                        continue;
                    }
                    if (typeof(Object).IsAssignableFrom(ft) && Serialization.IsStubType(ft) && ft != typeof(Object)
                        && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour))
                    {
                        list.Add(f);
                    }
                }
            }
            result = list.ToArray();
            s_fields[_type] = result;
            return result;
        }

        // Every component of a fresh copy or a built scene, inactive ones too (their fields are all set by then).
        internal static void FillTree(GameObject _go)
        {
            foreach (Component c in _go.m_components.ToArray())
            {
                if (!c.m_destroyed)
                {
                    Fill(c);
                }
            }
            foreach (Transform child in _go.m_transform.m_children.ToArray())
            {
                FillTree(child.m_gameObject);
            }
        }

        // Right before a game component's Awake: each still-null engine field gets a blank.
        internal static void Fill(Component _c)
        {
            Type type = _c.GetType();
            if (_c.m_filled || Serialization.IsStubType(type))
            {
                return;
            }
            _c.m_filled = true;
            foreach (FieldInfo f in EngineFields(type))
            {
                if (!(f.GetValue(_c) is null))
                {
                    continue;
                }
                object blank = Make(f.FieldType, f.Name, _c.transform);
                if (blank != null)
                {
                    f.SetValue(_c, blank);
                }
            }
        }

        private static object Make(Type _type, string _name, Transform _owner)
        {
            if (_type == typeof(GameObject))
            {
                return NewChild(_name, _owner);
            }
            if (typeof(Component).IsAssignableFrom(_type))
            {
                if (typeof(Transform).IsAssignableFrom(_type))
                {
                    GameObject child = NewChild(_name, _owner);
                    return _type == typeof(RectTransform) ? Transform.MakeRect(child) : child.transform;
                }
                Type concrete = Concrete(_type);
                if (concrete == null)
                {
                    return null;
                }
                GameObject holder = NewChild(_name, _owner);
                Component c = holder.AddComponent(concrete);
                return _type.IsInstanceOfType(c) ? c : null;
            }
            return NewAsset(_type, _name);
        }

        // A blank asset of that type, or of the stand-in that fits an abstract one; null when none can be made.
        internal static Object NewAsset(Type _type, string _name)
        {
            Type asset = Concrete(_type);
            if (asset == null)
            {
                return null;
            }
            try
            {
                Object o = (Object)Activator.CreateInstance(asset, true);
                o.name = _name;
                return o;
            }
            catch (Exception)
            {
                return null;
            }
        }

        // Under a RectTransform (a UI hierarchy), as the editor makes children there.
        internal static bool InUI(Transform _t)
        {
            for (Transform t = _t; t is not null; t = t.m_parent)
            {
                if (t is RectTransform)
                {
                    return true;
                }
            }
            return false;
        }

        private static GameObject NewChild(string _name, Transform _owner)
        {
            // Unlike Unity, where a null field creates nothing, each blank is a real child of the
            // owner. It therefore shows in the owner's child count, in Find and in searches of
            // children.
            GameObject child = new GameObject(_name, true);
            if (InUI(_owner))
            {
                Transform.MakeRect(child);
            }
            child.layer = _owner.m_gameObject.layer;
            child.m_transform.m_parent = _owner;
            _owner.m_children.Add(child.m_transform);
            if (!_owner.m_gameObject.m_dormant)
            {
                Host.MakeLive(child);
            }
            return child;
        }
    }
}
