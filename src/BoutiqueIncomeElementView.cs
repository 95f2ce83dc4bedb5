/*
 * Collection cell showing one boutique's name, income and unlock level. Every binding is OneTime,
 * so values are read once when the cell binds. IsLocked picks the display: a locked boutique shows
 * its level and the no-income sprite, and an unlocked one shows name and income.
 */
using UIKit;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;

public class BoutiqueIncomeElementView : MvxCollectionViewCell {
	public UILabel BoutiqueNameLabel;
	public UILabel IncomeLabel;
	public UILabel UnlockLevelLabel;

	public UISprite NoIncomeSprite;

	/// <summary>
	/// Hides the base property with a typed cast so the bindings below see the boutique view
	/// model's members.
	/// </summary>
	public new BoutiqueIncomeElementViewModel ViewModel {
		get { return (BoutiqueIncomeElementViewModel) base.ViewModel; }
		set { base.ViewModel = value; }
	}

	protected override void Awake() {
		base.Awake();

		this.DelayBind(() => {
			var bindingSet =
				this.CreateBindingSet<BoutiqueIncomeElementView, BoutiqueIncomeElementViewModel>();

			bindingSet.Bind(BoutiqueNameLabel).To(vm => vm.BoutiqueName).OneTime();
			bindingSet.Bind(IncomeLabel).To(vm => vm.Income).OneTime();

			// Formats the level through the string converter, so 5 displays as "Lv5".
			bindingSet.Bind(UnlockLevelLabel).To(vm => vm.UnlockLevel)
				.WithConversion(Converters.StringFormat, "Lv{0}")
				.OneTime();

			// The name and income labels are hidden while locked; the level label and sprite below
			// use IsLocked directly, so they show only when locked.
			bindingSet.Bind(IncomeLabel.gameObject).For("active").To(vm => vm.IsLocked)
				.WithConversion(Converters.Not)
				.OneTime();

			bindingSet.Bind(BoutiqueNameLabel.gameObject).For("active").To(vm => vm.IsLocked)
				.WithConversion(Converters.Not)
				.OneTime();

			bindingSet.Bind(UnlockLevelLabel.gameObject).For("active").To(vm => vm.IsLocked)
				.OneTime();

			bindingSet.Bind(NoIncomeSprite.gameObject).For("active").To(vm => vm.IsLocked)
				.OneTime();

			bindingSet.Apply();
		});
	}
}
