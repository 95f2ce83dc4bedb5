/*
 * Colors a sprite according to its element view model's IsShowing flag and recolors it whenever
 * that flag changes, giving a light grey when showing and a dark grey otherwise.
 */
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using UnityEngine;

namespace Assets.Project.Views.UI
{
    public class DealCollectorIndicatorView : BaseCollectionViewCell<DealCollectorElementViewModel>
    {
        public UISprite Indicator;


        protected override void Awake()
        {
            base.Awake();
            // DelayBind runs this only once a ViewModel has been assigned. AddDisposable ties the
            // weak subscription to the view's lifetime so it is released along with the view.
            this.DelayBind(() => {

                var set = this.CreateBindingSet<DealCollectorIndicatorView, DealCollectorElementViewModel>();
                AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.IsShowing, (s, e) => OnSelectedChange()));
                set.Apply();
                // The subscription fires only on later changes, so the color is set once here for
                // the initial state.
                OnSelectedChange();
            });
        }

       public void OnSelectedChange()
        {
            if (ViewModel.IsShowing)
            {
                Indicator.color = new Color(181/255.0f, 181/255.0f, 181/255.0f);
            }
            else
            {
                Indicator.color = new Color(32/255.0f, 32/255.0f, 32/255.0f);
            }
        }
    }
}
