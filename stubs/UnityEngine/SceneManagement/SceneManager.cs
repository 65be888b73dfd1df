// Stand-in for UnityEngine.SceneManagement (Unity engine absent): scenes built by host-registered builders, by build index.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal readonly int Handle;

        internal Scene(int handle, int buildIndex, string name)
        {
            Handle = handle;
            this.buildIndex = buildIndex;
            this.name = name;
        }

        public int buildIndex { get; }
        public string name { get; }

        public GameObject[] GetRootGameObjects()
        {
            int handle = Handle;
            return Engine.GameObjects.Where(g => !g._destroyed && g._sceneHandle == handle && g.transform._parent == null).ToArray();
        }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<int, (string name, Action build)> _registry = new Dictionary<int, (string, Action)>();
        private static readonly List<(AsyncOperation operation, int buildIndex, LoadSceneMode mode)> _pending =
            new List<(AsyncOperation, int, LoadSceneMode)>();
        private static int _nextHandle = 1;
        /// <summary>
        /// The active scene starts with build index -1 and an empty name until the first load. In
        /// Unity, a game starts inside an already loaded scene that has its own index and name.
        /// </summary>
        private static Scene _active = new Scene(1, -1, "");
        private static int? _building;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static int CreationSceneHandle => _building ?? _active.Handle;

        public static void Register(int buildIndex, string name, Action buildScene) => _registry[buildIndex] = (name, buildScene);

        public static Scene GetActiveScene() => _active;

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) =>
            LoadSceneAsync(sceneBuildIndex, mode);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var operation = new AsyncOperation();
            _pending.Add((operation, sceneBuildIndex, mode));
            return operation;
        }

        internal static void ProcessPendingLoads()
        {
            while (_pending.Count > 0)
            {
                (AsyncOperation operation, int buildIndex, LoadSceneMode mode) = _pending[0];
                if (operation.progress < 0.9f)
                    operation.progress = 0.9f;
                if (!operation.allowSceneActivation)
                    return;
                _pending.RemoveAt(0);
                Load(buildIndex, mode);
                operation.progress = 1f;
                operation.isDone = true;
            }
        }

        private static void Load(int buildIndex, LoadSceneMode mode)
        {
            if (!_registry.TryGetValue(buildIndex, out (string name, Action build) entry))
            {
                Debug.LogError($"Scene with build index: {buildIndex} couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Engine.GameObjects.ToArray())
                {
                    if (!go._destroyed && go._sceneHandle > 0 && go.transform._parent == null)
                        Engine.DestroyNow(go);
                }
                Engine.Compact();
            }
            var scene = new Scene(++_nextHandle, buildIndex, entry.name);
            if (mode == LoadSceneMode.Single)
                _active = scene;
            _building = scene.Handle;
            Engine.RefreshSuspended++;
            try
            {
                entry.build?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Engine.RefreshSuspended--;
                _building = null;
            }
            foreach (GameObject root in scene.GetRootGameObjects())
                Engine.Refresh(root);
            try
            {
                sceneLoaded?.Invoke(scene, mode);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void ResetScenes()
        {
            _pending.Clear();
            _active = new Scene(++_nextHandle, -1, "");
        }
    }
}
