// Stand-in for UnityEngine.Resources and asset bundles (Unity engine absent): reads the files shipped under Resources/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] _textExtensions = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };

        private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => LoadAll<T>(path, false).FirstOrDefault();

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll<T>(path, true);

        private static T[] LoadAll<T>(string path, bool folder)
        {
            var result = new List<T>();
            string full = Path.Combine(Root, path);
            string directory = Path.GetDirectoryName(full);
            IEnumerable<string> files = Enumerable.Empty<string>();
            if (folder && Directory.Exists(full))
                files = Directory.GetFiles(full, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal);
            else if (Directory.Exists(directory))
                files = Directory.GetFiles(directory, Path.GetFileName(full) + ".*").OrderBy(f => f, StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (LoadFile(file, typeof(T)) is T asset)
                    result.Add(asset);
            }
            return result.ToArray();
        }

        private static Object LoadFile(string file, Type type)
        {
            string extension = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            bool text = _textExtensions.Contains(extension);
            if (extension == ".meta")
                return null;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (extension != ".json" || type.IsAbstract)
                    return null;
                ScriptableObject so = ScriptableObject.Construct(type);
                so.name = name;
                ScriptableObject.Initialize(so, file);
                return so;
            }
            if (type == typeof(TextAsset) || (type == typeof(Object) && text))
                return text ? new TextAsset(File.ReadAllBytes(file)) { name = name } : null;
            // Prefabs and components give null here, while Unity's Resources.Load returns the
            // GameObject or component stored in a prefab.
            if (text || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type.IsAbstract ||
                type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            // Other asset types come back as blank instances named after the file, with none of
            // the file's contents read.
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        /// <summary>
        /// Unloads nothing and returns an operation that is already done, unlike Unity, which frees
        /// unreferenced assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };

        internal static string FindDataFile(string typeName)
        {
            if (!Directory.Exists(Root))
                return null;
            return Directory.GetFiles(Root, typeName + ".json", SearchOption.AllDirectories)
                .OrderBy(f => f.Length).ThenBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }
    }

    internal static class SerializedJson
    {
        private class UnityFieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object) && !Placeholders.IsEngineBase(t); t = t.BaseType)
                {
                    members.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => Placeholders.IsSerialized(f) && (!typeof(Object).IsAssignableFrom(ElementType(f.FieldType)) || typeof(Component).IsAssignableFrom(ElementType(f.FieldType)))));
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }

            private static Type ElementType(Type t) =>
                t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : t;
        }

        private class PrefabConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Component).IsAssignableFrom(objectType);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var json = JToken.Load(reader) as JObject;
                string typeName = (string)json?["$prefab"];
                if (typeName == null)
                    return existingValue;
                json.Remove("$prefab");
                Type type = objectType.Assembly.GetTypes().First(t => t.Name == typeName && objectType.IsAssignableFrom(t));
                Component prefab = new GameObject(typeName, 0).AddComponent(type);
                serializer.Populate(json.CreateReader(), prefab);
                return prefab;
            }

            public override bool CanWrite => false;

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
        }

        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new PrefabConverter() }
        };

        internal static void Populate(string json, object target) => JsonConvert.PopulateObject(json, target, _settings);
    }

    public class AssetBundle : Object
    {
        /// <summary>
        /// Opens no file; the bundle only carries the file name as its name.
        /// </summary>
        public static AssetBundle LoadFromFile(string path) => new AssetBundle { name = Path.GetFileName(path) };

        /// <summary>
        /// Only the name AssetBundleManifest with that type gives an object, an empty manifest;
        /// Unity would read any named asset from the bundle.
        /// </summary>
        public T LoadAsset<T>(string name) where T : Object =>
            typeof(T) == typeof(AssetBundleManifest) && name == "AssetBundleManifest" ? (T)(Object)new AssetBundleManifest() : null;
    }

    public class AssetBundleManifest : Object
    {
        /// <summary>
        /// Always empty here; Unity lists the bundle names recorded in the manifest.
        /// </summary>
        public string[] GetAllAssetBundles() => Array.Empty<string>();
    }
}
