/*
 * A collection cell that shows a brand tile. Once its view model arrives, it binds the tile
 * sprite, a whitewash overlay that shows while the brand is disabled, and the button's select
 * command.
 */
using UnityEngine;
using Cirrious.MvvmCross.Binding.BindingContext;

namespace Assets.Project.Views.UI
{
    public class BrandElementView : BaseCollectionViewCell<BrandElementViewModel>
    {
        public UISprite Sprite;
        public UIButton Button;
        public UISprite WhiteWashSprite;

        public BrandElementView()
        {
        }

        public new BrandElementViewModel ViewModel
        {
            get { return (BrandElementViewModel) base.ViewModel; }
            set { base.ViewModel = value; }
        }

        protected override void Awake()
        {
            base.Awake();
			
            this.DelayBind(() =>
            {
                GameController.Instance.Log("BrandElementView");
                var set = this.CreateBindingSet<BrandElementView, BrandElementViewModel>();
				set.Bind(Sprite).To(vm => vm.SpriteName);
                set.Bind(WhiteWashSprite.gameObject).For("active").To(vm => vm.IsDisabled);
                set.Bind(Button).To(vm => vm.SelectBrandCommand);
                set.Apply();
				
				// This is assigned once rather than bound, so the button's idle-state sprite keeps
				// the SpriteName read when binding ran, while later changes reach only Sprite.
				Button.normalSprite = ViewModel.SpriteName;
            });
        }
    }
}
