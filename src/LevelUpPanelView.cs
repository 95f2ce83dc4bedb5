/*
 * The level-up popup: the level reached, its message and the products it unlocks. The collect
 * button closes it, which runs the popup chain on.
 */
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;

[MvxUnityView("Views/UI/LevelUpPanelView")]
public class LevelUpPanelView : BaseCollectionViewController<LevelUpPanelViewModel>, IMvxModalUnityView
{
  public UIButton CollectButton;
  public UILabel LevelLabel;
  public UILabel LevelUpMessageLabel;

  protected override void ViewDidLoad()
  {
    base.ViewDidLoad();

    var set = this.CreateBindingSet<LevelUpPanelView, LevelUpPanelViewModel>();
    set.Bind<UILabel>(LevelLabel).To(vm => vm.LevelConfig.UserLevel).WithConversion(Converters.StringFormat, "Level {0}");
    set.Bind<UILabel>(LevelUpMessageLabel).To(vm => vm.LevelUpMessage);
    set.Bind<UIButton>(CollectButton).To(vm => vm.CloseCommand);

    // Each unlocked product becomes one cell.
    MvxCollectionViewSource src = new MvxCollectionViewSource(CollectionView);
    this.CollectionView.Source = src;
    set.Bind(src).For(x => x.ItemsSource).To(vm => vm.UnlockList);

    set.Apply();
  }
}
