// Stand-in for Unity's MonoBehaviour (UnityEngine): coroutines, Invoke and print on top of Behaviour.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public static void print(object _message)
        {
            Debug.Log(_message);
        }

        #region Coroutines
        public Coroutine StartCoroutine(IEnumerator _routine)
        {
            if (_routine == null)
            {
                Debug.LogError("Coroutine 'routine' is null");
                return null;
            }
            return Coroutines.Start(this, _routine, null, null);
        }

        public Coroutine StartCoroutine(string _methodName)
        {
            return StartCoroutine(_methodName, null);
        }

        public Coroutine StartCoroutine(string _methodName, object _value)
        {
            MethodInfo m = Messages.Find(GetType(), _methodName, _value != null ? 1 : 0);
            if (m == null && _value == null)
            {
                m = Messages.Find(GetType(), _methodName, 1);
            }
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + _methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine;
            try
            {
                routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { _value } : null);
            }
            catch (TargetInvocationException e)
            {
                Messages.LogException(e.InnerException ?? e);
                return null;
            }
            return Coroutines.Start(this, routine, _methodName, null);
        }

        public void StopCoroutine(IEnumerator _routine)
        {
            Coroutines.Stop(this, _routine);
        }

        public void StopCoroutine(Coroutine _routine)
        {
            Coroutines.Stop(this, _routine);
        }

        public void StopCoroutine(string _methodName)
        {
            Coroutines.Stop(this, _methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }
        #endregion

        #region Invoke
        public void Invoke(string _methodName, float _time)
        {
            Invokes.Add(this, _methodName, _time, -1f);
        }

        public void InvokeRepeating(string _methodName, float _time, float _repeatRate)
        {
            Invokes.Add(this, _methodName, _time, _repeatRate);
        }

        public void CancelInvoke()
        {
            Invokes.Cancel(this, null);
        }

        public void CancelInvoke(string _methodName)
        {
            Invokes.Cancel(this, _methodName);
        }

        public bool IsInvoking()
        {
            return Invokes.IsInvoking(this, null);
        }

        public bool IsInvoking(string _methodName)
        {
            return Invokes.IsInvoking(this, _methodName);
        }
        #endregion
    }
}
