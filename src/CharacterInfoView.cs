/*
 * Shows a character's display name and a dress-up button in a world overlay, with bindings set up
 * once the view model is attached. The button's GameObject is active only while IsStaff is true,
 * and clicking it runs the view model's dress-up command.
 */
using Cirrious.MvvmCross.Unity.Views;
using UnityEngine;
using Cirrious.MvvmCross.Binding.BindingContext;

[MvxUnityView("Views/WorldOverlay/CharacterInfoView")]
public class CharacterInfoView : BaseView<CharacterViewModel>
{
    public UIFollow Follow;
    public UILabel NameLabel;
    public UISprite StyleSprite;
    public UILabel StyleScoreLabel;
    public UILabel StyleLabel;
    public UIButton DressupButton;

    public CharacterView CharacterView
    {
        // Searches upward from Follow.Target, including the target itself, on every access; it
        // returns null if no CharacterView is found.
        get { return Follow.Target.GetComponentInParent<CharacterView>(); }
    }

    protected override void Awake()
    {
        base.Awake();

        this.DelayBind(() =>
        {
            var set = this.CreateBindingSet<CharacterInfoView, CharacterViewModel>();

            set.Bind(NameLabel).To(vm => vm.CharacterDisplayName);
            set.Bind(DressupButton.gameObject).For("active").To(vm => vm.IsStaff);
            set.Bind(DressupButton).To(vm => vm.ShowDressupViewCommand);
            set.Apply();
        });
    }
}
