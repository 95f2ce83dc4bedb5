// Loads the characters' efa assets (the component GameController.Init adds).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SellaZo.Services
{
    public class AssetEfaService : MonoBehaviour
    {
        private readonly Dictionary<string, UnityEngine.Object> _loaded = new Dictionary<string, UnityEngine.Object>();

        /// <summary>The efa package of an animation asset: 12 gives "3DPackages/Animation/animation.12.efa".</summary>
        public static string GetAnimationPath(int animationAssetId)
        {
            return string.Format("3DPackages/Animation/animation.{0}.efa", animationAssetId);
        }

        /// <summary>
        /// Loads each preload asset now and remembers the lazy ones for later; a preload asset
        /// that cannot be found is handed to onMissingFile. Calls back when done.
        /// </summary>
        public void PreloadEfa(List<string> preload, List<string> lazyload, Action<bool> callback, Action<string> onMissingFile)
        {
            bool success = true;
            foreach (string fileName in preload)
            {
                UnityEngine.Object asset = Resources.Load(fileName);
                if (asset == null)
                {
                    success = false;
                    if (onMissingFile != null)
                    {
                        onMissingFile(fileName);
                    }
                    continue;
                }
                _loaded[fileName] = asset;
            }
            foreach (string fileName in lazyload)
            {
                if (!_loaded.ContainsKey(fileName))
                {
                    _loaded[fileName] = null;
                }
            }
            if (callback != null)
            {
                callback(success);
            }
        }
    }
}
