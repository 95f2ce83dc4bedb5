/*
 * A collection cell that shows a category tile, binding its sprite and select command once the
 * view model is attached.
 */
using Cirrious.MvvmCross.Binding.BindingContext;

public class CategoryElementView : BaseCollectionViewCell<CategoryElementViewModel>
{
    public UISprite Sprite;

    public UIButton Button;

    protected override void Awake()
    {
        base.Awake();

        this.DelayBind(() =>
        {
            var set = this.CreateBindingSet<CategoryElementView, CategoryElementViewModel>();
            set.Bind(Sprite).To(vm => vm.SpriteName);
            set.Bind(Button).To(vm => vm.OnSelectCommand);
            set.Apply();
            // The idle-state sprite is copied once from SpriteName, not bound.
            Button.normalSprite = string.Format("{0}", ViewModel.SpriteName);
        });
    }
}
