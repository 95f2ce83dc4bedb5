// Shows a product close up in the close-up camera (GameController.CloseUpCameraService): it loads
// the product's model and hands it to the scene's CloseUpCameraController.
using System.Collections.Generic;
using System.Linq;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.Services
{
    public class CloseUpCameraService
    {
        private readonly UserDataService _userDataService;
        private readonly AssetEfaService _assetEfaService;

        /// <summary>The models on show, by product id.</summary>
        private readonly Dictionary<int, EfaRootComponent> _shown = new Dictionary<int, EfaRootComponent>();

        public CloseUpCameraService(UserDataService userDataService, AssetEfaService assetEfaService)
        {
            _userDataService = userDataService;
            _assetEfaService = assetEfaService;
        }

        private CloseUpCameraController Controller
        {
            get { return Object.FindObjectOfType<CloseUpCameraController>(); }
        }

        /// <summary>
        /// Shows the product's model at its close-up offset and rotation; it becomes the product
        /// the close-up adjust tool works on (GameController.currentCloseupProduct).
        /// </summary>
        public void ShowAsset(Product product)
        {
            CloseUpCameraController controller = Controller;
            if (product == null || !controller)
            {
                return;
            }
            EfaRootComponent model;
            if (!_shown.TryGetValue(product.ProductId, out model) || !model)
            {
                model = LoadModel(product);
                _shown[product.ProductId] = model;
            }
            GameController.Instance.currentCloseupProduct = product;
            GameController.Instance.currentProductCloseup = product.CloseUpOffset;
            controller.ShowProduct(model, product.CloseUpOffset, Quaternion.Euler(product.CloseUpRotation), Vector3.one);
        }

        /// <summary>Moves a product on show to a new close-up offset (the adjust tool).</summary>
        public void ApplyProductNewSetting(Product product, Vector3 offset)
        {
            EfaRootComponent model;
            CloseUpCameraController controller = Controller;
            if (product == null || !controller || !_shown.TryGetValue(product.ProductId, out model) || !model)
            {
                return;
            }
            controller.ApplyProductNewSetting(model, offset, Quaternion.Euler(product.CloseUpRotation), Vector3.one);
        }

        /// <summary>Takes the product's model off the stage; the camera goes off with the last one.</summary>
        public void HideAsset(int productId)
        {
            EfaRootComponent model;
            if (!_shown.TryGetValue(productId, out model))
            {
                return;
            }
            _shown.Remove(productId);
            CloseUpCameraController controller = Controller;
            if (model)
            {
                if (controller)
                {
                    controller.HideProduct(model);
                }
                Object.Destroy(model.gameObject);
            }
            if (controller && _shown.Count == 0)
            {
                controller.Enabled = false;
            }
        }

        public void HideAll()
        {
            foreach (int productId in _shown.Keys.ToList())
            {
                HideAsset(productId);
            }
        }

        /// <summary>An item shows its template model, a prop its display graphic.</summary>
        private EfaRootComponent LoadModel(Product product)
        {
            string path = null;
            if (product.ItemId > 0)
            {
                Item item = _userDataService.GetItem(product.ItemId);
                if (item != null)
                {
                    path = item.TemplatePackageFileName;
                }
            }
            else
            {
                Props props = _userDataService.GetProps(product.PropsId);
                if (props != null)
                {
                    path = props.DisplayGraphicsResourcePath;
                }
            }
            GameObject prefab = string.IsNullOrEmpty(path) ? null : Resources.Load<GameObject>(path);
            GameObject go = prefab ? (GameObject)Object.Instantiate(prefab) : new GameObject("Product " + product.ProductId);
            EfaRootComponent model = go.GetComponent<EfaRootComponent>();
            if (!model)
            {
                model = go.AddComponent<EfaRootComponent>();
            }
            model.MeshRenderers = go.GetComponentsInChildren<MeshRenderer>(true);
            return model;
        }
    }
}
