// Stand-in for the Unity player loop (Unity engine absent): object registry, messages, destroy queue and EngineLoop driver.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal const int DontDestroySceneHandle = -1;
        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> PendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Object> DestroyQueue = new List<Object>();
        internal static int RefreshSuspended;
        private static readonly Dictionary<(Type, string, int), MethodInfo> _messages = new Dictionary<(Type, string, int), MethodInfo>();

        internal static int ActiveSceneHandle => SceneManager.CreationSceneHandle;

        internal static Component Attach(GameObject go, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException($"AddComponent: '{type.Name}' is not a concrete Component type.");
            if (typeof(Transform).IsAssignableFrom(type) && go._components.Count > 0)
                return ReplaceTransform(go, type);
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (go.FindComponent(require.RequiredType) == null)
                    go.AddComponent(require.RequiredType);
            }
            return Create(go, type);
        }

        internal static Component Create(GameObject go, Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component._gameObject = go;
            go._components.Add(component);
            if (component is MonoBehaviour behaviour)
                Behaviours.Add(behaviour);
            return component;
        }

        private static Transform ReplaceTransform(GameObject go, Type type)
        {
            Transform old = go.transform;
            if (type.IsInstanceOfType(old))
                return old;
            var created = (Transform)Activator.CreateInstance(type, true);
            created._gameObject = go;
            created.CopyFrom(old);
            created._parent = old._parent;
            if (old._parent != null)
                old._parent._children[old._parent._children.IndexOf(old)] = created;
            foreach (Transform child in old._children)
            {
                child._parent = created;
                created._children.Add(child);
            }
            go._components[0] = created;
            old._destroyed = true;
            return created;
        }

        internal static void Refresh(GameObject go)
        {
            if (RefreshSuspended > 0 || go._destroyed)
                return;
            foreach (Component component in go._components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour._destroyed)
                    RefreshBehaviour(behaviour);
            }
            foreach (Transform child in go.transform._children.ToArray())
                Refresh(child.gameObject);
        }

        private static bool IsLive(MonoBehaviour b) =>
            !b._destroyed && !b._gameObject._destroyed && b._gameObject.activeInHierarchy && b._gameObject.IsInScene;

        private static void RefreshBehaviour(MonoBehaviour b)
        {
            if (IsLive(b) && !b._awoken)
            {
                b._awoken = true;
                Send(b, "Awake");
            }
            bool shouldBeEnabled = IsLive(b) && b._enabled;
            if (shouldBeEnabled && !b._enabledState)
            {
                b._enabledState = true;
                if (!b._started && !PendingStart.Contains(b))
                    PendingStart.Add(b);
                Send(b, "OnEnable");
            }
            else if (!shouldBeEnabled && b._enabledState)
            {
                b._enabledState = false;
                Send(b, "OnDisable");
            }
            if (!IsLive(b))
                StopCoroutines(b);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (c.Owner == (object)owner)
                    c.Stop();
            }
        }

        internal static object Send(object target, string message, params object[] args)
        {
            MethodInfo method = FindMessage(target.GetType(), message, args.Length);
            if (method == null)
                return null;
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static MethodInfo FindMessage(Type type, string message, int argumentCount)
        {
            var key = (type, message, argumentCount);
            if (_messages.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && !m.IsGenericMethodDefinition && m.GetParameters().Length == argumentCount);
                if (found != null)
                    break;
            }
            _messages[key] = found;
            return found;
        }

        internal static IEnumerable<Object> FindLiveObjects(Type type)
        {
            foreach (GameObject go in GameObjects.ToArray())
            {
                if (go._destroyed || !go.IsInScene || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (Component c in go._components.ToArray())
                {
                    if (!c._destroyed && type.IsInstanceOfType(c))
                        yield return c;
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
                return;
            switch (obj)
            {
                case GameObject go:
                    go.transform._parent?._children.Remove(go.transform);
                    DestroyTree(go);
                    break;
                case Transform _:
                    obj._destroyQueued = false;
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component component:
                    DestroyComponent(component);
                    component._gameObject._components.Remove(component);
                    break;
                case ScriptableObject _:
                    Send(obj, "OnDisable");
                    Send(obj, "OnDestroy");
                    obj._destroyed = true;
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour b)
            {
                if (b._enabledState)
                {
                    b._enabledState = false;
                    Send(b, "OnDisable");
                }
                StopCoroutines(b);
                if (b._awoken)
                    Send(b, "OnDestroy");
            }
            component._destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component component in go._components.ToArray())
                DestroyComponent(component);
            foreach (Transform child in go.transform._children.ToArray())
                DestroyTree(child.gameObject);
            go._destroyed = true;
        }

        internal static void Compact()
        {
            GameObjects.RemoveAll(g => g._destroyed);
            Behaviours.RemoveAll(b => b._destroyed);
            PendingStart.RemoveAll(b => b._destroyed);
        }

        internal static void ProcessDestroyQueue()
        {
            while (DestroyQueue.Count > 0)
            {
                Object[] batch = DestroyQueue.ToArray();
                DestroyQueue.Clear();
                foreach (Object obj in batch)
                    DestroyNow(obj);
            }
            Compact();
        }

        internal static void RunStarts()
        {
            while (true)
            {
                MonoBehaviour[] batch = PendingStart.Where(b => !b._destroyed && IsLive(b) && b._enabled).ToArray();
                if (batch.Length == 0)
                    return;
                foreach (MonoBehaviour b in batch)
                {
                    PendingStart.Remove(b);
                    if (b._started || !IsLive(b) || !b._enabled)
                        continue;
                    b._started = true;
                    if (Send(b, "Start") is IEnumerator routine)
                        b.StartCoroutine(routine);
                }
            }
        }

        internal static void SendToStarted(string message)
        {
            foreach (MonoBehaviour b in Behaviours.ToArray())
            {
                if (b._started && b._enabled && IsLive(b))
                    Send(b, message);
            }
        }

        internal static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (endOfFrame ? c.AtEndOfFrame && !c.Done : c.Ready)
                    c.Resume();
            }
        }

        internal static void Clear()
        {
            foreach (GameObject go in GameObjects.ToArray())
            {
                if (!go._destroyed && go.transform._parent == null)
                    DestroyNow(go);
            }
            foreach (Object obj in DestroyQueue.ToArray())
                DestroyNow(obj);
            DestroyQueue.Clear();
            GameObjects.Clear();
            Behaviours.Clear();
            PendingStart.Clear();
            Coroutines.Clear();
            RefreshSuspended = 0;
        }
    }

    public static class EngineLoop
    {
        public static float FrameTime { get; set; } = 1f / 60f;

        public static bool IsQuitting { get; internal set; }

        /// <summary>
        /// One call is one frame; unlike Unity's player loop, no FixedUpdate, physics, OnGUI or
        /// rendering step runs here.
        /// </summary>
        public static void Step()
        {
            Application.isPlaying = true;
            Time.frameCount++;
            if (Time.frameCount > 1)
                Time.time += FrameTime;
            // deltaTime is always the fixed FrameTime, and time grows by it from the second frame
            // on, whereas Unity measures real elapsed time.
            Time.deltaTime = FrameTime;
            Input.BeginFrame();
            SceneManager.ProcessPendingLoads();
            Engine.RunStarts();
            Engine.SendToStarted("Update");
            Engine.ResumeCoroutines(false);
            Engine.SendToStarted("LateUpdate");
            Engine.ResumeCoroutines(true);
            Engine.ProcessDestroyQueue();
        }

        public static int Run(int maxFrames)
        {
            int frames = 0;
            while (!IsQuitting && (maxFrames <= 0 || frames < maxFrames))
            {
                Step();
                frames++;
            }
            if (IsQuitting)
                PlayerPrefs.Save();
            Application.isPlaying = false;
            return frames;
        }

        public static void Reset()
        {
            Engine.Clear();
            Placeholders.Clear();
            SceneManager.ResetScenes();
            EventSystem.current = null;
            Input.Clear();
            PlayerPrefs.Forget();
            Social.ReportedProgress.Clear();
            GooglePlayGames.PlayGamesPlatform.Instance.SetStepsCalls.Clear();
            Time.frameCount = 0;
            Time.time = 0f;
            Time.deltaTime = 0f;
            IsQuitting = false;
            Application.isPlaying = false;
        }
    }
}
