/*
 * Drives one shop item tile. MvvmCross bindings mirror the view model's sprite, texture, lock
 * state and select command, and weak subscriptions send colour, scroll and texture changes to
 * handlers. A texture change only sets a flag. Update checks that flag each frame and, once the
 * image has loaded, resizes the texture, sprite and collider. It wraps that work in the view
 * model's start and finish commands, so the parent UITable repositions only after the last pending
 * load.
 */
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using UnityEngine;

namespace Assets.Project.Views.UI
{
    public class ElementView : BaseCollectionViewCell<ElementViewModel>
    {
        public UISprite Sprite;
        public UIButton Button;
        public UISprite WhitewashSprite;
        public UILabel DisplayTextLabel;
        public Color TextLabelDefaultColor;
        public Color TextLabelSelectedColor;
        public UISprite LockSprite;
        public GameObject LockedGroup;
        public UITexture Texture;
        public UILabel LockLabel;
        /// <summary>
        /// Target height in pixels for the loaded texture; the width follows the picture's aspect
        /// ratio.
        /// </summary>
        public int Height;

        /// <summary>
        /// Set on every TextureName change and cleared after Update resizes, so each change causes
        /// exactly one resize.
        /// </summary>
        private bool _IsTextureChanged;

        protected override void Awake()
        {
            base.Awake();
            // Binding waits until the cell has a view model, since everything inside reads
            // ViewModel directly.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<ElementView, ElementViewModel>();
                set.Bind(Sprite).To(vm => vm.SpriteName);
                set.Bind(Texture).To(vm => vm.TextureName);
                set.Bind(WhitewashSprite.gameObject).For("active").To(vm => vm.IsLocked);
                set.Bind(LockSprite.gameObject).For("active").To(vm => vm.IsLocked);
                if (LockedGroup != null)
                {
                    // The Not converter hides the locked group while the user data reports
                    // IsCheating; the lock label is bound only when that group exists.
                    set.Bind(LockedGroup).For("active").To(vm => vm.UserDataService.UserData.IsCheating).WithConversion(Converters.Not);
                    if (LockLabel != null)
                    {
                        set.Bind(LockLabel).To(vm => vm.LockText);
                    }
                }
                set.Bind(Button).To(vm => vm.OnSelectCommand);
                // Read once at bind time rather than bound, so a later SpriteName change does not
                // reach the button's normal sprite.
                Button.normalSprite = ViewModel.SpriteName;
                if (DisplayTextLabel != null)
                {
                    set.Bind(DisplayTextLabel).To(vm => vm.DisplayText);
                    Sprite.color = TextLabelDefaultColor;
                    if (Texture != null)
                    {
                        Texture.color = TextLabelDefaultColor;
                    }
                }
                // Handing the subscriptions to AddDisposable ties their lifetime to the cell.
                AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ChangedColor, (s, e) => OnColorChanged()));
                AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.OnScroll, (s, e) => OnScroll()));
                AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.TextureName, (s, e) => OnTextureChanged()));
                set.Apply();
                // Called once after Apply so the first texture is sized even if TextureName never
                // changes again.
                OnTextureChanged();
                if (ViewModel.ChangedColor)
                {
                    OnColorChanged();
                }
            });
        }

        private void OnTextureChanged()
        {
            _IsTextureChanged = true;
            if (!string.IsNullOrEmpty(ViewModel.TextureName))
            {
                // With a texture name, the button tints its own GameObject on hover and press.
                Button.tweenTarget = Button.gameObject;
            }
        }

        void Update()
        {
            // the texture may arrive in any frame, so resize once it is there
            if (_IsTextureChanged && Texture != null && Texture.mainTexture != null)
            {
                // Runs only once the image is present; this start command is paired with the
                // finish command queued below.
                ViewModel.ActionStartCommand.Execute(null);

                // Native size first, then a fixed height with the width kept to the picture's
                // ratio. For example, a 200x100 image with Height 150 becomes 300x150.
                Texture.keepAspectRatio = UIWidget.AspectRatioSource.Free;
                Texture.MakePixelPerfect();
                Texture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                Texture.height = Height;
                Texture.MarkAsChanged();

                // set the clickable area
                Sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
                // The sprite and box collider take the texture's size so the whole picture is
                // tappable.
                Sprite.width = Texture.width;
                Sprite.height = Texture.height;
                Sprite.MarkAsChanged();
                var boc = Button.gameObject.GetComponent<BoxCollider>();
                if (boc != null)
                {
                    boc.size = new Vector3(Texture.width, Texture.height, boc.size.z);
                }

                _IsTextureChanged = false;

                // Queued rather than run inline, so the finish command and the table reposition
                // happen on a later main-thread pass.
                EvdaFen.Threading.UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
                {
                    // Unity's overloaded null check catches a tile destroyed before the queued
                    // callback runs.
                    if (this != null && gameObject != null && ViewModel != null)
                    {
                        ViewModel.ActionFinishCommand.Execute(null);
                        // If we arent loading any other images, reposition the UITable
                        if (ViewModel.ActionCount == 0)
                        {
                            var table = GetComponentInParent<UITable>();
                            if (table != null)
                            {
                                table.Reposition();
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// NGUI sends OnPress on press and release; only tiles with a text label change colour.
        /// </summary>
        public void OnPress(bool isPressed)
        {
            if (DisplayTextLabel != null)
            {
                if (isPressed)
                {
                    DisplayTextLabel.color = TextLabelSelectedColor;
                    Sprite.color = TextLabelSelectedColor;
                    if (Texture != null)
                    {
                        Texture.color = TextLabelSelectedColor;
                    }
                }
                else
                {
                    DisplayTextLabel.color = TextLabelDefaultColor;
                    Sprite.color = TextLabelDefaultColor;
                    if (Texture != null)
                    {
                        Texture.color = TextLabelDefaultColor;
                    }
                }
            }
        }

        /// <summary>
        /// The view model's colour goes to every button state, so hovering or pressing does not
        /// tint the tile back.
        /// </summary>
        public void OnColorChanged()
        {
            Sprite.color = ViewModel.Color;
            if (Texture != null)
            {
                Texture.color = ViewModel.Color;
            }
            Button.pressed = ViewModel.Color;
            Button.hover = ViewModel.Color;
            Button.defaultColor = ViewModel.Color;
        }

        public void OnScroll()
        {
            // Scrolling happens only inside a clipped panel.
            UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);


            if (panel != null && panel.clipping != UIDrawCall.Clipping.None)
            {
                Vector3 startingPosition = transform.position;
                // The negated panel-space position is the panel offset that brings the tile to the
                // panel origin; half the sprite width is added on x.
                Vector3 pos = -panel.cachedTransform.InverseTransformPoint(startingPosition);

                Vector3 finalPosition = new Vector3(pos.x + Sprite.width / 2, pos.y, pos.z);
                UIScrollView sv = panel.GetComponent<UIScrollView>();

                if (!sv.canMoveHorizontally)
                {
                    Vector3 a = panel.cachedTransform.localPosition;
                    finalPosition.x = a.x;
                }
                if (!sv.canMoveVertically)
                {
                    finalPosition.y = panel.cachedTransform.localPosition.y;
                }

                // Springs with strength 6, then restricts the scroll view to its content bounds
                // once the motion ends.
                SpringPanel.Begin(panel.cachedGameObject, finalPosition, 6f).onFinished = () =>
                {
                    var scrollview = panel.gameObject.GetComponent<UIScrollView>();
					scrollview.RestrictWithinBounds(true, scrollview.canMoveHorizontally, scrollview.canMoveVertically);
                };
            }
        }

        void autoScroll()
        {
        }
    }
}
