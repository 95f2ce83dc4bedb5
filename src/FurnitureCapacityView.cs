using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;

/// <summary>
/// The capacity hints inside the decorate view: one element view each for racks, tables and
/// expanding the boutique, bound to the matching element view models.
/// </summary>
public class FurnitureCapacityView : BaseView<FurnitureCapacityViewModel>
{
    public FurnitureCapacityElementView RackCapacityElementView;
    public FurnitureCapacityElementView TableCapacityElementView;
    public FurnitureCapacityElementView ExpandBoutiqueCapacityElementView;
    public UIGrid Grid;

    protected override void Awake()
    {
        base.Awake();
        this.DelayBind(() =>
        {
            var set = this.CreateBindingSet<FurnitureCapacityView, FurnitureCapacityViewModel>();
            set.Bind(RackCapacityElementView).For(v => v.DataContext).To(vm => vm.RackCapacityElementViewModel);
            set.Bind(TableCapacityElementView).For(v => v.DataContext).To(vm => vm.TableCapacityElementViewModel);
            set.Bind(ExpandBoutiqueCapacityElementView).For(v => v.DataContext).To(vm => vm.ExpandBoutiqueCapacityElementViewModel);
            set.Apply();
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.TriggerRefreshGrid, (s, e) =>
            {
                if (Grid != null)
                {
                    Grid.repositionNow = true;
                }
            }));
        });
    }
}
