// Stand-in for Unity's UnityEvent family (UnityEngine.Events): a working list of runtime listeners called in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    /// <summary>
    /// Unity also offers four-argument UnityAction and UnityEvent types, which are absent here.
    /// </summary>
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    /// <summary>
    /// Only runtime listeners are kept: persistent calls wired in the Inspector, which Unity
    /// serializes and invokes, do not exist here, so such wiring never fires.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not serialized: a copy made by Instantiate starts without them, as in Unity.
        [NonSerialized]
        private List<Delegate> m_Calls;

        protected void AddCall(Delegate _call)
        {
            if (_call == null)
            {
                return;
            }
            if (m_Calls == null)
            {
                m_Calls = new List<Delegate>();
            }
            m_Calls.Add(_call);
        }

        protected void RemoveCall(Delegate _call)
        {
            if (m_Calls == null || _call == null)
            {
                return;
            }
            m_Calls.RemoveAll(c => c.Equals(_call));
        }

        // A snapshot, so listeners may add or remove listeners while the event runs.
        protected Delegate[] Calls()
        {
            return m_Calls == null ? Array.Empty<Delegate>() : m_Calls.ToArray();
        }

        public void RemoveAllListeners()
        {
            if (m_Calls != null)
            {
                m_Calls.Clear();
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction _call) { AddCall(_call); }
        public void RemoveListener(UnityAction _call) { RemoveCall(_call); }

        public void Invoke()
        {
            foreach (Delegate call in Calls())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> _call) { AddCall(_call); }
        public void RemoveListener(UnityAction<T0> _call) { RemoveCall(_call); }

        public void Invoke(T0 _arg0)
        {
            foreach (Delegate call in Calls())
            {
                ((UnityAction<T0>)call)(_arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> _call) { AddCall(_call); }
        public void RemoveListener(UnityAction<T0, T1> _call) { RemoveCall(_call); }

        public void Invoke(T0 _arg0, T1 _arg1)
        {
            foreach (Delegate call in Calls())
            {
                ((UnityAction<T0, T1>)call)(_arg0, _arg1);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> _call) { AddCall(_call); }
        public void RemoveListener(UnityAction<T0, T1, T2> _call) { RemoveCall(_call); }

        public void Invoke(T0 _arg0, T1 _arg1, T2 _arg2)
        {
            foreach (Delegate call in Calls())
            {
                ((UnityAction<T0, T1, T2>)call)(_arg0, _arg1, _arg2);
            }
        }
    }
}
