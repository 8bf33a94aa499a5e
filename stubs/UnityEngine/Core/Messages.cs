// Stand-in for Unity's message dispatch (UnityEngine): finds Awake/Update/... and SendMessage targets by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags k_flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The life cycle methods of a type, looked up once.
        internal sealed class LifeCycle
        {
            public MethodInfo awake, onEnable, start, update, lateUpdate, onDisable, onDestroy;
        }

        private static Dictionary<Type, LifeCycle> s_lifeCycles = new Dictionary<Type, LifeCycle>();
        private static Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static LifeCycle Of(Type _type)
        {
            LifeCycle lc;
            if (!s_lifeCycles.TryGetValue(_type, out lc))
            {
                lc = new LifeCycle();
                if (typeof(Component).IsAssignableFrom(_type) && !typeof(Transform).IsAssignableFrom(_type))
                {
                    lc.awake = Find(_type, "Awake", 0);
                    lc.onEnable = Find(_type, "OnEnable", 0);
                    lc.start = Find(_type, "Start", 0);
                    lc.update = Find(_type, "Update", 0);
                    lc.lateUpdate = Find(_type, "LateUpdate", 0);
                    lc.onDisable = Find(_type, "OnDisable", 0);
                    lc.onDestroy = Find(_type, "OnDestroy", 0);
                }
                s_lifeCycles[_type] = lc;
            }
            return lc;
        }

        // The most derived method of that name and parameter count (-1: any count up to 1), any access level.
        internal static MethodInfo Find(Type _type, string _name, int _paramCount)
        {
            MethodInfo found;
            if (s_methods.TryGetValue((_type, _name, _paramCount), out found))
            {
                return found;
            }
            for (Type t = _type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(k_flags))
                {
                    if (m.Name != _name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int count = m.GetParameters().Length;
                    if (_paramCount < 0 ? count <= 1 : count == _paramCount)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            s_methods[(_type, _name, _paramCount)] = found;
            return found;
        }

        // Calls a game message; an exception is logged and the frame goes on, as Unity does.
        internal static object Call(object _target, MethodInfo _method, object[] _args)
        {
            try
            {
                return _method.Invoke(_target, _args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                LogException(e);
            }
            return null;
        }

        // A message on an asset (ScriptableObject Awake/OnEnable), if it has one.
        internal static void CallAssetMessage(object _target, string _name)
        {
            MethodInfo m = Find(_target.GetType(), _name, 0);
            if (m != null)
            {
                Call(_target, m, null);
            }
        }

        /// <summary>
        /// Writes only the exception type, its message and the first line of its stack trace,
        /// whereas Unity's Debug.LogException logs the whole stack.
        /// </summary>
        internal static void LogException(Exception _e)
        {
            string stack = _e.StackTrace;
            string first = "";
            if (!string.IsNullOrEmpty(stack))
            {
                first = " " + stack.Split('\n')[0].Trim();
            }
            Debug.Write("Error: ", _e.GetType().Name + ": " + _e.Message + first);
        }

        // SendMessage on one GameObject: every component with the method (0 or 1 parameter).
        internal static bool Send(GameObject _go, string _name, object _value, SendMessageOptions _options, bool _hasValue)
        {
            bool received = false;
            if (_go.activeInHierarchy)
            {
                foreach (Component c in _go.m_components.ToArray())
                {
                    if (c.m_destroyed || c is Transform)
                    {
                        continue;
                    }
                    MethodInfo m = Find(c.GetType(), _name, _hasValue ? 1 : 0) ?? Find(c.GetType(), _name, _hasValue ? 0 : 1);
                    if (m == null)
                    {
                        continue;
                    }
                    received = true;
                    ParameterInfo[] ps = m.GetParameters();
                    object[] args = null;
                    if (ps.Length == 1)
                    {
                        args = new object[] { ConvertArg(_value, ps[0].ParameterType) };
                    }
                    Call(c, m, args);
                }
            }
            if (!received && _options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + _name + " has no receiver!");
            }
            return received;
        }

        private static object ConvertArg(object _value, Type _type)
        {
            if (_value == null)
            {
                return _type.IsValueType ? Activator.CreateInstance(_type) : null;
            }
            if (_type.IsInstanceOfType(_value))
            {
                return _value;
            }
            try
            {
                if (_type.IsEnum)
                {
                    return _value is string s ? Enum.Parse(_type, s, true) : Enum.ToObject(_type, _value);
                }
                return Convert.ChangeType(_value, _type, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return _type.IsValueType ? Activator.CreateInstance(_type) : null;
            }
        }
    }
}
