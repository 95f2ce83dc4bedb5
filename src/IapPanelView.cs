using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;
using Cirrious.MvvmCross.Unity.Views;
using SellaZo.Services;

/// <summary>
/// The shop: the coin and gem tabs, the open tab's packages (IapElementView cells) and the close
/// button.
/// </summary>
[MvxUnityView("Views/UI/IapPanelView")]
public class IapPanelView : BaseViewController<IapPanelViewModel>
{
    public UIKit.UICollectionView PackageList;
    public UIButton BtnCoins;
    public UIButton BtnGems;
    public UIButton BtnClose;

    protected override void ViewDidLoad()
    {
        base.ViewDidLoad();

        var set = this.CreateBindingSet<IapPanelView, IapPanelViewModel>();
        var source = new MvxCollectionViewSource(PackageList);
        PackageList.Source = source;
        set.Bind(source).To(vm => vm.PackageList);
        set.Bind(BtnCoins).To(vm => vm.ShowCoinsCommand);
        set.Bind(BtnGems).To(vm => vm.ShowGemsCommand);
        set.Bind(BtnClose).To(vm => vm.CloseCommand);
        set.Apply();
    }
}
