// Stand-in for the Unity player loop (UnityEngine): Host.Step runs one frame; keeps the live objects and their life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameDuration = 1f / 30f;

        // Scene builders by scene name: stand for the scene files.
        public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        public static int Frame { get; private set; }

        internal static List<GameObject> s_roots = new List<GameObject>();
        internal static List<Component> s_components = new List<Component>();
        private static List<Component> s_pendingStart = new List<Component>();
        private static List<Object> s_pendingDestroy = new List<Object>();
        private static List<KeyValuePair<Object, float>> s_timedDestroy = new List<KeyValuePair<Object, float>>();
        // While > 0 (a scene being built) Awake/OnEnable wait for the end of the build.
        internal static int s_defer;

        #region Frame loop
        /// <summary>
        /// Unlike Unity's player loop, this frame calls no FixedUpdate and runs no physics: only
        /// Start, Update, coroutine and Invoke steps, LateUpdate, end-of-frame coroutines, destroys
        /// and scene changes, in that order.
        /// </summary>
        public static void Step()
        {
            Frame++;
            Time.Advance();

            // Start, before the first Update of each component.
            Component[] pending = s_pendingStart.ToArray();
            List<Component> waiting = new List<Component>();
            s_pendingStart.Clear();
            foreach (Component c in pending)
            {
                if (c.m_destroyed || c.m_started)
                {
                    continue;
                }
                if (!c.m_enableCalled)
                {
                    waiting.Add(c);
                    continue;
                }
                c.m_started = true;
                Messages.LifeCycle lc = Messages.Of(c.GetType());
                if (lc.start != null)
                {
                    object r = Messages.Call(c, lc.start, null);
                    if (r is IEnumerator routine && c is MonoBehaviour mb && !c.m_destroyed)
                    {
                        Coroutines.Start(mb, routine, "Start", null);
                    }
                }
            }
            s_pendingStart.InsertRange(0, waiting);

            RunMessage(false);
            Coroutines.RunFrameWaits();
            Invokes.Run();
            RunMessage(true);
            Coroutines.RunEndOfFrame();
            RunDestroys();
            SceneManager.Tick();
            Input.EndFrame();
        }

        /// <summary>
        /// The frame count is rounded up after subtracting a small tolerance. For example, Run(1f)
        /// gives 30 - 0.001, so ceiling 30 frames, and float error just above 30 cannot add a 31st
        /// frame. Run(0.05f) gives about 1.5, so 2 frames.
        /// </summary>
        public static void Run(float _seconds)
        {
            int frames = (int)Math.Ceiling(_seconds / FrameDuration - 1e-3);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        private static void RunMessage(bool _late)
        {
            foreach (Component c in s_components.ToArray())
            {
                if (c.m_destroyed || !c.m_started || !c.m_enableCalled)
                {
                    continue;
                }
                Messages.LifeCycle lc = Messages.Of(c.GetType());
                System.Reflection.MethodInfo m = _late ? lc.lateUpdate : lc.update;
                if (m != null)
                {
                    Messages.Call(c, m, null);
                }
            }
        }

        private static void RunDestroys()
        {
            for (int i = s_timedDestroy.Count - 1; i >= 0; i--)
            {
                // The 1e-4 tolerance lets a delayed Destroy whose time falls on a frame boundary
                // run in that frame, despite float rounding of Time.time.
                if (Time.time >= s_timedDestroy[i].Value - 1e-4f)
                {
                    s_pendingDestroy.Add(s_timedDestroy[i].Key);
                    s_timedDestroy.RemoveAt(i);
                }
            }
            Object[] pending = s_pendingDestroy.ToArray();
            s_pendingDestroy.Clear();
            foreach (Object o in pending)
            {
                DestroyNow(o);
            }
            s_components.RemoveAll(c => c.m_destroyed);
        }
        #endregion

        #region Reset
        public static void Reset()
        {
            s_defer = 0;
            s_rootsBeforeBuild = null;
            for (int pass = 0; pass < 3 && s_roots.Count > 0; pass++)
            {
                foreach (GameObject go in s_roots.ToArray())
                {
                    try
                    {
                        DestroyNow(go);
                    }
                    catch (Exception e)
                    {
                        Messages.LogException(e);
                    }
                }
            }
            // Whatever the game made while being torn down goes without its messages.
            foreach (GameObject root in s_roots)
            {
                List<GameObject> tree = new List<GameObject>();
                Collect(root, tree);
                foreach (GameObject g in tree)
                {
                    g.m_destroyed = true;
                    foreach (Component c in g.m_components)
                    {
                        c.m_destroyed = true;
                    }
                }
            }
            s_roots.Clear();
            s_components.Clear();
            s_pendingStart.Clear();
            s_pendingDestroy.Clear();
            s_timedDestroy.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Resources.Clear();
            Camera.s_cameras.Clear();
            Scenes.Clear();
            SceneManager.Clear();
            Time.Clear();
            Frame = 0;
            PlayerPrefs.ClearMemory();
            Screen.Clear();
            Input.Clear();
            Application.Clear();
            QualitySettings.Clear();
            RenderTexture.Clear();
            HedgehogTeam.EasyTouch.EasyTouch.Clear();
            Social.Clear();
        }
        #endregion

        #region Registry of live objects
        internal static void RegisterRoot(GameObject _go)
        {
            if (!_go.m_dormant && !_go.m_destroyed && !s_roots.Contains(_go))
            {
                s_roots.Add(_go);
            }
        }

        internal static void Register(Component _c)
        {
            if (_c is Transform)
            {
                return;
            }
            s_components.Add(_c);
            s_pendingStart.Add(_c);
        }

        // Turns a dormant tree (a fresh copy) into live scene objects, without running its life cycle yet.
        internal static void MakeLive(GameObject _go)
        {
            _go.m_dormant = false;
            foreach (Component c in _go.m_components)
            {
                Register(c);
            }
            foreach (Transform child in _go.m_transform.m_children)
            {
                MakeLive(child.m_gameObject);
            }
            if (_go.m_transform.m_parent is null)
            {
                RegisterRoot(_go);
            }
        }

        internal static List<GameObject> AllLiveObjects()
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject root in s_roots.ToArray())
            {
                Collect(root, result);
            }
            return result;
        }

        private static void Collect(GameObject _go, List<GameObject> _result)
        {
            if (_go.m_destroyed)
            {
                return;
            }
            _result.Add(_go);
            foreach (Transform child in _go.m_transform.m_children)
            {
                Collect(child.m_gameObject, _result);
            }
        }

        internal static IEnumerable<Object> FindLive(Type _type, bool _firstOnly)
        {
            foreach (GameObject go in AllLiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (_type.IsInstanceOfType(go))
                {
                    yield return go;
                    if (_firstOnly)
                    {
                        yield break;
                    }
                }
                foreach (Component c in go.m_components.ToArray())
                {
                    if (!c.m_destroyed && _type.IsInstanceOfType(c))
                    {
                        yield return c;
                        if (_firstOnly)
                        {
                            yield break;
                        }
                    }
                }
            }
        }
        #endregion

        #region Components and life cycle
        internal static Component AddComponent(GameObject _go, Type _type, bool _lifeCycle)
        {
            // A null or destroyed object gives null here, while Unity throws when AddComponent is
            // called on a destroyed GameObject.
            if (_go == null || _go.m_destroyed)
            {
                return null;
            }
            if (_type == null || !typeof(Component).IsAssignableFrom(_type))
            {
                Debug.LogError("AddComponent asking for invalid type " + _type);
                return null;
            }
            if (_type == typeof(Transform))
            {
                return _go.m_transform;
            }
            if (typeof(RectTransform).IsAssignableFrom(_type))
            {
                return Transform.MakeRect(_go);
            }
            // Unity refuses abstract component types. Here the type Placeholders.Concrete returns
            // is added in its place, and only a null result is logged as an error.
            if (_type.IsAbstract)
            {
                Type concrete = Placeholders.Concrete(_type);
                if (concrete == null)
                {
                    Debug.LogError("Cannot add component of abstract type " + _type.Name);
                    return null;
                }
                _type = concrete;
            }
            if (Attribute.IsDefined(_type, typeof(DisallowMultipleComponent), true) && _go.GetComponent(_type) != null)
            {
                Debug.LogWarning("Can't add component '" + _type.Name + "' to " + _go.name + " because such a component is already added to the game object!");
                return null;
            }
            foreach (RequireComponent req in _type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && t != _type && _go.GetComponent(t) == null)
                    {
                        AddComponent(_go, t, _lifeCycle);
                    }
                }
            }
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(_type, true);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                Messages.LogException(e.InnerException ?? e);
                return null;
            }
            c.m_gameObject = _go;
            _go.m_components.Add(c);
            if (!_go.m_dormant)
            {
                Register(c);
                // While a scene build is deferred (s_defer > 0), Awake and OnEnable are not run
                // here. EndDefer runs them later through ActivateTree. Unity runs Awake as each
                // object loads.
                if (_lifeCycle && s_defer == 0 && _go.activeInHierarchy)
                {
                    Wake(c);
                    Enable(c);
                }
            }
            return c;
        }

        internal static void Wake(Component _c)
        {
            if (_c.m_awoken || _c.m_destroyed)
            {
                return;
            }
            _c.m_awoken = true;
            Placeholders.Fill(_c);
            Messages.LifeCycle lc = Messages.Of(_c.GetType());
            if (lc.awake != null)
            {
                Messages.Call(_c, lc.awake, null);
            }
        }

        internal static void Enable(Component _c)
        {
            if (_c.m_enableCalled || _c.m_destroyed || !_c.EnabledFlag || !_c.m_gameObject.activeInHierarchy)
            {
                return;
            }
            if (!_c.m_awoken)
            {
                Wake(_c);
                if (_c.m_destroyed || !_c.EnabledFlag || !_c.m_gameObject.activeInHierarchy)
                {
                    return;
                }
            }
            _c.m_enableCalled = true;
            Messages.LifeCycle lc = Messages.Of(_c.GetType());
            if (lc.onEnable != null)
            {
                Messages.Call(_c, lc.onEnable, null);
            }
        }

        internal static void Disable(Component _c)
        {
            if (!_c.m_enableCalled)
            {
                return;
            }
            _c.m_enableCalled = false;
            Messages.LifeCycle lc = Messages.Of(_c.GetType());
            if (lc.onDisable != null)
            {
                Messages.Call(_c, lc.onDisable, null);
            }
        }

        internal static void OnEnabledChanged(Behaviour _b)
        {
            if (_b.m_gameObject is null || _b.m_gameObject.m_dormant || _b.m_destroyed || (s_defer > 0 && !_b.m_awoken))
            {
                return;
            }
            if (_b.m_enabled)
            {
                Enable(_b);
            }
            else
            {
                Disable(_b);
            }
        }

        // Awake (first time) then OnEnable for every component of an object that became active, parents first.
        internal static void ActivateTree(GameObject _go)
        {
            if (s_defer > 0 || !_go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in _go.m_components.ToArray())
            {
                if (c.m_destroyed || c is Transform)
                {
                    continue;
                }
                Wake(c);
                if (!_go.activeInHierarchy)
                {
                    return;
                }
                Enable(c);
            }
            foreach (Transform child in _go.m_transform.m_children.ToArray())
            {
                ActivateTree(child.m_gameObject);
            }
        }

        internal static void DeactivateTree(GameObject _go)
        {
            DeactivateTree(_go, true);
        }

        private static void DeactivateTree(GameObject _go, bool _isTop)
        {
            if (!_isTop && !_go.m_activeSelf)
            {
                return;
            }
            foreach (Component c in _go.m_components.ToArray())
            {
                Disable(c);
            }
            Coroutines.StopAllOn(_go);
            foreach (Transform child in _go.m_transform.m_children.ToArray())
            {
                DeactivateTree(child.m_gameObject, false);
            }
        }

        private static HashSet<GameObject> s_rootsBeforeBuild;

        // A scene build: Awake/OnEnable wait until the builder has set every field.
        internal static void BeginDefer()
        {
            if (s_defer++ == 0)
            {
                s_rootsBeforeBuild = new HashSet<GameObject>(s_roots);
            }
        }

        // Runs the deferred Awake/OnEnable of everything built; the built objects' placeholders first, inactive ones too.
        internal static void EndDefer()
        {
            s_defer--;
            if (s_defer == 0)
            {
                foreach (GameObject root in s_roots.ToArray())
                {
                    if (!root.m_destroyed && !s_rootsBeforeBuild.Contains(root))
                    {
                        Placeholders.FillTree(root);
                    }
                }
                s_rootsBeforeBuild = null;
                foreach (GameObject root in s_roots.ToArray())
                {
                    if (!root.m_destroyed)
                    {
                        ActivateTree(root);
                    }
                }
            }
        }
        #endregion

        #region Destroy
        internal static void ScheduleDestroy(Object _obj, float _delay)
        {
            if (_delay > 0f)
            {
                s_timedDestroy.Add(new KeyValuePair<Object, float>(_obj, Time.time + _delay));
            }
            else if (!s_pendingDestroy.Contains(_obj))
            {
                s_pendingDestroy.Add(_obj);
            }
        }

        internal static void DestroyNow(Object _obj)
        {
            if (!Object.IsAlive(_obj))
            {
                return;
            }
            if (_obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (_obj is Transform t)
            {
                Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            }
            else if (_obj is Component c)
            {
                DestroyComponent(c);
            }
            else
            {
                _obj.m_destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject _go)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(_go, tree);
            if (!_go.m_dormant)
            {
                if (_go.activeInHierarchy)
                {
                    foreach (GameObject g in tree)
                    {
                        foreach (Component c in g.m_components.ToArray())
                        {
                            Disable(c);
                        }
                    }
                }
                foreach (GameObject g in tree)
                {
                    Coroutines.StopAllOn(g);
                    foreach (Component c in g.m_components.ToArray())
                    {
                        CallOnDestroy(c);
                    }
                }
            }
            Transform parent = _go.m_transform.m_parent;
            if (parent is not null)
            {
                parent.m_children.Remove(_go.m_transform);
                _go.m_transform.m_parent = null;
            }
            s_roots.Remove(_go);
            foreach (GameObject g in tree)
            {
                g.m_destroyed = true;
                foreach (Component c in g.m_components)
                {
                    c.m_destroyed = true;
                }
            }
        }

        private static void CallOnDestroy(Component _c)
        {
            if (_c is MonoBehaviour mb)
            {
                Invokes.Cancel(mb, null);
            }
            if (!_c.m_awoken || _c.m_destroyed)
            {
                return;
            }
            Messages.LifeCycle lc = Messages.Of(_c.GetType());
            if (lc.onDestroy != null)
            {
                Messages.Call(_c, lc.onDestroy, null);
            }
        }

        private static void DestroyComponent(Component _c)
        {
            Disable(_c);
            if (_c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
            }
            CallOnDestroy(_c);
            _c.m_destroyed = true;
            if (_c.m_gameObject is not null)
            {
                _c.m_gameObject.m_components.Remove(_c);
            }
        }
        #endregion
    }
}
