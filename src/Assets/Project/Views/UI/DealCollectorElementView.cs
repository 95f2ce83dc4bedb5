/*
 * Displays one page of a deal collector as a collection cell: four deal slots and a reward area,
 * each switching between an empty placeholder and a filled container. Awake defers its setup until
 * the view model is available. It then binds each slot's widgets to the matching index of the view
 * model's Deal, SpecialDealTexture and SpecialDealName lists and to the slot's commands, applies
 * the bindings, and sets the background and stamp once. The view model's OnScroll event drives
 * OnScroll, which springs the enclosing scroll panel so this page lands at the panel origin on the
 * axes that can scroll. Stamp animates a shrinking tick with a sound for the first stamp flag that
 * is set, and after the bottom-right tick it chains the reward tick.
 */
using System.Linq.Expressions;
using UnityEngine;
using Cirrious.MvvmCross.Binding.BindingContext;
using DealCollectorConverters = Converters;
using DG.Tweening;

namespace Assets.Project.Views.UI
{
    public class DealCollectorElementView : BaseCollectionViewCell<DealCollectorElementViewModel>
    {
        public UITexture DealCollectorBG;
        public GameObject HeaderLineContainer;

        /// <summary>
        /// The four slot groups follow one pattern: slot N reads index N-1 of the view model lists,
        /// so Top Left is index 0 and Bottom Right is index 3.
        /// </summary>
        [Header("Top Left")]
        public GameObject EmptySlot1;
        public GameObject Container1;
        public UITexture SpecialDealIcon1;
        public UILabel SpecialDealNameLabel1;
        public UIButton BtnEmpty1;
        public UIButton BtnDeal1;
        public UISprite TopLeftStampTick;

        [Header("Top Right")]
        public GameObject EmptySlot2;
        public GameObject Container2;
        public UITexture SpecialDealIcon2;
        public UILabel SpecialDealNameLabel2;
        public UIButton BtnEmpty2;
        public UIButton BtnDeal2;
        public UISprite TopRightStampTick;

        [Header("Bottom Left")]
        public GameObject EmptySlot3;
        public GameObject Container3;
        public UITexture SpecialDealIcon3;
        public UILabel SpecialDealNameLabel3;
        public UIButton BtnEmpty3;
        public UIButton BtnDeal3;
        public UISprite BottomLeftStampTick;

        [Header("Bottom Right")]
        public GameObject EmptySlot4;
        public GameObject Container4;
        public UITexture SpecialDealIcon4;
        public UILabel SpecialDealNameLabel4;
        public UIButton BtnEmpty4;
        public UIButton BtnDeal4;
        public UISprite BottomRightStampTick;

        [Header("Deal Reward Empty")]
        public GameObject DealRewardEmptySlot;
        public UILabel ShowDealLabel;
        public UIButton BtnRewardEmpty;

        /// <summary>
        /// DealRewardEmptySlot and DealRewardContainer are bound to IsLockedPage and to its
        /// inverse, so one of them is active at a time.
        /// </summary>
        [Header("Deal Reward Container")]
        public GameObject DealRewardContainer;
        public UITexture DealRewardIcon;
        public GameObject UnlockDealLabelContainer;
        public UILabel UnlockDealLabel;
        public UILabel UnlockDealLabelShadow;
        public GameObject OutLineContainer;
        public UIButton BtnRewardDeal;
        public UISprite DealRewardStampTick;

        /// <summary>
        /// Finds the nearest parent UIPanel and does nothing when there is none or when it does not
        /// clip, since an unclipped panel has nothing to scroll.
        /// </summary>
        public void OnScroll()
        {
                UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
                if (panel != null)
                {
                    if (panel.clipping == UIDrawCall.Clipping.None)
                    {
                        return;
                    }
                    UIScrollView scrollView = panel.GetComponent<UIScrollView>();
                    Vector3 offset = transform.position;
                    // The negated position of this cell in panel space is the panel offset that
                    // puts the cell at the panel origin, e.g. a cell at local (400, 0, 0) gives a
                    // target of (-400, 0, 0).
                    Vector3 relative = -panel.cachedTransform.InverseTransformPoint(offset);
                    // On an axis the scroll view cannot move, the panel's current coordinate is
                    // kept so the spring moves along the scrollable axis alone.
                    if (scrollView.canMoveHorizontally == false)
                    {
                        Vector3 original = panel.cachedTransform.localPosition;
                        relative.x = original.x;
                    }
                    if (scrollView.canMoveVertically == false)
                    {
                        relative.y = panel.cachedTransform.localPosition.y;
                    }
                    Vector3 constrained = new Vector3(relative.x, relative.y, relative.z);
                    // Springs the panel toward the target at strength 12. When it finishes,
                    // RestrictWithinBounds pulls the panel back inside the content bounds if the
                    // target went past the edge.
                    SpringPanel.Begin(panel.cachedGameObject, constrained, 12f).onFinished = delegate ()
                    {
                        UIScrollView sc = panel.gameObject.GetComponent<UIScrollView>();
                        sc.RestrictWithinBounds(true, sc.canMoveHorizontally, sc.canMoveVertically);

                        Debug.Log("Enable Page: " + ViewModel.PageNumber);
                    };
                }
        }

