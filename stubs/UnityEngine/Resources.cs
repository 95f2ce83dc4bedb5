// Stand-in for UnityEngine.Resources: assets are not in the repo, so each path loads as a blank
// placeholder named after the asset (the same object for the same path and type).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        internal static void Clear() { loaded.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            var key = (path, systemTypeInstance);
            if (loaded.TryGetValue(key, out var found) && found) return found;
            // One asset per path: an asset already loaded there answers any type it is.
            found = loaded.Where(l => l.Key.Item1 == path && l.Value && systemTypeInstance.IsInstanceOfType(l.Value)).Select(l => l.Value).FirstOrDefault();
            if (found) return found;
            var assetName = path.Substring(path.LastIndexOf('/') + 1);
            Object asset;
            if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                var go = new GameObject(assetName, false) { isPlaceholder = true, isAsset = true };
                asset = systemTypeInstance.IsAssignableFrom(typeof(GameObject)) ? (Object)go : go.GetComponent(systemTypeInstance);
            }
            else if (systemTypeInstance.IsAssignableFrom(typeof(Texture2D)))
                asset = new Texture2D(2, 2);
            else if (!systemTypeInstance.IsAbstract)
                asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
            else
                return null;
            asset.name = assetName;
            loaded[key] = asset;
            return asset;
        }

        public static void UnloadAsset(Object assetToUnload) { }

        public static void UnloadUnusedAssets() { }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return loaded.Values.OfType<T>().Concat(Object.FindAll(typeof(T), true).Cast<T>()).Distinct().ToArray();
        }
    }
}
