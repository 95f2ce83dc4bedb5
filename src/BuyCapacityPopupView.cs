/*
 * A modal popup that offers more storage capacity for coins. On load it binds the message, the
 * current and next capacity, the coin cost, the buy and close commands and the furniture type icon
 * to its view model.
 */
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Unity.Views;

[MvxUnityView("Views/UI/BuyCapacityPopupView")]
public class BuyCapacityPopupView : BaseViewController<BuyCapacityPopupViewModel>, IMvxModalUnityView
{
    public UILabel LabelMessage;

    public UILabel LabelCurrentCapacity;

    public UILabel LabelNextCapacity;

    public UILabel LabelCost;

    public UIButton BtnBuyCapacity;

    public UIButton BtnClose;

    public UISprite ImageFurnitureType;

    public UITexture TextureFurnitureType;

    protected override void ViewDidLoad()
    {
        base.ViewDidLoad();

        var set = this.CreateBindingSet<BuyCapacityPopupView, BuyCapacityPopupViewModel>();
        // Every binding is OneTime, so values are read once at load and later view-model changes
        // do not update the popup.
        set.Bind(LabelMessage).To(vm => vm.UnlockDescription).OneTime();
        set.Bind(LabelCurrentCapacity).To(vm => vm.CurrentCapacity).OneTime();
        set.Bind(LabelNextCapacity).To(vm => vm.NextCapacity).OneTime();
        set.Bind(LabelCost).To(vm => vm.CoinUpgradeCost).OneTime();
        set.Bind(BtnBuyCapacity).To(vm => vm.BuyCommand).OneTime();
        set.Bind(BtnClose).To(vm => vm.CloseCommand).OneTime();
        set.Bind(ImageFurnitureType).To(vm => vm.FurnitureTypeIcon).OneTime();
        // The same icon value feeds both a sprite widget and a texture widget.
        set.Bind(TextureFurnitureType).To(vm => vm.FurnitureTypeIcon).OneTime();
        set.Apply();
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
    }
}
