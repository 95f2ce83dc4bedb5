/*
 * Shows one style group of the settings' style groups panel: its name and up to four country
 * flags; a tap opens the group's link through OpenLinkCommand.
 */
using Cirrious.MvvmCross.Binding.BindingContext;

public class StyleGroupElementView : BaseCollectionViewCell<StyleGroupElementViewModel>
{
    public UILabel LabelGroupName;
    public UIButton Button;
    public UISprite Sprite1;
    public UISprite Sprite2;
    public UISprite Sprite3;
    public UISprite Sprite4;

    protected override void Awake()
    {
        base.Awake();
        this.DelayBind(() =>
        {
            var set = this.CreateBindingSet<StyleGroupElementView, StyleGroupElementViewModel>();
            set.Bind(Button).To(vm => vm.OpenLinkCommand);
            set.Bind(Sprite1).For(s => s.spriteName).To(vm => vm.Sprite1);
            set.Bind(Sprite2).For(s => s.spriteName).To(vm => vm.Sprite2);
            set.Bind(Sprite3).For(s => s.spriteName).To(vm => vm.Sprite3);
            set.Bind(Sprite4).For(s => s.spriteName).To(vm => vm.Sprite4);
            set.Apply();

            // GroupName and the HaveSprite flags raise no change, so they are read once at bind time.
            LabelGroupName.text = ViewModel.GroupName;
            Sprite1.gameObject.SetActive(ViewModel.HaveSprite1);
            Sprite2.gameObject.SetActive(ViewModel.HaveSprite2);
            Sprite3.gameObject.SetActive(ViewModel.HaveSprite3);
            Sprite4.gameObject.SetActive(ViewModel.HaveSprite4);
        });
    }
}
