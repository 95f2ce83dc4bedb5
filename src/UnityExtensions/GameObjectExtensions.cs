using UnityEngine;

namespace UnityExtensions
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Puts the object and every object below it on the layer, so a camera that renders only
        /// that layer sees the whole model.
        /// </summary>
        public static void SetLayerRecursively(this GameObject gameObject, int layer)
        {
            gameObject.layer = layer;
            foreach (Transform child in gameObject.transform)
            {
                SetLayerRecursively(child.gameObject, layer);
            }
        }
    }
}
