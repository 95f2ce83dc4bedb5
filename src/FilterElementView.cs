/*
 * Shows one filter category row: a tap runs SelectFilterTypeCommand, and a dot and a background
 * show when the filter is enabled or selected.
 */
using Cirrious.MvvmCross.Binding.BindingContext;

public class FilterElementView : BaseCollectionViewCell<FilterElementViewModel> 
{
    public UILabel LabelFilterDetail;
    public UISprite FilteredDot;
    public UIButton Button;
    public UISprite Selectedbackground;

    protected override void Awake()
    {
        base.Awake();
        this.DelayBind(() =>
        {
            var set = this.CreateBindingSet<FilterElementView, FilterElementViewModel>();
            set.Bind(Button).To(vm => vm.SelectFilterTypeCommand);
            set.Bind(FilteredDot.gameObject).For("active").To(vm => vm.FilterEnabled);
            set.Bind(Selectedbackground.gameObject).For("active").To(vm => vm.ItemSelected);
            set.Apply();

            // Set once at bind time, so later FilterDetail changes are not shown.
            LabelFilterDetail.text = ViewModel.FilterDetail;
        });
    }
}
