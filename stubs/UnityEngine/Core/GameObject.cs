// Stand-in for Unity's GameObject (UnityEngine): components, activation cascade, tags, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        // Part of a Resources template or a copy under construction: no life cycle, never found.
        internal bool m_dormant;
        internal bool m_dontDestroyOnLoad;
        private string m_tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string _name)
        {
            Init(_name, false);
            Host.RegisterRoot(this);
        }

        public GameObject(string _name, params Type[] _components) : this(_name)
        {
            foreach (Type t in _components)
            {
                AddComponent(t);
            }
        }

        // A dormant object: a template, or a copy being built by Instantiate.
        internal GameObject(string _name, bool _dormant)
        {
            Init(_name, _dormant);
        }

        private void Init(string _name, bool _dormant)
        {
            name = _name ?? "";
            m_dormant = _dormant;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
        }

        #region Properties
        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return m_tag; }
            // Any string is accepted as a tag here, and null or empty becomes "Untagged". Unity
            // throws for a tag that is not defined in the Tag Manager. Code that relies on
            // misspelled tags will therefore pass here but fail in Unity.
            set { m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        /// <summary>
        /// This is plain string equality, so a tag that is not defined just gives false. Unity
        /// reports an error for such a tag.
        /// </summary>
        public bool CompareTag(string _tag)
        {
            return m_tag == _tag;
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return !m_dormant && !m_destroyed && ActiveChain; }
        }

        // activeSelf of this object and its parents (templates included).
        internal bool ActiveChain
        {
            get
            {
                for (Transform t = m_transform; t is not null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        #endregion

        #region Activation
        public void SetActive(bool _value)
        {
            // Calls on a destroyed object return silently here, while Unity throws
            // MissingReferenceException when a destroyed GameObject is used.
            if (m_destroyed || m_activeSelf == _value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_activeSelf = _value;
            bool now = activeInHierarchy;
            if (was != now)
            {
                if (now)
                {
                    Host.ActivateTree(this);
                }
                else
                {
                    Host.DeactivateTree(this);
                }
            }
        }
        #endregion

        #region Components
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type _type)
        {
            return Host.AddComponent(this, _type, true);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type _type)
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && _type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string _type)
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && (c.GetType().Name == _type || c.GetType().FullName == _type))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            GetComponents(result);
            return result.ToArray();
        }

        public void GetComponents<T>(List<T> _results)
        {
            _results.Clear();
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && c is T t)
                {
                    _results.Add(t);
                }
            }
        }

        public Component[] GetComponents(Type _type)
        {
            List<Component> result = new List<Component>();
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && _type.IsInstanceOfType(c))
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool _includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), _includeInactive);
        }

        public Component GetComponentInChildren(Type _type)
        {
            return GetComponentInChildren(_type, false);
        }

        public Component GetComponentInChildren(Type _type, bool _includeInactive)
        {
            if (!_includeInactive && !ActiveChain)
            {
                return null;
            }
            Component c = GetComponent(_type);
            if (c != null)
            {
                return c;
            }
            foreach (Transform child in m_transform.m_children)
            {
                c = child.m_gameObject.GetComponentInChildren(_type, _includeInactive);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool _includeInactive)
        {
            List<T> result = new List<T>();
            GetComponentsInChildren(_includeInactive, result);
            return result.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> _results)
        {
            GetComponentsInChildren(false, _results);
        }

        public void GetComponentsInChildren<T>(bool _includeInactive, List<T> _results)
        {
            _results.Clear();
            CollectInChildren(this, _includeInactive, _results);
        }

        public Component[] GetComponentsInChildren(Type _type, bool _includeInactive = false)
        {
            List<Component> all = new List<Component>();
            CollectInChildren(this, _includeInactive, all);
            return all.FindAll(c => _type.IsInstanceOfType(c)).ToArray();
        }

        private static void CollectInChildren<T>(GameObject _go, bool _includeInactive, List<T> _results)
        {
            if (!_includeInactive && !_go.ActiveChain)
            {
                return;
            }
            foreach (Component c in _go.m_components)
            {
                if (!c.m_destroyed && c is T t)
                {
                    _results.Add(t);
                }
            }
            foreach (Transform child in _go.m_transform.m_children)
            {
                CollectInChildren(child.m_gameObject, _includeInactive, _results);
            }
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool _includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), _includeInactive);
        }

        public Component GetComponentInParent(Type _type, bool _includeInactive = false)
        {
            for (Transform t = m_transform; t is not null; t = t.m_parent)
            {
                if (_includeInactive || t.m_gameObject.ActiveChain)
                {
                    Component c = t.m_gameObject.GetComponent(_type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public T[] GetComponentsInParent<T>(bool _includeInactive = false)
        {
            List<T> result = new List<T>();
            for (Transform t = m_transform; t is not null; t = t.m_parent)
            {
                if (_includeInactive || t.m_gameObject.ActiveChain)
                {
                    result.AddRange(t.m_gameObject.GetComponents<T>());
                }
            }
            return result.ToArray();
        }
        #endregion

        #region Find
        public static GameObject Find(string _name)
        {
            if (string.IsNullOrEmpty(_name))
            {
                return null;
            }
            if (_name.Contains("/"))
            {
                bool fromRoot = _name.StartsWith("/");
                string path = _name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                string rest = slash < 0 ? null : path.Substring(slash + 1);
                foreach (GameObject go in Host.AllLiveObjects())
                {
                    if (go.name != first || (fromRoot && go.m_transform.m_parent is not null))
                    {
                        continue;
                    }
                    Transform found = rest == null ? go.transform : go.transform.Find(rest);
                    if (found != null && found.gameObject.activeInHierarchy)
                    {
                        return found.gameObject;
                    }
                }
                return null;
            }
            foreach (GameObject go in Host.AllLiveObjects())
            {
                if (go.name == _name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string _tag)
        {
            return FindGameObjectWithTag(_tag);
        }

        /// <summary>
        /// A tag that is not defined simply matches nothing here and gives null. Unity throws
        /// UnityException for a tag that is not in the Tag Manager.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string _tag)
        {
            foreach (GameObject go in Host.AllLiveObjects())
            {
                if (go.m_tag == _tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string _tag)
        {
            List<GameObject> result = new List<GameObject>();
            // As in Find, objects are visited by walking each root depth-first in s_roots order,
            // so the first match depends on creation order rather than on any order Unity
            // guarantees.
            foreach (GameObject go in Host.AllLiveObjects())
            {
                if (go.m_tag == _tag && go.activeInHierarchy)
                {
                    result.Add(go);
                }
            }
            return result.ToArray();
        }
        #endregion

        #region Messages
        public void SendMessage(string _methodName, object _value = null, SendMessageOptions _options = SendMessageOptions.RequireReceiver)
        {
            Messages.Send(this, _methodName, _value, _options, _value != null);
        }

        public void SendMessage(string _methodName, SendMessageOptions _options)
        {
            Messages.Send(this, _methodName, null, _options, false);
        }

        public void BroadcastMessage(string _methodName, object _parameter = null, SendMessageOptions _options = SendMessageOptions.RequireReceiver)
        {
            bool received = BroadcastInner(this, _methodName, _parameter);
            if (!received && _options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + _methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string _methodName, SendMessageOptions _options)
        {
            BroadcastMessage(_methodName, null, _options);
        }

        private static bool BroadcastInner(GameObject _go, string _methodName, object _parameter)
        {
            if (!_go.activeInHierarchy)
            {
                return false;
            }
            bool received = Messages.Send(_go, _methodName, _parameter, SendMessageOptions.DontRequireReceiver, _parameter != null);
            foreach (Transform child in _go.m_transform.m_children.ToArray())
            {
                received |= BroadcastInner(child.m_gameObject, _methodName, _parameter);
            }
            return received;
        }

        public void SendMessageUpwards(string _methodName, object _value = null, SendMessageOptions _options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = m_transform; t is not null; t = t.m_parent)
            {
                received |= Messages.Send(t.m_gameObject, _methodName, _value, SendMessageOptions.DontRequireReceiver, _value != null);
            }
            if (!received && _options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessageUpwards " + _methodName + " has no receiver!");
            }
        }

        public void SendMessageUpwards(string _methodName, SendMessageOptions _options)
        {
            SendMessageUpwards(_methodName, null, _options);
        }
        #endregion
    }
}
