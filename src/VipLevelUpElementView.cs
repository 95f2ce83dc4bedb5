/*
 * Collection cell that shows one VIP benefit's name and value, binding two labels to its
 * ViewModel.
 */
using EvdaFen.MvvmCross.Views;
using EvdaFen.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Binding.BindingContext;
using UnityEngine;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.CrossCore.Converters;
using UIKit;

public class VipLevelUpElementView : BaseCollectionViewCell<VipLevelUpElementViewModel> {

	public UILabel BenefitNameLabel;
	public UILabel BenefitValueLabel;

	protected override void Awake ()
	{
		base.Awake ();
		// Binding is deferred through DelayBind rather than done directly in Awake.
		this.DelayBind (BindOnDelay);
	}

	private void BindOnDelay() 
	{
		var set = this.CreateBindingSet<VipLevelUpElementView, VipLevelUpElementViewModel>();
		set.Bind(BenefitNameLabel).To(vm => vm.Name);
		set.Bind(BenefitValueLabel).To(vm => vm.Value);

		set.Apply();
	}
}
