/*
 * Shows a panel of unmet requirements. The panel binds an OK command and a message label, and
 * feeds UnlockList through an MvxCollectionViewSource that creates RequirementNotMetElementView
 * cells. Each cell binds a product name and a thumbnail, and toggles a placeholder sprite from a
 * null check on that thumbnail.
 */
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Binding.Unity.Views;

namespace Assets.Scripts.Mono.Views.UI
{
	public class RequirementNotMetElementView : MvxCollectionViewCell
	{
		public UILabel AssetLabel;
		public UITexture ItemTexture;
		public UISprite HiddenSprite;

        /// <summary>
        /// Hides the base property with a typed one; the cast throws if the cell receives a
        /// different view-model type.
        /// </summary>
        public new RequirementNotMetElementViewModel ViewModel
		{
            get { return (RequirementNotMetElementViewModel)base.ViewModel; }
			set { base.ViewModel = value; }
		}

		protected override void Awake ()
		{
			base.Awake ();

			// DelayBind defers these bindings until the cell gets its data context, which Awake
			// runs before.
			this.DelayBind(() =>
			{
				var bindingSet = this.CreateBindingSet<RequirementNotMetElementView, RequirementNotMetElementViewModel>();
				bindingSet.Bind (AssetLabel).To (vm => vm.ProductName);
				bindingSet.Bind (ItemTexture).To (vm => vm.Thumbnail);
				bindingSet.Bind (HiddenSprite.gameObject).For ("active").To (vm => vm.Thumbnail).WithConversion (Converters.IsNull);

				bindingSet.Apply ();
			});
            
		}
	}
	[MvxUnityView("Views/UI/RequirementNotMetPanelView")]
	public class RequirementNotMetPanelView : BaseCollectionViewController<RequirementNotMetPanelViewModel>
	{
		public UIButton OKButton;
		public UILabel RequirementNotMetMessageLabel;

		#region life cycle

		protected override void ViewDidLoad()
		{
			base.ViewDidLoad();

			var bindingSet = this.CreateBindingSet<RequirementNotMetPanelView, RequirementNotMetPanelViewModel>();

			bindingSet.Bind(OKButton).To(vm => vm.SelectOkCommand);

			bindingSet.Bind(RequirementNotMetMessageLabel).To(vm => vm.RequirementNotMetMessage);

			// The source is attached to CollectionView and then bound to UnlockList, so changes to
			// the list become cells.
			var source = new MvxCollectionViewSource (CollectionView);
			CollectionView.Source = source;


			bindingSet.Bind (source).To (vm => vm.UnlockList);

			bindingSet.Apply();
		}

		#endregion
	}
}
