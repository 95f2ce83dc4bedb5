/*
 * Shows a marker popover over a character. The GameObject's active state is bound to
 * Character.Show, and the arrow sprite is picked from IsYou when binding first runs.
 */
using Cirrious.MvvmCross.Binding.BindingContext;
using UnityEngine;

public class CharacterTypePopover : BaseView<CharacterViewModel>
{
    public UIFollow Follow;
    public UISprite ArrowSprite;

    protected override void Awake()
    {
        base.Awake();

        this.DelayBind(() =>
        {
            var set = this.CreateBindingSet<CharacterTypePopover, CharacterViewModel>();
            set.Bind(gameObject).For("active").To(vm => vm.Character.Show);
            set.Apply();

            // The sprite is chosen only once, so a later change to IsYou does not switch it.
            if (ViewModel.Character.IsYou())
                ArrowSprite.spriteName = "staff";
            else
                ArrowSprite.spriteName = "staff_b";
        });
    }
}
