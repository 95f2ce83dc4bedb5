/*
 * Pans the shop camera to a piece of furniture: PanToNearestFurniture flies to the placed one
 * among the given nearest to where the camera looks now.
 */
using System.Collections.Generic;
using System.Linq;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.Services
{
    public class PanToTargetCameraController : MonoBehaviour
    {
        private static PanToTargetCameraController _instance;

        /// <summary>
        /// Creates a GameObject carrying this component on first use when none exists; AddComponent
        /// runs Awake at once, which stores the same component.
        /// </summary>
        public static PanToTargetCameraController Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new GameObject("PanToTargetCameraController").AddComponent<PanToTargetCameraController>();
                return _instance;
            }
        }

        /// <summary>
        /// A component placed in a scene takes over Instance when it awakes, replacing any earlier
        /// one.
        /// </summary>
        void Awake()
        {
            _instance = this;
        }

        public void PanToNearestFurniture(IEnumerable<OmgFurniture> furnitures)
        {
            var camera = EvdaFen.Simulation.CameraController.Instance;
            if (camera == null)
                return;

            // Materialised once so the Contains test below does not re-enumerate the caller's
            // sequence.
            var targets = furnitures.ToList();
            var views = GameController.Instance.FurnitureService.FurnitureViewList
                .Where(x => x != null && targets.Contains(x.FurnitureNew));

            FurnitureView nearest = null;
            float best = float.MaxValue;
            foreach (var view in views)
            {
                // Squared distance keeps the same order without a square root: views 3 and 4 units
                // away compare as 9 and 16; the strict test keeps the earlier view on a tie.
                float distance = (view.transform.position - camera.IdealPosition).sqrMagnitude;
                if (distance < best)
                {
                    best = distance;
                    nearest = view;
                }
            }

            if (nearest != null)
                camera.FlyTo(nearest.transform.position);
        }
    }
}
