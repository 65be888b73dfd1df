// Stand-in for UnityEngine.Events (Unity engine absent): UnityEvent listeners that really fire.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Listeners live only in a plain list that Invoke walks over a copy; unlike Unity, there are
    /// no persistent listeners, and UnityEvent&lt;T0&gt; has no RemoveListener.
    /// </summary>
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void RemoveListener(UnityAction call) => _listeners.Remove(call);
        public override void RemoveAllListeners() => _listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction listener in _listeners.ToArray())
                listener();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);
        public override void RemoveAllListeners() => _listeners.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in _listeners.ToArray())
                listener(arg0);
        }
    }
}