        /// <summary>
        /// Picks a background texture from Resources by the view model's colour mode. Any other
        /// mode leaves the current texture as it is. Awake calls this once, so a later mode change
        /// shows only if it is called again.
        /// </summary>
        public void BackgroundOnChange()
        {
            if (ViewModel.DealCollectorBGTextureMode == DealCollectorElementViewModel.DealCollectorBGColor.blue)
            {
                DealCollectorBG.mainTexture = Resources.Load("new_bg_blue") as Texture;
            }
            else if (ViewModel.DealCollectorBGTextureMode == DealCollectorElementViewModel.DealCollectorBGColor.green)
            {
                DealCollectorBG.mainTexture = Resources.Load("new_bg_green") as Texture;
            }
            else if (ViewModel.DealCollectorBGTextureMode == DealCollectorElementViewModel.DealCollectorBGColor.pink)
            {
                DealCollectorBG.mainTexture = Resources.Load("new_bg_pink") as Texture;
            }
            else if (ViewModel.DealCollectorBGTextureMode == DealCollectorElementViewModel.DealCollectorBGColor.yellow)
            {
                DealCollectorBG.mainTexture = Resources.Load("new_bg_yellow") as Texture;
            }
        }

        /// <summary>
        /// Checks the flags in the order top left, top right, bottom left, bottom right, and
        /// animates only the first one that is true. Each tick starts at scale 3 and tweens to 1
        /// over one second.
        /// </summary>
        public void Stamp()
        {
            if (ViewModel.ShowTopLeftStamp)
            {
                TopLeftStampTick.transform.localScale = new Vector3(3, 3, 3);
                TopLeftStampTick.transform.DOScale(new Vector3(1, 1, 1), 1);
                GameController.Instance.SoundService.PlaySoundEffect("StampEffect", false);
            } else if (ViewModel.ShowTopRightStamp)
            {
                TopRightStampTick.transform.localScale = new Vector3(3, 3, 3);
                TopRightStampTick.transform.DOScale(new Vector3(1, 1, 1), 1);
                GameController.Instance.SoundService.PlaySoundEffect("StampEffect", false);
            } else if (ViewModel.ShowBottomLeftStamp)
            {
                BottomLeftStampTick.transform.localScale = new Vector3(3, 3, 3);
                BottomLeftStampTick.transform.DOScale(new Vector3(1, 1, 1), 1);
                GameController.Instance.SoundService.PlaySoundEffect("StampEffect", false);
            } else if (ViewModel.ShowBottomRightStamp)
            {
                // For the bottom-right stamp, the sequence first shrinks that tick. Its callback
                // then shows the reward tick, shrinks it the same way, and plays a second stamp
                // sound.
                var seq = DOTween.Sequence();
                seq.Append(BottomRightStampTick.transform.DOScale(new Vector3(1, 1, 1), 1));
                seq.AppendCallback(() =>
                {
                    DealRewardStampTick.enabled = true;
                    DealRewardStampTick.transform.DOScale(new Vector3(1, 1, 1), 1);
                    GameController.Instance.SoundService.PlaySoundEffect("StampEffect", false);
                });
                // The reward tick is hidden and pre-scaled to 3 before the sequence plays, so it
                // appears full size only once the bottom-right tick has landed.
                DealRewardStampTick.enabled = false;
                BottomRightStampTick.transform.localScale = new Vector3(3, 3, 3);
                DealRewardStampTick.transform.localScale = new Vector3(3, 3, 3);
                GameController.Instance.SoundService.PlaySoundEffect("StampEffect", false);
                seq.Play();
            }
        }

