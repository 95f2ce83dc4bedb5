// The scene object of a placed piece of furniture. It registers itself with FurnitureService
// (through GameController) while it is alive. It knows whether it hangs on a wall, the piece
// attached onto it, its popover's view model, and for a mannequin the character model it dresses.
// While decorating, a tap picks it to move and a drag carries it.
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using EvdaFen.Efa;
using SellaZo.Services;
using UnityEngine;

namespace SellaZo.Models.DB
{
    public class FurnitureView : MonoBehaviour
    {
        /// <summary>Listeners of a change of a view (Unity's UnityEvent with one argument).</summary>
        public class FurnitureViewEvent
        {
            private readonly List<Action<FurnitureView>> _listeners = new List<Action<FurnitureView>>();

            public void AddListener(Action<FurnitureView> call) { _listeners.Add(call); }
            public void RemoveListener(Action<FurnitureView> call) { _listeners.Remove(call); }
            public void Invoke(FurnitureView view) { foreach (var listener in _listeners.ToList()) listener(view); }
        }

        /// <summary>The placed furniture this object shows.</summary>
        public OmgFurniture FurnitureNew;

        /// <summary>The furniture's model, the child that is scaled and hidden in dress-up.</summary>
        public Transform ArtModel;

        /// <summary>The view model of the piece's popover and edit panel.</summary>
        public FurnitureViewModel ViewModel;

        /// <summary>Raised when the piece is hung on a wall or taken off it.</summary>
        public FurnitureViewEvent WallAttachedToChanged = new FurnitureViewEvent();

        private FurnitureController _furnitureController;
        private GridController _gridController;
        private CharacterComponent _mannequinComponent;

        public UserFurniture UserFurniture
        {
            get { return FurnitureNew != null ? FurnitureNew.UserFurniture : null; }
        }

        /// <summary>Whether the piece hangs on a wall (wall pieces turn with the wall, not by the player).</summary>
        public bool WallAttachedTo
        {
            get { return UserFurniture != null && UserFurniture.IsWallAttachedTo; }
            set
            {
                if (UserFurniture == null || UserFurniture.IsWallAttachedTo == value)
                {
                    return;
                }
                UserFurniture.IsWallAttachedTo = value;
                WallAttachedToChanged.Invoke(this);
            }
        }

        /// <summary>The scene object of the piece attached onto this one; null for none.</summary>
        public FurnitureView Attachment
        {
            get
            {
                if (FurnitureNew == null || FurnitureNew.AttachmentId == 0 || GameController.Instance == null || GameController.Instance.FurnitureService == null)
                {
                    return null;
                }
                return GameController.Instance.FurnitureService.GetFurnitureView(FurnitureNew.AttachmentId);
            }
        }

        /// <summary>The piece's behaviour on the scene (its materials).</summary>
        public FurnitureController FurnitureController
        {
            get { return _furnitureController ?? (_furnitureController = GetComponent<FurnitureController>() ?? gameObject.AddComponent<FurnitureController>()); }
        }

        /// <summary>The piece's place on the shop's grid.</summary>
        public GridController GridController
        {
            get { return _gridController ?? (_gridController = GetComponent<GridController>() ?? gameObject.AddComponent<GridController>()); }
        }

        /// <summary>For a mannequin, the character model it wears the outfit on; null for other furniture.</summary>
        public CharacterComponent MannequinComponent
        {
            get
            {
                if (_mannequinComponent == null && FurnitureNew != null && FurnitureNew.FurnitureTypeId == (int)FurnitureType.TypeIds.mannequin)
                {
                    var model = new GameObject("Mannequin");
                    model.transform.SetParent(ArtModel != null ? ArtModel : transform, false);
                    _mannequinComponent = model.AddComponent<CharacterComponent>();
                }
                return _mannequinComponent;
            }
        }

        /// <summary>
        /// A tap on a placed piece (NGUI's OnClick): while decorating it picks the piece to move: the
        /// furniture list goes to its move mode, which shows the piece's edit view (rotate, colours,
        /// put away, place), and a piece being built is given up; in the Normal state it selects the
        /// piece, which shows its info.
        /// </summary>
        void OnClick()
        {
            GameController controller = GameController.Instance;
            if (controller == null || FurnitureNew == null || FurnitureNew.IsPlaceHolder || !controller.FurnitureService.CanSelectFurniture)
            {
                return;
            }
            if (!controller.IsDecorateTabOpen)
            {
                if (ViewModel != null && ViewModel.Parent.Mode == FurnitureCollectionViewMode.Normal)
                {
                    ViewModel.Parent.SelectedItem = ViewModel;
                }
                return;
            }
            controller.FurnitureService.RemoveAllPlaceHolder();
            Mvx.Resolve<IMvxMessenger>().Publish(FurnitureCollectionViewChangeModeMessage.ChangeToMoveMode(this, FurnitureNew));
        }

        /// <summary>
        /// Dragging the piece being moved or built carries it over the floor (a centimetre of the
        /// finger's move is a square); on release it settles whole squares from where it stood and
        /// its place is kept.
        /// </summary>
        void OnDrag(DragGesture gesture)
        {
            if (ViewModel == null || ViewModel.Parent.SelectedItem != ViewModel || (ViewModel.Parent.Mode != FurnitureCollectionViewMode.Move && ViewModel.Parent.Mode != FurnitureCollectionViewMode.Build))
            {
                return;
            }
            transform.position += new Vector3(gesture.DeltaMove.x.Centimeters(), 0, gesture.DeltaMove.y.Centimeters());
            if (gesture.State == GestureRecognitionState.Ended)
            {
                Vector3 position = ViewModel.Position;
                position.x += Mathf.RoundToInt(transform.position.x - position.x);
                position.z += Mathf.RoundToInt(transform.position.z - position.z);
                transform.position = position;
                ViewModel.Position = position;
                ViewModel.SaveFurnitureLocationCommand.Execute(null);
            }
        }

        void Start()
        {
            if (GameController.Instance != null && GameController.Instance.FurnitureService != null)
            {
                GameController.Instance.RegisterFurnitureView(this);
            }
        }

        void OnDestroy()
        {
            if (GameController.Instance != null && GameController.Instance.FurnitureService != null)
            {
                GameController.Instance.UnregisterFurnitureView(this);
            }
        }
    }
}
