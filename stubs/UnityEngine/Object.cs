// Stand-in for UnityEngine.Object (Unity engine absent): identity, destroyed-is-null, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each object gets its id from a static counter, and a destroyed object counts as null in ==,
    /// Equals and the bool conversion. Destroy only marks it and queues it on Engine.DestroyQueue,
    /// as in Unity, where the object lives until the end of the frame; the Instantiate overloads
    /// and the Find methods rely on Cloner and Engine.FindLiveObjects.
    /// </summary>
    public class Object
    {
        private static int _nextInstanceId;
        internal int _instanceId = ++_nextInstanceId;
        internal bool _destroyed;
        internal bool _destroyQueued;
        private string _name = "";

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => _name;
        internal virtual void SetName(string value) => _name = value ?? "";

        internal Object ShallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy._instanceId = ++_nextInstanceId;
            copy._destroyQueued = false;
            return copy;
        }

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && _destroyed;
        public override int GetHashCode() => _instanceId;
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj._destroyQueued)
                return;
            obj._destroyQueued = true;
            Engine.DestroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!IsNull(go))
                go.transform.root.gameObject._sceneHandle = Engine.DontDestroySceneHandle;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in Engine.FindLiveObjects(typeof(T)))
                return (T)o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (Object o in Engine.FindLiveObjects(typeof(T)))
                result.Add((T)o);
            return result.ToArray();
        }

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object =>
            (T)Cloner.Clone(original, parent, worldPositionStays, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object =>
            (T)Cloner.Clone(original, parent, true, (position, rotation));
    }
}
