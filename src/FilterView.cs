/*
 * The filter panel: the filter types on one side, the selected type's options on the other, a
 * clear button and a close button that applies the filter.
 */
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;
using SellaZo.Services;

[MvxUnityView("Views/UI/FilterView")]
public class FilterView : BaseViewController<FilterViewModel>, IMvxModalUnityView
{
  public UICollectionView FilterTypeCollectionView;
  public UICollectionView FilterSubCollectionView;
  public UIButton ClearButton;
  public UIButton CloseButton;

  protected override void ViewDidLoad()
  {
    base.ViewDidLoad();

    var set = this.CreateBindingSet<FilterView, FilterViewModel>();
    set.Bind<UIButton>(ClearButton).To(vm => vm.ClearCommand);
    set.Bind<UIButton>(CloseButton).To(vm => vm.CloseCommand);

    MvxCollectionViewSource typeSource = new MvxCollectionViewSource(FilterTypeCollectionView);
    FilterTypeCollectionView.Source = typeSource;
    set.Bind(typeSource).For(x => x.ItemsSource).To(vm => vm.FilterTypeList);

    MvxCollectionViewSource subSource = new MvxCollectionViewSource(FilterSubCollectionView);
    FilterSubCollectionView.Source = subSource;
    set.Bind(subSource).For(x => x.ItemsSource).To(vm => vm.FilterSubList);

    set.Apply();
  }
}
