// Stand-in for Unity's Resources: assets read from <AppContext.BaseDirectory>/Resources/<path>.json.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance;
            var key = path + "|" + type.FullName;
            if (Cache.TryGetValue(key, out var hit) && hit) return hit;
            // Unlike Unity, which loads assets built into the player, this fills only
            // ScriptableObject and Component types, from a JSON file; other types ignore it.
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            var name = Path.GetFileName(path);
            Object asset;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                asset = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            }
            else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name);
                Host.MakePrefab(go);
                asset = type == typeof(GameObject) ? go : go.AddComponent(type);
                if (asset is Component) JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            }
            else asset = (Object)Host.New(type);
            asset.name = name;
            return Cache[key] = asset;
        }
    }
}
