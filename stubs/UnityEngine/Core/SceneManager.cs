// Stand-in for Unity's SceneManager (UnityEngine.SceneManagement): scenes are built by the builders in Host.Scenes.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal string m_name;
        internal int m_buildIndex;
        internal bool m_loaded;

        internal Scene(string _name, int _buildIndex, bool _loaded)
        {
            m_name = _name;
            m_buildIndex = _buildIndex;
            m_loaded = _loaded;
        }

        public string name
        {
            get { return m_name ?? ""; }
        }

        public int buildIndex
        {
            get { return m_buildIndex; }
        }

        public bool isLoaded
        {
            get { return m_loaded; }
        }

        /// <summary>
        /// Scenes compare equal here when name and build index match; Unity compares scene handles.
        /// </summary>
        public static bool operator ==(Scene _a, Scene _b)
        {
            return _a.m_name == _b.m_name && _a.m_buildIndex == _b.m_buildIndex;
        }

        public static bool operator !=(Scene _a, Scene _b)
        {
            return !(_a == _b);
        }

        public override bool Equals(object _other)
        {
            return _other is Scene s && s == this;
        }

        public override int GetHashCode()
        {
            return (m_name ?? "").GetHashCode();
        }
    }

    public static class SceneManager
    {
        private sealed class Load
        {
            public string name;
            public int frames;
            public int framesNeeded;
            public AsyncOperation operation;
        }

        private static Scene s_active = new Scene("", -1, true);
        private static List<Load> s_loads = new List<Load>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return s_active;
        }

        #region Loading
        public static void LoadScene(string _sceneName)
        {
            LoadScene(_sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string _sceneName, LoadSceneMode _mode)
        {
            // The mode is ignored: every load replaces the current scene as Single does, so
            // Additive never keeps loaded scenes as it would in Unity.
            Queue(_sceneName, 1);
        }

        public static void LoadScene(int _sceneBuildIndex)
        {
            Queue(NameOf(_sceneBuildIndex), 1);
        }

        public static AsyncOperation LoadSceneAsync(string _sceneName)
        {
            // Async loads here finish after three Host frames at the earliest and one at a time,
            // not after real loading work.
            return Queue(_sceneName, 3);
        }

        public static AsyncOperation LoadSceneAsync(string _sceneName, LoadSceneMode _mode)
        {
            // As in LoadScene, the mode is dropped and the load acts as Single.
            return Queue(_sceneName, 3);
        }

        public static AsyncOperation LoadSceneAsync(int _sceneBuildIndex)
        {
            return Queue(NameOf(_sceneBuildIndex), 3);
        }

        private static string NameOf(int _index)
        {
            int i = 0;
            foreach (string name in Host.Scenes.Keys)
            {
                if (i++ == _index)
                {
                    return name;
                }
            }
            return "#" + _index;
        }

        private static int IndexOf(string _name)
        {
            int i = 0;
            foreach (string name in Host.Scenes.Keys)
            {
                if (name == _name)
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        private static AsyncOperation Queue(string _name, int _frames)
        {
            if (_name == null || !Host.Scenes.ContainsKey(_name))
            {
                Debug.LogError("Scene '" + _name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            Load load = new Load { name = _name, framesNeeded = _frames, operation = new AsyncOperation() };
            s_loads.Add(load);
            return load.operation;
        }

        // Called once per frame by the Host: loads progress over a few frames, one at a time.
        internal static void Tick()
        {
            if (s_loads.Count == 0)
            {
                return;
            }
            Load load = s_loads[0];
            load.frames++;
            AsyncOperation op = load.operation;
            op.m_progress = Math.Min(0.9f, 0.9f * load.frames / load.framesNeeded);
            if (load.frames < load.framesNeeded || !op.allowSceneActivation)
            {
                return;
            }
            s_loads.RemoveAt(0);
            Activate(load.name);
            op.Complete();
        }

        private static void Activate(string _name)
        {
            foreach (GameObject root in Host.s_roots.ToArray())
            {
                if (!root.m_destroyed && !root.m_dontDestroyOnLoad)
                {
                    Host.DestroyNow(root);
                }
            }
            s_active = new Scene(_name, IndexOf(_name), true);
            Host.BeginDefer();
            try
            {
                Host.Scenes[_name]();
            }
            catch (Exception e)
            {
                Messages.LogException(e);
            }
            finally
            {
                Host.EndDefer();
            }
            if (sceneLoaded != null)
            {
                try
                {
                    // Listeners always receive LoadSceneMode.Single, even for loads asked for as
                    // Additive.
                    sceneLoaded(s_active, LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Messages.LogException(e);
                }
            }
        }
        #endregion

        internal static void Clear()
        {
            s_active = new Scene("", -1, true);
            s_loads.Clear();
            sceneLoaded = null;
        }
    }
}
