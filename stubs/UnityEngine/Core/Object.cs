// Stand-in for Unity's Object (UnityEngine): names, destroyed-is-null equality, Destroy, Instantiate (deep copy), Find.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object
    {
        private static int s_nextId;
        private int m_instanceId;
        private string m_name = "";
        internal bool m_destroyed;

        public Object()
        {
            m_instanceId = ++s_nextId;
        }

        internal void NewInstanceId()
        {
            m_instanceId = ++s_nextId;
        }

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return m_instanceId;
        }

        #region Equality: a destroyed object equals null
        internal static bool IsAlive(Object _o)
        {
            return !(_o is null) && !_o.m_destroyed;
        }

        public static bool operator ==(Object _a, Object _b)
        {
            bool aliveA = IsAlive(_a);
            bool aliveB = IsAlive(_b);
            if (!aliveA || !aliveB)
            {
                return aliveA == aliveB;
            }
            return ReferenceEquals(_a, _b);
        }

        public static bool operator !=(Object _a, Object _b)
        {
            return !(_a == _b);
        }

        public static implicit operator bool(Object _o)
        {
            return IsAlive(_o);
        }

        /// <summary>
        /// Uses plain reference equality, so a destroyed object's Equals(null) is false here.
        /// Unity's Equals compares the way its == does, so there it would be true.
        /// </summary>
        public override bool Equals(object _other)
        {
            return ReferenceEquals(this, _other);
        }

        /// <summary>
        /// Hashes the reference itself, whereas Unity's GetHashCode returns the instance ID.
        /// </summary>
        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
        #endregion

        #region Destroy
        public static void Destroy(Object _obj)
        {
            Destroy(_obj, 0f);
        }

        public static void Destroy(Object _obj, float _t)
        {
            if (!IsAlive(_obj))
            {
                return;
            }
            Host.ScheduleDestroy(_obj, _t);
        }

        public static void DestroyImmediate(Object _obj)
        {
            DestroyImmediate(_obj, false);
        }

        /// <summary>
        /// _allowDestroyingAssets is ignored, so any live object goes straight to Host.DestroyNow.
        /// Unity refuses to destroy an asset unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object _obj, bool _allowDestroyingAssets)
        {
            if (!IsAlive(_obj))
            {
                return;
            }
            Host.DestroyNow(_obj);
        }

        public static void DontDestroyOnLoad(Object _target)
        {
            GameObject go = _target as GameObject;
            if (go is null && _target is Component)
            {
                go = ((Component)_target).gameObject;
            }
            if (!IsAlive(go))
            {
                return;
            }
            go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }
        #endregion

        #region Instantiate
        public static Object Instantiate(Object _original)
        {
            return Cloner.Instantiate(_original, null, false, null, null);
        }

        public static Object Instantiate(Object _original, Transform _parent)
        {
            return Cloner.Instantiate(_original, _parent, false, null, null);
        }

        public static Object Instantiate(Object _original, Transform _parent, bool _instantiateInWorldSpace)
        {
            return Cloner.Instantiate(_original, _parent, _instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object _original, Vector3 _position, Quaternion _rotation)
        {
            return Cloner.Instantiate(_original, null, true, _position, _rotation);
        }

        public static Object Instantiate(Object _original, Vector3 _position, Quaternion _rotation, Transform _parent)
        {
            return Cloner.Instantiate(_original, _parent, true, _position, _rotation);
        }

        public static T Instantiate<T>(T _original) where T : Object
        {
            return (T)Cloner.Instantiate(_original, null, false, null, null);
        }

        public static T Instantiate<T>(T _original, Transform _parent) where T : Object
        {
            return (T)Cloner.Instantiate(_original, _parent, false, null, null);
        }

        public static T Instantiate<T>(T _original, Transform _parent, bool _worldPositionStays) where T : Object
        {
            return (T)Cloner.Instantiate(_original, _parent, _worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T _original, Vector3 _position, Quaternion _rotation) where T : Object
        {
            return (T)Cloner.Instantiate(_original, null, true, _position, _rotation);
        }

        public static T Instantiate<T>(T _original, Vector3 _position, Quaternion _rotation, Transform _parent) where T : Object
        {
            return (T)Cloner.Instantiate(_original, _parent, true, _position, _rotation);
        }
        #endregion

        #region Find
        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type _type)
        {
            foreach (Object o in Host.FindLive(_type, true))
            {
                return o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object o in Host.FindLive(typeof(T), false))
            {
                result.Add((T)o);
            }
            return result.ToArray();
        }

        public static Object[] FindObjectsOfType(Type _type)
        {
            return new List<Object>(Host.FindLive(_type, false)).ToArray();
        }
        #endregion
    }
}
