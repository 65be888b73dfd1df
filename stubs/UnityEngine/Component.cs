// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine absent): messages run by the EngineLoop.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Component also has tag, CompareTag and SendMessage; this stub has none of them.
    /// </summary>
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;

        internal override string GetName() => _gameObject != null ? _gameObject.name : base.GetName();

        internal override void SetName(string value)
        {
            if (_gameObject != null)
                _gameObject.name = value;
            else
                base.SetName(value);
        }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (_gameObject != null)
                    Engine.Refresh(_gameObject);
            }
        }

        public bool isActiveAndEnabled => _enabled && _gameObject != null && _gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Unity's MonoBehaviour also has Invoke, InvokeRepeating and a string-named StartCoroutine;
    /// this stub runs IEnumerator coroutines only.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;
        internal bool _enabledState;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (_gameObject == null || !_gameObject.activeInHierarchy || !_gameObject.IsInScene)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Engine.Coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => routine?.Stop();

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.Coroutines.ToArray())
            {
                if (c.Owner == this && c.Routine == routine)
                    c.Stop();
            }
        }

        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }
}
