// Stand-in for Unity's coroutine machinery (UnityEngine): yield instructions, Coroutine, AsyncOperation, Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;

        public WaitForSeconds(float _seconds)
        {
            m_seconds = _seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float m_end = -1f;

        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float _time)
        {
            waitTime = _time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (m_end < 0f)
                {
                    m_end = Time.realtimeSinceStartup + waitTime;
                }
                bool wait = Time.realtimeSinceStartup < m_end - 1e-4f;
                if (!wait)
                {
                    m_end = -1f;
                }
                return wait;
            }
        }

        public override void Reset()
        {
            m_end = -1f;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_isDone;
        internal float m_progress;

        public bool isDone
        {
            get { return m_isDone; }
        }

        public float progress
        {
            get { return m_progress; }
        }

        public bool allowSceneActivation { get; set; } = true;

        public int priority { get; set; }

        /// <summary>
        /// In this stub, a handler added after Complete is never called. Unity, unlike this, calls
        /// a handler at once when it is added to an operation that has already completed.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            m_isDone = true;
            m_progress = 1f;
            if (completed != null)
            {
                completed(this);
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, NextFrame, Seconds, Custom, Routine, Async, EndOfFrame }

        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        internal Coroutine m_parent;
        internal bool m_done;
        internal Wait m_wait;
        internal object m_waitOn;
        internal float m_until;
        internal int m_yieldFrame;
        internal List<Coroutine> m_waiters;
    }

    // Runs every coroutine: the first step at once, then per frame as its yield asks.
    internal static class Coroutines
    {
        internal static List<Coroutine> s_running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour _owner, IEnumerator _routine, string _methodName, Coroutine _parent)
        {
            if (_routine == null)
            {
                return null;
            }
            if (!_owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + _owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_owner = _owner;
            co.m_routine = _routine;
            co.m_methodName = _methodName;
            co.m_parent = _parent;
            s_running.Add(co);
            Resume(co);
            return co;
        }

        internal static void Resume(Coroutine _co)
        {
            while (!_co.m_done)
            {
                bool more;
                try
                {
                    more = _co.m_routine.MoveNext();
                }
                catch (Exception e)
                {
                    Messages.LogException(e);
                    more = false;
                }
                if (_co.m_done)
                {
                    return;
                }
                if (!more)
                {
                    Finish(_co);
                    return;
                }
                object y = _co.m_routine.Current;
                _co.m_yieldFrame = Host.Frame;
                _co.m_waitOn = y;
                if (y == null)
                {
                    _co.m_wait = Coroutine.Wait.NextFrame;
                }
                else if (y is WaitForSeconds wfs)
                {
                    _co.m_wait = Coroutine.Wait.Seconds;
                    _co.m_until = Time.time + wfs.m_seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    _co.m_wait = Coroutine.Wait.EndOfFrame;
                }
                else if (y is CustomYieldInstruction cyi)
                {
                    bool wait;
                    try
                    {
                        wait = cyi.keepWaiting;
                    }
                    catch (Exception e)
                    {
                        Messages.LogException(e);
                        Finish(_co);
                        return;
                    }
                    if (!wait)
                    {
                        continue;
                    }
                    _co.m_wait = Coroutine.Wait.Custom;
                }
                else if (y is Coroutine child)
                {
                    if (!WaitFor(_co, child))
                    {
                        continue;
                    }
                }
                else if (y is IEnumerator nested)
                {
                    Coroutine sub = Start(_co.m_owner, nested, null, _co);
                    if (_co.m_done)
                    {
                        return;
                    }
                    if (sub == null || !WaitFor(_co, sub))
                    {
                        continue;
                    }
                }
                else if (y is AsyncOperation op)
                {
                    if (op.isDone)
                    {
                        continue;
                    }
                    _co.m_wait = Coroutine.Wait.Async;
                }
                else
                {
                    _co.m_wait = Coroutine.Wait.NextFrame;
                }
                return;
            }
        }

        private static bool WaitFor(Coroutine _co, Coroutine _child)
        {
            if (_child.m_done)
            {
                return false;
            }
            if (_child.m_waiters == null)
            {
                _child.m_waiters = new List<Coroutine>();
            }
            _child.m_waiters.Add(_co);
            _co.m_wait = Coroutine.Wait.Routine;
            return true;
        }

        private static void Finish(Coroutine _co)
        {
            if (_co.m_done)
            {
                return;
            }
            _co.m_done = true;
            s_running.Remove(_co);
            if (_co.m_waiters != null)
            {
                foreach (Coroutine w in _co.m_waiters.ToArray())
                {
                    if (!w.m_done && w.m_wait == Coroutine.Wait.Routine)
                    {
                        w.m_wait = Coroutine.Wait.None;
                        Resume(w);
                    }
                }
            }
        }

        // Stopped: done, its nested sub-coroutines too; coroutines waiting on it go on.
        private static void Kill(Coroutine _co, bool _resumeWaiters)
        {
            if (_co.m_done)
            {
                return;
            }
            _co.m_done = true;
            s_running.Remove(_co);
            foreach (Coroutine c in s_running.ToArray())
            {
                if (c.m_parent == _co)
                {
                    Kill(c, false);
                }
            }
            if (_resumeWaiters && _co.m_waiters != null)
            {
                foreach (Coroutine w in _co.m_waiters.ToArray())
                {
                    if (!w.m_done && w.m_wait == Coroutine.Wait.Routine && w.m_parent != _co)
                    {
                        w.m_wait = Coroutine.Wait.None;
                        Resume(w);
                    }
                }
            }
        }

        internal static void Stop(MonoBehaviour _owner, IEnumerator _routine)
        {
            if (_routine == null)
            {
                return;
            }
            foreach (Coroutine c in s_running.ToArray())
            {
                if (c.m_owner == (object)_owner && c.m_routine == _routine)
                {
                    Kill(c, true);
                }
            }
        }

        internal static void Stop(MonoBehaviour _owner, Coroutine _co)
        {
            if (_co == null || _co.m_owner != (object)_owner)
            {
                return;
            }
            Kill(_co, true);
        }

        internal static void Stop(MonoBehaviour _owner, string _methodName)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (c.m_owner == (object)_owner && c.m_methodName == _methodName)
                {
                    Kill(c, true);
                }
            }
        }

        internal static void StopAll(MonoBehaviour _owner)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (c.m_owner == (object)_owner)
                {
                    Kill(c, false);
                }
            }
        }

        internal static void StopAllOn(GameObject _go)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if ((object)c.m_owner.m_gameObject == _go)
                {
                    Kill(c, false);
                }
            }
        }

        // After Update: null, time, custom and async waits.
        internal static void RunFrameWaits()
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (c.m_done || c.m_yieldFrame >= Host.Frame)
                {
                    continue;
                }
                bool ready;
                switch (c.m_wait)
                {
                    case Coroutine.Wait.NextFrame:
                        ready = true;
                        break;
                    case Coroutine.Wait.Seconds:
                        ready = Time.time >= c.m_until - 1e-4f;
                        break;
                    case Coroutine.Wait.Custom:
                        try
                        {
                            ready = !((CustomYieldInstruction)c.m_waitOn).keepWaiting;
                        }
                        catch (Exception e)
                        {
                            Messages.LogException(e);
                            Kill(c, true);
                            continue;
                        }
                        break;
                    case Coroutine.Wait.Async:
                        ready = ((AsyncOperation)c.m_waitOn).isDone;
                        break;
                    default:
                        ready = false;
                        break;
                }
                if (ready)
                {
                    c.m_wait = Coroutine.Wait.None;
                    Resume(c);
                }
            }
        }

        internal static void RunEndOfFrame()
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (!c.m_done && c.m_wait == Coroutine.Wait.EndOfFrame)
                {
                    c.m_wait = Coroutine.Wait.None;
                    Resume(c);
                }
            }
        }

        internal static void Clear()
        {
            s_running.Clear();
        }
    }

    // Invoke / InvokeRepeating timers, on scaled time.
    internal static class Invokes
    {
        private class Entry
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float rate;
        }

        private static List<Entry> s_entries = new List<Entry>();

        internal static void Add(MonoBehaviour _owner, string _method, float _time, float _rate)
        {
            s_entries.Add(new Entry { owner = _owner, method = _method, due = Time.time + Math.Max(0f, _time), rate = _rate });
        }

        internal static void Cancel(MonoBehaviour _owner, string _method)
        {
            s_entries.RemoveAll(e => e.owner == (object)_owner && (_method == null || e.method == _method));
        }

        internal static bool IsInvoking(MonoBehaviour _owner, string _method)
        {
            return s_entries.Exists(e => e.owner == (object)_owner && (_method == null || e.method == _method));
        }

        internal static void Run()
        {
            foreach (Entry e in s_entries.ToArray())
            {
                if (!s_entries.Contains(e))
                {
                    continue;
                }
                if (e.owner.m_destroyed)
                {
                    s_entries.Remove(e);
                    continue;
                }
                if (Time.time < e.due - 1e-4f)
                {
                    continue;
                }
                if (e.rate > 0f)
                {
                    e.due += e.rate;
                }
                else
                {
                    s_entries.Remove(e);
                }
                MethodInfo m = Messages.Find(e.owner.GetType(), e.method, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                    continue;
                }
                Messages.Call(e.owner, m, null);
            }
        }

        internal static void Clear()
        {
            s_entries.Clear();
        }
    }
}
