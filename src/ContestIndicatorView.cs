/*
 * Binds a contest indicator's button, status text, optional mini icon and tick mark to its view
 * model, and forwards show-permission changes to that model.
 */
using System.Linq.Expressions;
using Cirrious.MvvmCross.ViewModels;
using UnityEngine;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Unity.Views;

[MvxUnityView("Views/UI/ContestIndicatorView")]
public class ContestIndicatorView : BaseView<ContestIndicatorViewModel> {
	public UITexture ContestMiniIconTexture;
	public UIButton Button;
	public UILabel StatusLabel;
	public GameObject ImageTick;
    
	protected override void Awake()
	{
		base.Awake();

		this.DelayBind(() =>
		{
			var set = this.CreateBindingSet<ContestIndicatorView, ContestIndicatorViewModel>();
			set.Bind(Button).To(vm => vm.ShowContestDetailsCommand);
			// The mini icon is optional; when it is left unassigned its binding is skipped and the
			// rest still bind.
			if(ContestMiniIconTexture != null)
			{
				set.Bind(ContestMiniIconTexture).To(vm => vm.Texture);
			}
			set.Bind(StatusLabel).To(vm => vm.StatusMessage);
			set.Bind(Button.gameObject).For(s => s.active).To(vm => vm.IsShow);
	       	set.Bind(ImageTick).For(s=>s.active).To(vm=>vm.ShowTick);
			set.Apply();
		});
	}

	public void OnCanShowChanged(bool canShow)
	{
		// A call made before a view model is attached is dropped.
		if (this.ViewModel != null)
		{
			this.ViewModel.OnCanShowChanged(canShow);
		}
	}
}
