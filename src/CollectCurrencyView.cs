/*
 * The reward toast: the amount of a currency the player got, with that currency's icon. The
 * collect button closes it, which calls the requester back.
 */
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Binding.BindingContext;

[MvxUnityView("Views/UI/CollectCurrencyView")]
public class CollectCurrencyView : BaseViewController<CollectCurrencyViewModel>, IMvxModalUnityView
{
  public UILabel AmountLabel;
  public UISprite CurrencySprite;
  public UIButton CollectButton;

  protected override void ViewDidLoad()
  {
    base.ViewDidLoad();

    var set = this.CreateBindingSet<CollectCurrencyView, CollectCurrencyViewModel>();
    set.Bind<UILabel>(AmountLabel).To(vm => vm.Param.Amount).WithConversion(Converters.StringFormat, "+{0}");
    set.Bind<UIButton>(CollectButton).To(vm => vm.CloseCommand);
    set.Apply();

    // The icon sprites are named after the currency: coin, gem, ticket.
    if (ViewModel.Param.CurrencyType == CurrencyType.CURRENCY_GEM.ToString()) CurrencySprite.spriteName = "gem";
    else if (ViewModel.Param.CurrencyType == CurrencyType.CURRENCY_TICKET.ToString()) CurrencySprite.spriteName = "ticket";
    else CurrencySprite.spriteName = "coin";
  }
}
