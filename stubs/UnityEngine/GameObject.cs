// Stand-in for UnityEngine.GameObject (Unity engine absent): components, activity, scene membership, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal int _sceneHandle;
        internal bool _blankPrefab;

        public GameObject(string name = "New Game Object", params Type[] components)
            : this(name, Engine.ActiveSceneHandle, components)
        {
        }

        internal GameObject(string name, int sceneHandle, params Type[] components)
        {
            this.name = name;
            _sceneHandle = sceneHandle;
            Engine.GameObjects.Add(this);
            Engine.Attach(this, typeof(Transform));
            foreach (Type type in components)
                AddComponent(type);
        }

        public Transform transform => (Transform)_components[0];

        public GameObject gameObject => this;

        public int layer { get; set; }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy =>
            !_destroyed && _activeSelf && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);

        internal bool IsInScene => transform.root.gameObject._sceneHandle != 0;

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            _activeSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            Component component = Engine.Attach(this, componentType);
            Placeholders.Fill(component);
            Engine.Refresh(this);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        /// <summary>
        /// A missing component falls back to whatever Placeholders.Supply gives, whereas Unity
        /// returns null.
        /// </summary>
        public Component GetComponent(Type type) => FindComponent(type) ?? Placeholders.Supply(this, type);

        internal Component FindComponent(Type type) => _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));

        public T[] GetComponents<T>() =>
            _components.Where(c => !c._destroyed && c is T).Cast<T>().ToArray();

        /// <summary>
        /// With no match this also returns what Placeholders.Supply gives, where Unity returns
        /// null.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : (T)(object)Placeholders.Supply(this, typeof(T));
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            CollectInChildren(this, includeInactive, result);
            return result.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            result.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform._children)
                CollectInChildren(child.gameObject, includeInactive, result);
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            bool fromRoot = name.StartsWith("/");
            if (fromRoot)
                path = path.Skip(1).ToArray();
            foreach (GameObject go in Engine.GameObjects.ToArray())
            {
                if (go._destroyed || !go.IsInScene || !go.activeInHierarchy || go.name != path[path.Length - 1])
                    continue;
                Transform t = go.transform;
                int i = path.Length - 2;
                for (; i >= 0 && t._parent != null && t._parent.name == path[i]; i--)
                    t = t._parent;
                if (i < 0 && (!fromRoot || t._parent == null))
                    return go;
            }
            return null;
        }
    }
}
