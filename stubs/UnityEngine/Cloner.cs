// Stand-in for Unity's Instantiate (Unity engine absent): clones a GameObject hierarchy and remaps inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, (Vector3 position, Quaternion rotation)? pose)
        {
            if (Object.IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
                return CloneAsset(original);

            var map = new Dictionary<Object, Object>();
            GameObject clone;
            Engine.RefreshSuspended++;
            try
            {
                int sceneHandle = parent != null ? parent.root.gameObject._sceneHandle : Engine.ActiveSceneHandle;
                clone = CloneTree(source, map, sceneHandle);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component component && !(component is Transform))
                        CopyFields(component, pair.Value, map);
                }
                clone.name = source.name + "(Clone)";
                Transform t = clone.transform;
                if (parent != null)
                {
                    t._parent = parent;
                    parent._children.Add(t);
                }
                if (pose.HasValue)
                {
                    t.position = pose.Value.position;
                    t.rotation = pose.Value.rotation;
                }
                else if (parent == null || worldPositionStays)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
            }
            finally
            {
                Engine.RefreshSuspended--;
            }
            Engine.Refresh(clone);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, int sceneHandle)
        {
            var clone = new GameObject(source.name, sceneHandle);
            if (source.transform is RectTransform)
                Engine.Attach(clone, typeof(RectTransform));
            clone._activeSelf = source._activeSelf;
            clone._blankPrefab = source._blankPrefab;
            clone.layer = source.layer;
            clone.transform.CopyFrom(source.transform);
            map[source] = clone;
            map[source.transform] = clone.transform;
            for (int i = 1; i < source._components.Count; i++)
            {
                Component component = source._components[i];
                if (component._destroyed)
                    continue;
                Component copy = Engine.Create(clone, component.GetType());
                if (component is Behaviour behaviour)
                    ((Behaviour)copy)._enabled = behaviour._enabled;
                map[component] = copy;
            }
            foreach (Transform child in source.transform._children)
            {
                GameObject childClone = CloneTree(child.gameObject, map, 0);
                childClone.transform._parent = clone.transform;
                clone.transform._children.Add(childClone.transform);
            }
            return clone;
        }

        private static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is ScriptableObject)
            {
                copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, null);
            }
            else
            {
                // Other assets are copied memberwise, so reference fields such as a Texture2D's
                // pixel array stay shared with the original, where Unity's Instantiate gives the
                // copy its own data.
                copy = original.ShallowCopy();
            }
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject)
                Engine.Send(copy, "OnEnable");
            return copy;
        }

        private static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); !Placeholders.IsEngineBase(t); t = t.BaseType)
            {
                bool builtIn = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // UnityEvent fields keep the new component's own initial value, whereas
                    // Unity's Instantiate copies their persistent listeners.
                    if (typeof(UnityEventBase).IsAssignableFrom(field.FieldType) || !(builtIn || Placeholders.IsSerialized(field)))
                        continue;
                    field.SetValue(target, CopyValue(field.GetValue(source), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map != null && map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                        listCopy.Add(CopyValue(item, map));
                    return listCopy;
                // Reference values other than Objects, arrays and List<T>, such as instances of
                // serializable classes, are shared with the original, while Unity's Instantiate
                // gives the clone its own copies.
                default:
                    return value;
            }
        }
    }
}
