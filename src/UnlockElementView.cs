/*
 * One product a level unlocks: its name, its brand and its thumbnail (none until downloaded).
 */
using Cirrious.MvvmCross.Binding.BindingContext;

public class UnlockElementView : BaseCollectionViewCell<UnlockElementViewModel>
{
  public UILabel ProductNameLabel;
  public UILabel BrandNameLabel;
  public UITexture Thumbnail;

  protected override void Awake()
  {
    base.Awake();
    this.DelayBind(() =>
    {
      var set = this.CreateBindingSet<UnlockElementView, UnlockElementViewModel>();
      set.Bind(ProductNameLabel).To(vm => vm.ProductName);
      set.Bind(BrandNameLabel).To(vm => vm.BrandName);
      set.Bind(Thumbnail).To(vm => vm.Thumbnail);
      set.Bind(Thumbnail.gameObject).For("active").To(vm => vm.Thumbnail).WithConversion(Converters.NotNull, null);
      set.Apply();
    });
  }
}
