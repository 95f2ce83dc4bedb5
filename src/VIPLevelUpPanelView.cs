/*
 * Modal shown on reaching a new VIP level. It binds the title, message, image and collect button
 * to the view model and lists VIPBonusList in the collection view through an
 * MvxCollectionViewSource, where each entry is drawn by a bonus cell.
 */
using System.Linq.Expressions;

using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;

using SellaZo.ViewModels;

[MvxUnityView("Views/UI/NewVIPLevelUpPanelView")]
public class VIPLevelUpPanelView : BaseCollectionViewController<VIPLevelUpPanelViewModel>, IMvxModalUnityView
{
  public UIButton CollectButton;
  public UITexture Image;
  public UILabel TitleLabel;
  public UILabel LevelUpMessageLabel;

  protected override void ViewDidLoad(){
    base.ViewDidLoad();

    var set = this.CreateBindingSet<VIPLevelUpPanelView, VIPLevelUpPanelViewModel>();
    // Formats the level number into the title, e.g. VipLevel 3 becomes "You Reached VIP3!".
    set.Bind<UILabel>(TitleLabel).To(vm => vm.VIP_LevelConfig.VipLevel).WithConversion(Converters.StringFormat, "You Reached VIP{0}!");
    set.Bind<UIButton>(CollectButton).To(vm => vm.CloseCommand);
    set.Bind<UILabel>(LevelUpMessageLabel).To(vm => vm.LevelUpMessage);
    set.Bind<UITexture>(Image).To(vm => vm.VIPLevelTexturePath);

    // Init Collection View
    MvxCollectionViewSource src = new MvxCollectionViewSource(CollectionView);

    // The source is attached before its ItemsSource is bound, so the list fills once Apply runs.
    this.CollectionView.Source = src;

    set.Bind(src).For(x => x.ItemsSource).To(vm => vm.VIPBonusList);

    set.Apply();
  }
}
