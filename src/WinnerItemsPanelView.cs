/*
 * Runs a modal panel that lists items in a collection view and shows a reward popup. ViewDidLoad
 * binds the close and unlock commands and the unlock button's visibility. It then binds ItemList
 * to a collection source, binds the reward thumbnail and name, subscribes to TargetDressupObject
 * and runs PanelTabCommand. Each change of TargetDressupObject plays a timed popup that ends by
 * running RewardEffectFinishCommand. The file also holds two one-way binding targets that write a
 * Color onto a button or a sprite.
 */
using System;
using UnityEngine;
using Cirrious.MvvmCross.Views;
using Cirrious.MvvmCross.ViewModels;
using EvdaFen.MvvmCross.Views;
using Cirrious.MvvmCross.Unity.Views;

using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;
using Cirrious.CrossCore.WeakSubscription;
using DG.Tweening;
using Cirrious.MvvmCross.Binding.Bindings;
using Cirrious.MvvmCross.Binding.Bindings.Target;

[MvxUnityView ("Views/UI/WinnerItemsPanelView")]
public class WinnerItemsPanelView : BaseCollectionViewController<WinnerItemsPanelViewModel>, IMvxModalUnityView
{
    public UIButton CloseButton;
    public UIButton UnlockButton;
    public UILabel TitleLabel;
    public UILabel Message;
    public UIScrollView ItemScrollView;
	public UIGrid ItemGrid;
	public UIDragScrollView DragView;


    // Extra panel
    [Header ("Extra Panel")]
    public GameObject AssetRewardContainer;
    [Header ("Extra Panel")]
    public GameObject AssetRewardPositioner;
    public UILabel AssetRewardCollectionLabel;
    public UILabel AssetRewardNameLabel;
    public UITexture AssetRewardThumbnail;

    public GameObject Blocker;

    /// <summary>
    /// This is the local Y of the popup when it is off screen. The slide both starts and ends here.
    /// </summary>
    public float PopupStartingPoint = -800f;

    protected override void ViewDidLoad ()
    {
        base.ViewDidLoad ();

        this.CreateBindingSet<WinnerItemsPanelView, WinnerItemsPanelViewModel>()
            .Bind (this.CloseButton).To (vm => vm.CloseCommand)
            .Bind (this.UnlockButton).To (vm => vm.UnlockAllItemsCommand)
            .Bind (UnlockButton.gameObject).For("active").To(vm => vm.IsShowUnlockButton)
            .Apply ();

		// The source has to exist before the second binding set, because ItemList is bound to it.
		MvxCollectionViewSource source = new MvxCollectionViewSource(CollectionView);
        CollectionView.Source = source;

        AddDisposable (ViewModel.WeakSubscribe (() => ViewModel.TargetDressupObject, (s,e) => OnTargetDressupObjectChanged ()));

       this.CreateBindingSet<WinnerItemsPanelView, WinnerItemsPanelViewModel>()
		.Bind (source).To (vm => vm.ItemList)
		.Bind (this.AssetRewardThumbnail).To(vm => vm.TargetDressupObjectThumbnail)
		.Bind (this.AssetRewardNameLabel).To(vm => vm.TargetDressupObjectName)
		.Apply ();

        // Executed with a null parameter after both binding sets are applied, so any view model
        // change it makes reaches the bound views.
        ViewModel.PanelTabCommand.Execute (null);

        AssetRewardContainer.SetActive (false);
        // Both the popup and the input blocker start hidden, and only the reward sequence turns
        // them on.
        Blocker.gameObject.SetActive (false);

        ItemScrollView.ResetPosition();
    }

    public override void ViewDidAppear (bool animated)
    {
        base.ViewDidAppear (animated);

    }


    /// <summary>
    /// With the default of -800: the blocker turns on and the popup is placed at Y -800. It is then
    /// moved to Y 0 with zero duration, a sound plays, and it holds for 3.5 s. Next it slides back
    /// to -800 over 0.5 s, and finally the popup and blocker hide and RewardEffectFinishCommand
    /// runs, about 4 s in all.
    /// </summary>
    private void OnTargetDressupObjectChanged ()
    {
        AssetRewardCollectionLabel.text = "Can be worn";

        Blocker.gameObject.SetActive (true);
        AssetRewardPositioner.transform.localPosition = new Vector3(AssetRewardPositioner.transform.localPosition.x,
        					PopupStartingPoint,
        					AssetRewardPositioner.transform.localPosition.z);

        AssetRewardContainer.SetActive (true);

		Sequence mySequence = DOTween.Sequence();
		// The sequence is freed once it completes.
		mySequence.SetAutoKill (true);
		mySequence.Append(AssetRewardPositioner.transform.DOLocalMoveY(0f,0f));
		mySequence.AppendCallback(() => {
			GameController.Instance.SoundService.PlaySoundEffect("OpenBoxItem", false);
		});

		mySequence.AppendInterval(3.5f);
		mySequence.Append(AssetRewardPositioner.transform.DOLocalMoveY(PopupStartingPoint,0.5f));
		mySequence.AppendCallback(() => {

            AssetRewardContainer.SetActive (false);
            Blocker.gameObject.SetActive (false);
            ViewModel.RewardEffectFinishCommand.Execute (null);
        });
		mySequence.Play ();
    }

}

/// <summary>
/// Lets a binding set a UIButton's color. The binding is one-way, so no value is read back from the
/// button.
/// </summary>
public class UIButtonColorTargetBinding : MvxConvertingTargetBinding
{
    public UIButtonColorTargetBinding(UIButton target)
        : base(target)
    {
        // A null target is only traced, and SetValueImpl then ignores it.
        if (target == null)
        {
            MvxBindingTrace.Trace(
                Cirrious.CrossCore.Platform.MvxTraceLevel.Error,
                "Error - UIButton is null in " + GetType().Name);
        }
    }

    protected UIButton View
    {
        get { return Target as UIButton; }
    }

    public override MvxBindingMode DefaultMode
    {
        get { return MvxBindingMode.OneWay; }
    }

    public override Type TargetType
    {
        get { return typeof(Color); }
    }

    protected override void SetValueImpl(object target, object value)
    {
        var button = (UIButton)target;

        if (button == null)
        {
            return;
        }

        // The default, pressed and hover states all get the same color, so pressing or hovering
        // does not change the tint. UpdateColor(true) applies it at once.
        button.defaultColor = (Color) value;
        button.pressed = (Color) value;
        button.hover = (Color) value;
        button.UpdateColor (true);
    }
}


/// <summary>
/// The sprite version of the button color binding, which sets only the sprite's color.
/// </summary>
public class UISpriteColorTargetBinding : MvxConvertingTargetBinding
{
    public UISpriteColorTargetBinding(UISprite target)
        : base(target)
    {
        if (target == null)
        {
            MvxBindingTrace.Trace(
                Cirrious.CrossCore.Platform.MvxTraceLevel.Error,
                "Error - UISprite is null in " + GetType().Name);
        }
    }

    protected UISprite View
    {
        get { return Target as UISprite; }
    }

    public override MvxBindingMode DefaultMode
    {
        get { return MvxBindingMode.OneWay; }
    }

    public override Type TargetType
    {
        get { return typeof(Color); }
    }

    protected override void SetValueImpl(object target, object value)
    {
        var sprite = (UISprite)target;

        if (sprite == null)
        {
            return;
        }

        sprite.color = (Color) value;
    }
}
