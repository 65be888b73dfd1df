// Stand-in for UnityEngine.ScriptableObject (Unity engine absent): data assets, filled from shipped JSON when present.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = Construct(type);
            Initialize(instance);
            return instance;
        }

        internal static ScriptableObject Construct(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            // The name is set to the type's name here. Unity leaves a ScriptableObject made by
            // CreateInstance with an empty name.
            instance.name = type.Name;
            return instance;
        }

        internal static void Initialize(ScriptableObject instance, string dataFile = null)
        {
            if (dataFile != null)
                SerializedJson.Populate(System.IO.File.ReadAllText(dataFile), instance);
            Placeholders.Fill(instance);
            // Only OnEnable is sent. Unity also calls Awake on a new ScriptableObject before
            // OnEnable.
            Engine.Send(instance, "OnEnable");
        }
    }
}
