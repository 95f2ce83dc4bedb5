/*
 * Shows one selectable dialog line in a list. Init styles the label and the button. After the view
 * model's Delay, the container fades in, and only then do clicks mark the line as selected and run
 * ClickCommand.
 */
using UnityEngine;

using DG.Tweening;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.CrossCore.WeakSubscription;

public class DialogLineElementView : BaseCollectionViewCell<DialogLineElementViewModel>
{
	public UIButton SelectBtn;
	public UILabel SlideLabel;
	public UISprite SelectedSprite;
	public UISprite NormalSprite;
	public TweenColor SelectedSpriteTween;
	public UIWidget ContainerWidget;
    public GameObject ShadowContainer;

	protected override void Awake()
	{
		base.Awake();
		this.DelayBind(() =>
		{
			var bindingSet = this.CreateBindingSet<DialogLineElementView, DialogLineElementViewModel>();

            // The button's enabled state follows Disabled only on later changes; the starting
            // value is not applied here.
            this.AddDisposable(this.ViewModel.WeakSubscribe(() => this.ViewModel.Disabled, (object s, System.ComponentModel.PropertyChangedEventArgs e) => {
				     		this.OnDisabledChanged();
				     	}));

			bindingSet.Apply();
            this.Init();
			// The click handler is attached in OnComplete, so taps during the delay and the
			// 0.3-second fade are ignored.
			GameController.Instance.Delay(ViewModel.Delay, () =>
			{
				DOTween.To(() => ContainerWidget.alpha, x => ContainerWidget.alpha = x, 1f, 0.3f)
					.SetEase(Ease.Linear)
					.Play()
					.OnComplete(() =>
					{
						UIEventListener.Get(SelectBtn.gameObject).onClick += OnClick;
					});
			});
        });
    }

	void OnDisabledChanged()
	{
		SelectBtn.isEnabled = !ViewModel.Disabled;
	}

	void Init()
	{
		// The slide content is turned into bold markup and cut to the short line format.
		string content = UserDataService.ConvertToBoldText(ViewModel.TargetSlide.Content, string.Empty);
		string textToShow = SingleAvatarDialogViewModel.GetLineText(content, SingleAvatarDialogViewModel.LineFormatEnum.SHORT);
		SlideLabel.text = textToShow;
		SlideLabel.color = new Color(0.09803922f, 0.09803922f, 0.09803922f, 1f);
		var unselectedSpriteName = "whitebox";
		SelectedSprite.spriteName = unselectedSpriteName;
		SelectBtn.normalSprite = SelectBtn.pressedSprite = unselectedSpriteName;
		// Every button state colour is white, so pressing, hovering or disabling never tints the
		// white box.
		SelectBtn.defaultColor = Color.white;
		SelectBtn.pressed = Color.white;
		SelectBtn.hover = Color.white;
		SelectBtn.disabledColor = Color.white;
		SelectedSpriteTween.enabled = false;
        this.ShadowContainer.SetActive(false);
	}

	void OnClick(GameObject go)
	{
		SelectedSprite.gameObject.SetActive(true);
		this.ViewModel.ClickCommand.Execute(null);
	}
}
