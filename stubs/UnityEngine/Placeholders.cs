// Stand-in for Unity's scene/prefab deserialization (Unity engine absent): blank placeholders for serialized references;
// a view's tab toggles (fields named *Toggle) share one ToggleGroup, as its scene would set.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        private const int MaxDepth = 7;
        private static readonly Dictionary<object, Object> _shared = new Dictionary<object, Object>();

        internal static void Clear() => _shared.Clear();

        internal static bool IsEngineBase(Type t) =>
            t == null || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) ||
            t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || typeof(Transform).IsAssignableFrom(t);

        internal static bool IsSerialized(FieldInfo field) =>
            !field.IsStatic && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false) &&
            (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && CanSerialize(field.FieldType, true);

        private static bool CanSerialize(Type t, bool allowCollection)
        {
            if (t.IsArray)
                return allowCollection && t.GetArrayRank() == 1 && CanSerialize(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return allowCollection && CanSerialize(t.GetGenericArguments()[0], false);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.Assembly == typeof(Object).Assembly)
                return t.IsValueType;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface &&
                   !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
        }

        internal static void Fill(Object owner)
        {
            FillFields(owner, owner, 0);
            GroupTabs(owner as Component);
        }

        private static void GroupTabs(Component owner)
        {
            var tabs = new List<UI.Toggle>();
            for (Type t = owner?.GetType(); !IsEngineBase(t) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field) && field.Name.EndsWith("Toggle") && field.GetValue(owner) is UI.Toggle toggle && toggle.group == null)
                        tabs.Add(toggle);
                }
            }
            if (tabs.Count < 2)
                return;
            // Unity adds no ToggleGroup by itself; here two or more serialized toggles whose names
            // end in Toggle and that have no group get one new group on the owner's GameObject.
            var group = owner.gameObject.AddComponent<UI.ToggleGroup>();
            tabs.ForEach(toggle => toggle.group = group);
        }

        private static void FillFields(Object owner, object instance, int depth)
        {
            for (Type t = instance.GetType(); !IsEngineBase(t) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(field) || field.FieldType.IsValueType || field.GetValue(instance) != null)
                        continue;
                    try
                    {
                        object value = Make(owner, field, field.FieldType, field.Name, depth);
                        if (value != null)
                            field.SetValue(instance, value);
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning($"No placeholder for {t.Name}.{field.Name}: {e.GetBaseException().Message}");
                    }
                }
            }
        }

        private static object Make(Object owner, FieldInfo field, Type type, string name, int depth)
        {
            if (type.IsArray)
                return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Activator.CreateInstance(type);
            if (typeof(Object).IsAssignableFrom(type))
                return type.IsAbstract ? null : ForObject(owner, field, type, name);
            // Nested plain classes stop at depth 7 here, while Unity's serializer goes down to a
            // depth of 10.
            if (depth >= MaxDepth || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            object plain = Activator.CreateInstance(type, true);
            FillFields(owner, plain, depth + 1);
            return plain;
        }

        private static Object ForObject(Object owner, FieldInfo field, Type type, string name)
        {
            if (type == typeof(GameObject))
            {
                // A GameObject field on a component becomes a new child of that component unless
                // its name ends in Prefab. Such a prefab field gets one blank GameObject that is
                // shared by every owner of that field, where Unity would hold the object the scene
                // assigned.
                if (owner is Component component && !IsPrefabName(name))
                    return BuiltInChild(component.gameObject, typeof(Transform), name).gameObject;
                return Shared(field, () => new GameObject(name, 0) { _blankPrefab = true }, null);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return Shared(type, () => ScriptableObject.Construct(type), so => ScriptableObject.Initialize((ScriptableObject)so, Resources.FindDataFile(type.Name)));
            if (!typeof(Component).IsAssignableFrom(type))
                return BlankAsset(type, name);
            if (type == typeof(MonoBehaviour) || type == typeof(Behaviour) || type == typeof(Component))
                return null;
            if (!IsBuiltInWidget(type) && !IsViewPart(owner as Component, type, name))
                return Shared(type, () => Engine.Attach(new GameObject(type.Name, 0, IsUiView(type) ? new[] { typeof(RectTransform) } : Type.EmptyTypes), type), Fill);
            return BuiltInChild((owner as Component)?.gameObject, type, name);
        }

        private static bool IsViewPart(Component owner, Type type, string name)
        {
            if (owner == null || IsPrefabName(name))
                return false;
            for (Transform t = owner.transform; t != null; t = t.parent)
            {
                if (t.gameObject.FindComponent(type) != null)
                    return false;
            }
            List<Type> parts = ComponentFieldTypes(owner.GetType());
            return parts.Exists(IsBuiltInWidget) || parts.Count > 0 && parts.TrueForAll(p => ComponentFieldTypes(p).Exists(IsBuiltInWidget));
        }

        private static bool IsUiView(Type type) => ComponentFieldTypes(type).Exists(typeof(EventSystems.UIBehaviour).IsAssignableFrom);

        private static List<Type> ComponentFieldTypes(Type type)
        {
            var types = new List<Type>();
            for (Type t = type; !IsEngineBase(t) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field) && typeof(Component).IsAssignableFrom(field.FieldType) && !typeof(Transform).IsAssignableFrom(field.FieldType))
                        types.Add(field.FieldType);
                }
            }
            return types;
        }

        private static bool IsPrefabName(string name) => name.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase);

        private static bool IsBuiltInWidget(Type type)
        {
            while (type.Assembly != typeof(Object).Assembly)
                type = type.BaseType;
            return type != typeof(MonoBehaviour) && type != typeof(EventSystems.UIBehaviour);
        }

        private static Object BlankAsset(Type type, string name)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        internal static Component Supply(GameObject go, Type type) =>
            go._blankPrefab && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !IsEngineBase(type)
                ? go.AddComponent(type) : null;

        private static Object Shared(object key, Func<Object> create, Action<Object> initialize)
        {
            if (_shared.TryGetValue(key, out Object existing) && !Object.IsNull(existing))
                return existing;
            Object created = create();
            _shared[key] = created;
            initialize?.Invoke(created);
            return created;
        }

        private static Component BuiltInChild(GameObject owner, Type type, string name)
        {
            GameObject holder, child;
            int scene = owner == null ? 0 : owner.transform.root.gameObject._sceneHandle;
            Engine.RefreshSuspended++;
            try
            {
                holder = child = new GameObject(name, scene, typeof(RectTransform));
                if (owner != null)
                {
                    SetParent(holder, owner);
                    child = new GameObject(name, scene, typeof(RectTransform));
                    SetParent(child, holder);
                }
                child._blankPrefab = true;
                Component component = Engine.Attach(child, type);
                if (component is Animator animator)
                    animator.runtimeAnimatorController = new RuntimeAnimatorController { name = name };
                if (component is Renderer renderer)
                    renderer.sharedMaterial = new Material((Shader)null) { name = name };
                Fill(component);
            }
            finally
            {
                Engine.RefreshSuspended--;
            }
            Engine.Refresh(holder);
            return child.FindComponent(type);
        }

        private static void SetParent(GameObject child, GameObject parent)
        {
            child.transform._parent = parent.transform;
            parent.transform._children.Add(child.transform);
        }
    }
}
