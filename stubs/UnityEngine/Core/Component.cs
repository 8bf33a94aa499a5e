// Stand-in for Unity's Component and Behaviour (UnityEngine): a part of a GameObject, with the enabled flag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        // Life cycle state kept by the Host.
        internal bool m_awoken;
        internal bool m_enableCalled;
        internal bool m_started;
        internal bool m_filled;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject is null ? null : m_gameObject.m_transform; }
        }

        public override string name
        {
            get { return m_gameObject is null ? base.name : m_gameObject.name; }
            set
            {
                if (m_gameObject is not null)
                {
                    m_gameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        public bool CompareTag(string _tag)
        {
            return m_gameObject.CompareTag(_tag);
        }

        // Enabled as the life cycle sees it (only Behaviours can be switched off).
        internal virtual bool EnabledFlag
        {
            get { return true; }
        }

        #region GetComponent family (forwarded to the GameObject)
        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type _type)
        {
            return m_gameObject.GetComponent(_type);
        }

        public Component GetComponent(string _type)
        {
            return m_gameObject.GetComponent(_type);
        }

        public T[] GetComponents<T>()
        {
            return m_gameObject.GetComponents<T>();
        }

        public void GetComponents<T>(List<T> _results)
        {
            m_gameObject.GetComponents(_results);
        }

        public Component[] GetComponents(Type _type)
        {
            return m_gameObject.GetComponents(_type);
        }

        public T GetComponentInChildren<T>()
        {
            return m_gameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool _includeInactive)
        {
            return m_gameObject.GetComponentInChildren<T>(_includeInactive);
        }

        public Component GetComponentInChildren(Type _type, bool _includeInactive = false)
        {
            return m_gameObject.GetComponentInChildren(_type, _includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_gameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool _includeInactive)
        {
            return m_gameObject.GetComponentsInChildren<T>(_includeInactive);
        }

        public void GetComponentsInChildren<T>(List<T> _results)
        {
            m_gameObject.GetComponentsInChildren(false, _results);
        }

        public void GetComponentsInChildren<T>(bool _includeInactive, List<T> _results)
        {
            m_gameObject.GetComponentsInChildren(_includeInactive, _results);
        }

        public Component[] GetComponentsInChildren(Type _type, bool _includeInactive = false)
        {
            return m_gameObject.GetComponentsInChildren(_type, _includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_gameObject.GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool _includeInactive)
        {
            return m_gameObject.GetComponentInParent<T>(_includeInactive);
        }

        public Component GetComponentInParent(Type _type, bool _includeInactive = false)
        {
            return m_gameObject.GetComponentInParent(_type, _includeInactive);
        }

        public T[] GetComponentsInParent<T>(bool _includeInactive = false)
        {
            return m_gameObject.GetComponentsInParent<T>(_includeInactive);
        }
        #endregion

        #region Messages
        public void SendMessage(string _methodName, object _value = null, SendMessageOptions _options = SendMessageOptions.RequireReceiver)
        {
            m_gameObject.SendMessage(_methodName, _value, _options);
        }

        public void SendMessage(string _methodName, SendMessageOptions _options)
        {
            m_gameObject.SendMessage(_methodName, _options);
        }

        public void BroadcastMessage(string _methodName, object _parameter = null, SendMessageOptions _options = SendMessageOptions.RequireReceiver)
        {
            m_gameObject.BroadcastMessage(_methodName, _parameter, _options);
        }

        public void SendMessageUpwards(string _methodName, object _value = null, SendMessageOptions _options = SendMessageOptions.RequireReceiver)
        {
            m_gameObject.SendMessageUpwards(_methodName, _value, _options);
        }
        #endregion
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                Host.OnEnabledChanged(this);
            }
        }

        internal override bool EnabledFlag
        {
            get { return m_enabled; }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && m_gameObject is not null && m_gameObject.activeInHierarchy && !m_destroyed; }
        }
    }
}
