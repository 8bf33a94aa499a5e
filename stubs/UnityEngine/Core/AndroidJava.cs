// Stand-in for Unity's Android Java bridge (UnityEngine): no Java here; each call is logged and returns an empty result.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected string m_className;

        public AndroidJavaObject(string _className, params object[] _args)
        {
            m_className = _className;
            Debug.Log("[AndroidJava] new " + _className);
        }

        private T Result<T>(string _member)
        {
            Debug.Log("[AndroidJava] " + m_className + "." + _member);
            // An object result comes back as a new placeholder named after the member, and any
            // other result as the type's default value, where Unity would call into Java and
            // return its answer.
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(m_className + "." + _member);
            }
            return default(T);
        }

        public void Call(string _methodName, params object[] _args)
        {
            Debug.Log("[AndroidJava] " + m_className + "." + _methodName);
        }

        public T Call<T>(string _methodName, params object[] _args)
        {
            return Result<T>(_methodName);
        }

        public void CallStatic(string _methodName, params object[] _args)
        {
            Debug.Log("[AndroidJava] " + m_className + "." + _methodName);
        }

        public T CallStatic<T>(string _methodName, params object[] _args)
        {
            return Result<T>(_methodName);
        }

        public T Get<T>(string _fieldName)
        {
            return Result<T>(_fieldName);
        }

        public T GetStatic<T>(string _fieldName)
        {
            return Result<T>(_fieldName);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string _className) : base(_className)
        {
        }
    }
}