        /// <summary>
        /// DelayBind runs the block once the binding context has its data, so ViewModel can be read
        /// inside it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            this.DelayBind(() =>
            {
                // The header line is shown only while the first deal slot holds a deal.
                var set = this.CreateBindingSet<DealCollectorElementView, DealCollectorElementViewModel>();
                //Container
                set.Bind(HeaderLineContainer).For(v => v.active).To(vm => vm.Deal[0]).WithConversion(Converters.NotNull);

                set.Bind(EmptySlot1).For(v => v.active).To(vm => vm.Deal[0]).WithConversion(Converters.IsNull);
                set.Bind(Container1).For(v => v.active).To(vm => vm.Deal[0]).WithConversion(Converters.NotNull);
                set.Bind(SpecialDealIcon1).To(vm => vm.SpecialDealTexture[0]);
                set.Bind(SpecialDealNameLabel1).To(vm => vm.SpecialDealName[0]);
                // All four empty-slot buttons share EmptySlotCommand, while each filled slot's
                // button has its own DealCommand.
                set.Bind(BtnEmpty1).To(vm => vm.EmptySlotCommand);
                set.Bind(BtnDeal1).To(vm => vm.DealCommand1);

                set.Bind(EmptySlot2).For(v => v.active).To(vm => vm.Deal[1]).WithConversion(Converters.IsNull);
                set.Bind(Container2).For(v => v.active).To(vm => vm.Deal[1]).WithConversion(Converters.NotNull);
                set.Bind(SpecialDealIcon2).To(vm => vm.SpecialDealTexture[1]);
                set.Bind(SpecialDealNameLabel2).To(vm => vm.SpecialDealName[1]);
                set.Bind(BtnEmpty2).To(vm => vm.EmptySlotCommand);
                set.Bind(BtnDeal2).To(vm => vm.DealCommand2);

                set.Bind(EmptySlot3).For(v => v.active).To(vm => vm.Deal[2]).WithConversion(Converters.IsNull);
                set.Bind(Container3).For(v => v.active).To(vm => vm.Deal[2]).WithConversion(Converters.NotNull);
                set.Bind(SpecialDealIcon3).To(vm => vm.SpecialDealTexture[2]);
                set.Bind(SpecialDealNameLabel3).To(vm => vm.SpecialDealName[2]);
                set.Bind(BtnEmpty3).To(vm => vm.EmptySlotCommand);
                set.Bind(BtnDeal3).To(vm => vm.DealCommand3);

                set.Bind(EmptySlot4).For(v => v.active).To(vm => vm.Deal[3]).WithConversion(Converters.IsNull);
                set.Bind(Container4).For(v => v.active).To(vm => vm.Deal[3]).WithConversion(Converters.NotNull);
                set.Bind(SpecialDealIcon4).To(vm => vm.SpecialDealTexture[3]);
                set.Bind(SpecialDealNameLabel4).To(vm => vm.SpecialDealName[3]);
                set.Bind(BtnEmpty4).To(vm => vm.EmptySlotCommand);
                set.Bind(BtnDeal4).To(vm => vm.DealCommand4);

                //Deal Reward
                set.Bind(DealRewardEmptySlot).For(v => v.active).To(vm => vm.IsLockedPage);
                set.Bind(DealRewardContainer).For(v => v.active).To(vm => vm.IsLockedPage).WithConversion(Converters.Not);
                set.Bind(ShowDealLabel).To(vm => vm.ToShowDealRewardText);
                set.Bind(DealRewardIcon).To(vm => vm.DealRewardThumbnail);
                // The unlock label container is bound to the inverse of IsDealRewardUnlocked, and
                // the outline container to the value itself, so the label shows before unlock and
                // the outline after.
                set.Bind(UnlockDealLabelContainer).To(vm => vm.IsDealRewardUnlocked).WithConversion(Converters.Not);
                set.Bind(UnlockDealLabel).To(vm => vm.ToUnlockDealRewardText);
                set.Bind(UnlockDealLabelShadow).To(vm => vm.ToUnlockDealRewardText);

                set.Bind(OutLineContainer).To(vm => vm.IsDealRewardUnlocked);
                set.Bind(BtnRewardDeal).To(vm => vm.DealRewardCommand);

                // WeakSubscribe keeps the view model from holding a strong reference to this view.
                // AddDisposable ties the subscription to the view's lifetime.
                this.AddDisposable(ViewModel.WeakSubscribe(() => this.ViewModel.OnScroll, (s, e) => OnScroll()));

                set.Apply();

                // Background and stamp are not bindings. They read the view model once, here,
                // after the bindings are applied.
                BackgroundOnChange();
                Stamp();
            });
        }
    }
}
