/*
 * Shows the special deal button with its icon and a countdown, all driven by bindings set up once
 * the view model exists.
 */
using UnityEngine;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using EvdaFen.MvvmCross.Converters;

[MvxUnityView("Views/UI/SpecialDealIndicatorView")]
public class SpecialDealIndicatorView : BaseView<SpecialDealIndicatorViewModel>
{
	#region Public Properties
    public UITexture SpecialDealIconTexture;
    public UIButton Button;
	public UILabel RemainingTimeLabel;
	public UITexture NuxDealIconTexture;
	#endregion

	protected override void Awake()
	{
		base.Awake();

		this.DelayBind(() =>
			{

				var bindingSet = this.CreateBindingSet<SpecialDealIndicatorView, SpecialDealIndicatorViewModel>();

				bindingSet.Bind(Button)
					.To(vm => vm.ShowSpecialDealCommand);

				bindingSet.Bind(SpecialDealIconTexture)
					.To(vm => vm.SpecialDealIconTextureName);
		
				// The remaining time is formatted by the TimerText converter with parameter 2.
				bindingSet.Bind(RemainingTimeLabel)
					.To(vm => vm.RemainingTime)
					.WithConversion(Converters.TimerText, 2);

				bindingSet.Bind(Button.gameObject)
					.For("active")
					.To(vm => vm.IsShow);

				// These two bindings keep exactly one of the two icons active: the special deal
				// icon when IsNuxDeal is false, the other icon when it is true.
				bindingSet.Bind (SpecialDealIconTexture.gameObject)
					.For("active")
					.To (vm => vm.IsNuxDeal)
					.WithConversion(Converters.Not);

				bindingSet.Bind(NuxDealIconTexture.gameObject)
					.For("active")
					.To(vm => vm.IsNuxDeal);
				
				bindingSet.Apply();
			});
	}

	#region OnClick
	/// <summary>
	/// Forwards the flag to the view model unchanged.
	/// </summary>
	public void OnCanShowChanged(bool canShow)
	{
		ViewModel.OnCanShowChanged(canShow);
	}
	#endregion
}
