/*
 * Dialog view controller that shows one character's line over an optional slide background. On
 * load it binds the line list, the next-message buttons, the name label, the background texture
 * and the visibility, and subscribes weakly to three view-model properties. Each change handler
 * restyles the view: the dialog text fades in and is aligned by its height, a toggle group picks a
 * layout, and the background layers follow the texture and gradient value. On appearance it closes
 * itself if the main menu is not in popup state.
 */
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;
using Cirrious.MvvmCross.Unity.Views;
using DG.Tweening;
using UnityEngine;

[MvxUnityView("Views/UI/SingleAvatarDialogView")]
public class SingleAvatarDialogView : BaseCollectionViewController<SingleAvatarDialogViewModel>
{
	public GameObject MainPanel;
	public UIButton BtnNextMessage;
	public UIButton BtnNextMessage2;
	public GameObject background;
	public UITexture SlideBGTexture;
	public UISprite TextureOverlay;
	public UISprite TextureUnderlay;
	public UISprite TextureGradient;
	public UISprite TextureGradient2;
	public ToggleManager ToggleManager;
	public UILabel CharacterNameLabel;
	public UILabel DialogContentLabel;
	public UILabel BackgroundDialogContentLabel;

	private Tween _DialogTextTransition;
	private Tween _SlideBGTransition;

	protected override void ViewDidLoad()
	{
		base.ViewDidLoad();
		var set = this.CreateBindingSet<SingleAvatarDialogView, SingleAvatarDialogViewModel>();

		// The collection view's rows come from LineList through this source.
		MvxCollectionViewSource source = new MvxCollectionViewSource(CollectionView);
		CollectionView.Source = source;
		set.Bind(source).To(vm => vm.LineList);


		set.Bind(BtnNextMessage).To(vm => vm.NextMessageCommand);

		set.Bind(BtnNextMessage2).To(vm => vm.NextMessageCommand);

		set.Bind(CharacterNameLabel).To(vm => vm.CharacterName);

		set.Bind(SlideBGTexture).To(vm => vm.SlideBGTexture);

		// Binds to the view-model property as spelled, Visiable.
		set.Bind(this).For(v => v.Visible).To(vm => vm.Visiable);

		// Subscriptions are registered with AddDisposable so they are released together with the
		// view.
		AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.SlideBGTexture, (s, e) =>
		{
			OnSlideBGTextureChange();
		}));

		AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.SelectedType, (s, e) =>
		{
			OnSelectedTypeChange();
		}));

		AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.DialogContent, (s, e) =>
		{
			OnDialogContentChange();
		}));

		set.Apply();

		// Runs each handler once after binding so the view matches the initial view-model values
		// before any change event fires.
		OnSlideBGTextureChange();
		OnSelectedTypeChange();
		OnDialogContentChange();
	}

	public override void ViewDidAppear(bool animated)
	{
		base.ViewDidAppear(animated);
		// If the dialog appears outside popup state, it closes itself and returns the app to
		// normal state.
		if (GameController.Instance.MainMenuViewModel.CurrentState != SellaZo.Services.MainState.Popup)
		{
			GameController.Instance.LogError("not in popup state , close dialog now : " + GameController.Instance.MainMenuViewModel.CurrentState);
			ViewModel.CloseCommand.Execute(null);
			SellaZo.Services.StateService.Instance.GoToNormalState();
		}
	}

	private void OnDialogContentChange()
	{

		if (ViewModel.FadeIn)
		{
			DialogContentLabel.alpha = 0.0f;
			BackgroundDialogContentLabel.alpha = 0.0f;
			// Any running fade is killed first, so two tweens never fight over the alpha when
			// content changes quickly.
			if (_DialogTextTransition != null && DOTween.IsTweening(_DialogTextTransition))
			{
				_DialogTextTransition.Kill();
			}

			// Only the main label is faded back to 1; the background label stays at the alpha of 0
			// set above.
			_DialogTextTransition = DOTween.To (() => {
				return DialogContentLabel.alpha;
			}, x => {
				DialogContentLabel.alpha = x;
			}, 1, 0.6f).Play();
		}
		else
		{
			DialogContentLabel.alpha = 1.0f;
		}
		DialogContentLabel.text = ViewModel.DialogContent;
		// Treats text up to one line high as a single line: with fontSize 20 and spacingY 4, a
		// printed height of 20 is at most 24 and centers, while two lines at about 44 align left.
		if (DialogContentLabel.printedSize.y <= DialogContentLabel.fontSize + DialogContentLabel.spacingY)
		{
			DialogContentLabel.alignment = NGUIText.Alignment.Center;
		}
		else
		{ 
			DialogContentLabel.alignment = NGUIText.Alignment.Left;
		}
	}

	private void OnSelectedTypeChange()
	{
		// The toggle key is "BACKGROUND" or "NORMAL", prefixed with "LINE_" for choice slides or
		// the enum's default value, e.g. "LINE_NORMAL".
		var selected = ViewModel.SlideBGTexture != null ? "BACKGROUND" : "NORMAL";
		if (ViewModel.SelectedType == SellaZo.Models.DB.Slide.SlideType.CHOICE
			|| ViewModel.SelectedType == default(SellaZo.Models.DB.Slide.SlideType))
		{
			selected = "LINE_" + selected;
		}
		// Only switches when the toggle is not already on, avoiding a redundant reset.
		if (!ToggleManager.IsOn(selected))
			ToggleManager.SetOn(selected);
	}

	private void OnSlideBGTextureChange()
	{
		var nulltexture = ViewModel.SlideBGTexture == null;
		if (nulltexture)
		{
			TextureUnderlay.gameObject.SetActive(false);
		}
		else
		{
			// GradientValue sets the bottom alpha of the first gradient; above 1 the second
			// gradient is shown as well.
			TextureGradient.gradientBottom= new Color(0.0f, 0.0f, 0.0f, ViewModel.GradientValue);
			TextureGradient2.gameObject.SetActive(ViewModel.GradientValue > 1.0f);
			TextureUnderlay.gameObject.SetActive(true);
		}

	}

	protected override void Dispose(bool disposing) {
		// The background object is destroyed immediately before the base disposal runs.
		DestroyImmediate (background);
		base.Dispose (disposing);
	}
}
