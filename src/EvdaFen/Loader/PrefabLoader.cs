// Loads a prefab (a shop, its environment, a props set) by asset name and keeps one loader per
// identifier (the bundle, e.g. "Shop01") and asset name, so the shop code can unload what it loaded.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EvdaFen.Loader
{
    public class PrefabLoader
    {
        private static readonly Dictionary<string, PrefabLoader> _Loaders = new Dictionary<string, PrefabLoader>();

        public string Identifier { get; private set; }
        public string AssetName { get; private set; }
        public GameObject Prefab { get; private set; }

        private PrefabLoader(string identifier, string assetName)
        {
            Identifier = identifier;
            AssetName = assetName;
        }

        public static PrefabLoader GetOrCreate(string identifier, string assetName)
        {
            PrefabLoader loader;
            if (!_Loaders.TryGetValue(identifier + "/" + assetName, out loader))
            {
                loader = new PrefabLoader(identifier, assetName);
                _Loaders.Add(identifier + "/" + assetName, loader);
            }
            return loader;
        }

        /// <summary>
        /// Loads the prefab (a coroutine the caller steps). Prefab stays null when the asset is
        /// missing. The flag asks for a load without waiting frames; both load at once here.
        /// </summary>
        public IEnumerator Load(bool immediate)
        {
            if (Prefab == null)
            {
                Prefab = Resources.Load(AssetName) as GameObject;
            }
            yield break;
        }

        public void Unload()
        {
            Prefab = null;
        }

        /// <summary>Unloads this prefab and forgets the loader.</summary>
        public void UnloadAll()
        {
            Unload();
            _Loaders.Remove(Identifier + "/" + AssetName);
        }
    }
}
