/*
 * Cell showing one VIP benefit's name and value; the value label turns blue when the benefit is
 * unlocked and dark grey otherwise.
 */
using System.Linq.Expressions;

using UnityEngine;


using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.CrossCore.WeakSubscription;

using SellaZo.ViewModels;


public class VIPBonusElementView : BaseCollectionViewCell<VIPBonusElementViewModel> {
  public UILabel BenefitNameLabel;
  public UILabel BenefitValueLabel;

  protected override void Awake() {
    base.Awake();
    // DelayBind runs this once a view model is present; Unlocked is read only at that moment, so
    // later changes do not recolour the label.
    this.DelayBind(() => {
      var set = this.CreateBindingSet<VIPBonusElementView, VIPBonusElementViewModel>();
      
      if (ViewModel.Unlocked) {
        BenefitValueLabel.color = new Color(0f, 113f/255f, 188f/255f);
      } else {
        BenefitValueLabel.color = new Color(.2f, .2f, .2f);
      }
      
      set.Bind<UILabel>(BenefitNameLabel).To(vm => vm.Name);
      set.Bind<UILabel>(BenefitValueLabel).To(vm => vm.Value);
      
      set.Apply();
    });
  }
}
