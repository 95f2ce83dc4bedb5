/*
 * Presents a special-deal screen. Once the view model is available, Awake binds every widget to a
 * SpecialDealViewModel property or command through one MvvmCross binding set. It then adds weak
 * property subscriptions that recolor the next and previous buttons, toggle a loading spinner and
 * re-lay out the info list, each handed to AddDisposable. An optional info panel, enabled by
 * GameController.Instance.ShowSpecialDealInfo, slides in over a blocker button, and looping
 * DOTween tweens animate the title effect until killed.
 */
using System;
using System.ComponentModel;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;
using Cirrious.MvvmCross.Unity.Views;
using DG.Tweening;
using SellaZo.Models.DB;
using UnityEngine;

[MvxUnityView("Views/UI/SpecialDealView")]
public class SpecialDealView : BaseViewController<SpecialDealViewModel>
{
	protected override void Awake()
	{
		base.Awake();
		// Binding work is deferred through DelayBind so ViewModel is set before the binding set
		// and the weak subscriptions below read it.
		this.DelayBind(delegate
		{
			MvxFluentBindingDescriptionSet<SpecialDealView, SpecialDealViewModel> mvxFluentBindingDescriptionSet = this.CreateBindingSet<SpecialDealView, SpecialDealViewModel>();
			// The collection source wraps the list view and becomes its Source before binding, so
			// items from vm.SpecialDealItemList reach the view through it.
			MvxCollectionViewSource mvxCollectionViewSource = new MvxCollectionViewSource(this.SpecialDealItemList);
			this.SpecialDealItemList.Source = mvxCollectionViewSource;
			mvxFluentBindingDescriptionSet.Bind(mvxCollectionViewSource).To((SpecialDealViewModel vm) => vm.SpecialDealItemList);
			mvxFluentBindingDescriptionSet.Bind(this.NextDealButton).To((SpecialDealViewModel vm) => vm.NextDealCommand);
			mvxFluentBindingDescriptionSet.Bind(this.PreviousDealButton).To((SpecialDealViewModel vm) => vm.PreviousDealCommand);
			mvxFluentBindingDescriptionSet.Bind(this.BuyButton).To((SpecialDealViewModel vm) => vm.BuyCommand);
			mvxFluentBindingDescriptionSet.Bind(this.SpecialDealTexture).To((SpecialDealViewModel vm) => vm.SpecialDealTextureName);
			// The remaining time passes through Converters.TimerText with parameter 3 before it
			// reaches the label.
			mvxFluentBindingDescriptionSet.Bind(this.RemainingTimeLabel).To((SpecialDealViewModel vm) => vm.RemainingTime).WithConversion(Converters.TimerText, 3);
			mvxFluentBindingDescriptionSet.Bind(this.CloseButton).To((SpecialDealViewModel vm) => vm.CloseCommand);
			mvxFluentBindingDescriptionSet.Bind(this.LocalPrice).To((SpecialDealViewModel vm) => vm.LocalPrice);
			mvxFluentBindingDescriptionSet.Bind(this.BuyLabel).To((SpecialDealViewModel vm) => vm.BuyLabel);
			mvxFluentBindingDescriptionSet.Bind(this.InfoTitle).To((SpecialDealViewModel vm) => vm.InfoLabel);
			mvxFluentBindingDescriptionSet.Bind(this.DealRewardThumbnail).To((SpecialDealViewModel vm) => vm.DealRewardThumbnail);
			mvxFluentBindingDescriptionSet.Bind(this.DealRewardTexture).To((SpecialDealViewModel vm) => vm.DealRewardTexture);
			mvxFluentBindingDescriptionSet.Bind(this.BtnViewDealReward).To((SpecialDealViewModel vm) => vm.ShowDealRewardCommand);
			// Binding the GameObjects' "active" property hides the next and previous buttons
			// outright when they cannot be pressed, alongside the color changes made by the
			// handlers subscribed below.
			mvxFluentBindingDescriptionSet.Bind(this.NextDealButton.gameObject).For("active").To((SpecialDealViewModel vm) => vm.CanPressNext);
			mvxFluentBindingDescriptionSet.Bind(this.PreviousDealButton.gameObject).For("active").To((SpecialDealViewModel vm) => vm.CanPressPrevious);
			// Apply activates all the bindings described above in one step.
			mvxFluentBindingDescriptionSet.Apply();
			// Each WeakSubscribe reacts to change notifications for one named property without
			// holding the view strongly; the returned token goes to AddDisposable so the
			// subscription ends with the view.
			this.AddDisposable(this.ViewModel.WeakSubscribe(() => this.ViewModel.CanPressNext, new EventHandler<PropertyChangedEventArgs>(this.OnCanNextChanged)));
			this.AddDisposable(this.ViewModel.WeakSubscribe(() => this.ViewModel.CanPressPrevious, new EventHandler<PropertyChangedEventArgs>(this.OnCanPreviousChanged)));
			this.AddDisposable(this.ViewModel.WeakSubscribe(() => this.ViewModel.IsPurchasing, new EventHandler<PropertyChangedEventArgs>(this.BuyingStateChanged)));
			this.AddDisposable(this.ViewModel.WeakSubscribe(() => this.ViewModel.SpecialDealItemList, new EventHandler<PropertyChangedEventArgs>(this.OnSpecialDealItemChanged)));
			this.AddDisposable(this.ViewModel.WeakSubscribe(() => this.ViewModel.UnlockDealReward, new EventHandler<PropertyChangedEventArgs>(this.OnDealRewardUnlockChanged)));
			// Called once here with null arguments to set the buy button color from the current
			// CanBuyDeal value; the handler ignores both arguments.
			this.OnCanBuyChanged(null, null);
			// The info panel and its full-screen blocker start hidden; OnInfoBtnClicked shows
			// both.
			this.InfoContainer.SetActive(false);
			this.Block.gameObject.SetActive(false);
			this.InfoBtn.gameObject.SetActive(GameController.Instance.ShowSpecialDealInfo);
			if (GameController.Instance.ShowSpecialDealInfo)
			{
				// Click handlers and the title effect are set up only when the info feature is
				// enabled, matching the InfoBtn visibility set just above.
				UIEventListener.Get(this.InfoBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnInfoBtnClicked);
				UIEventListener.Get(this.Block.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnBlockBtnClicked);
				// Moves the title effect to local x 600 over 3 seconds with the custom curve,
				// looping forever; OnStart fires when the tween first starts and launches a
				// separate alpha fade.
				this.TitleEffect.transform.DOLocalMoveX(600f, 3f, false).SetLoops(-1).OnStart(new TweenCallback(this.OnStart)).SetEase(this.TitleEffectCurve);
			}
		});
	}

	/// <summary>
	/// When the deal list is replaced, the info scroll view returns to its start and the grid
	/// re-lays out its children for the new content.
	/// </summary>
	private void OnSpecialDealItemChanged(object sender, PropertyChangedEventArgs e)
	{
		this.InfoScrollView.ResetPosition();
		this.InfoGrid.Reposition();
	}

	private void OnInfoBtnClicked(GameObject go)
	{
		// The blocker is activated first so clicks outside the panel land on it and run
		// OnBlockBtnClicked.
		this.Block.gameObject.SetActive(true);
		this.InfoContainer.SetActive(true);
		// Only Y is reset, to PopupStartingPoint (default -800), keeping X and Z, so the panel
		// slides from there to local Y 0 over TweenDuration seconds.
		this.InfoContainer.transform.localPosition = new Vector3(this.InfoContainer.transform.localPosition.x, this.PopupStartingPoint, this.InfoContainer.transform.localPosition.z);
		this.InfoContainer.transform.DOLocalMoveY(0f, this.TweenDuration, false);
	}

	private void OnBlockBtnClicked(GameObject go)
	{
		this.InfoContainer.transform.localPosition = new Vector3(this.InfoContainer.transform.localPosition.x, this.PopupStartingPoint, this.InfoContainer.transform.localPosition.z);
		// Both objects are deactivated only in OnComplete, once the tween finishes, so the panel
		// stays visible while it moves.
		this.InfoContainer.transform.DOLocalMoveY(0f, this.TweenDuration, false).OnComplete(delegate()
		{
			this.InfoContainer.SetActive(false);
			this.Block.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// Mirrors IsPurchasing into the loading overlay: true shows and spins it, false hides it and
	/// stops the spin.
	/// </summary>
	private void BuyingStateChanged(object sender, PropertyChangedEventArgs e)
	{
		this.ShowLoading(this.ViewModel.IsPurchasing);
	}

	private void OnDealRewardUnlockChanged(object sender, PropertyChangedEventArgs e)
	{
		if (this.ViewModel.UnlockDealReward != null)
		{
			return;
		}
	}

	public override void ViewWillAppear(bool animated)
	{
		base.ViewWillAppear(animated);
	}

	public override void ViewDidAppear(bool animated)
	{
		base.ViewDidAppear(animated);
	}

	private void OnCanBuyChanged(object sender = null, PropertyChangedEventArgs e = null)
	{
		// A buyable deal uses the button's hover color as its resting color, otherwise its
		// disabled color; UpdateColor(true) applies the new default at once instead of fading.
		if (this.ViewModel.CanBuyDeal)
		{
			this.BuyButton.defaultColor = this.BuyButton.hover;
		}
		else
		{
			this.BuyButton.defaultColor = this.BuyButton.disabledColor;
		}
		this.BuyButton.UpdateColor(true);
	}

	private void OnCanPreviousChanged(object sender = null, PropertyChangedEventArgs e = null)
	{
		// Sets the previous button's resting color from CanPressPrevious, taking the color values
		// from NextDealButton.
		if (this.ViewModel.CanPressPrevious)
		{
			this.PreviousDealButton.defaultColor = this.NextDealButton.hover;
		}
		else
		{
			this.PreviousDealButton.defaultColor = this.NextDealButton.disabledColor;
		}
		this.PreviousDealButton.UpdateColor(true);
	}

	private void OnCanNextChanged(object sender = null, PropertyChangedEventArgs e = null)
	{
		// Same pattern for the next button, driven by CanPressNext.
		if (this.ViewModel.CanPressNext)
		{
			this.NextDealButton.defaultColor = this.NextDealButton.hover;
		}
		else
		{
			this.NextDealButton.defaultColor = this.NextDealButton.disabledColor;
		}
		this.NextDealButton.UpdateColor(true);
	}

	public void ShowLoading(bool show)
	{
		GameController.Instance.Log("Loading: " + show);
		// NGUI draws higher panel depths over lower ones, so depth 100 places the overlay above
		// panels with smaller depths.
		this.LoadingPanel.depth = 100;
		this.LoadingPanel.gameObject.SetActive(show);
		if (show)
		{
			// Turns the image -180 degrees every 0.5 s; Incremental looping adds each turn to the
			// last, so it keeps spinning instead of snapping back, and -1 loops means no end.
			this.ImageLoading.transform.DORotate(new Vector3(0f, 0f, -180f), 0.5f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).Play<Tweener>();
			return;
		}
		// DOKill(true) completes and removes the rotation tween so the spinner stops once the
		// overlay is hidden.
		this.ImageLoading.transform.DOKill(true);
	}

	private void OnStart()
	{
		// Fades TitleEffect.alpha to 0 over 1 second and back again (Yoyo) forever with linear
		// easing, running alongside the looping move started in Awake.
		DOTween.To(() => this.TitleEffect.alpha, delegate(float x)
		{
			this.TitleEffect.alpha = x;
		}, 0f, 1f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear).Play();
	}

	public UITexture SpecialDealTexture;

	public UIButton BuyButton;

	public UIButton NextDealButton;

	public UIButton PreviousDealButton;

	public UILabel RemainingTimeLabel;

	public UIButton CloseButton;

	public UILabel LocalPrice;

	/// <summary>
	/// Overlay toggled by ShowLoading; ImageLoading is the sprite it rotates.
	/// </summary>
	public UIPanel LoadingPanel;

	public UISprite ImageLoading;

	public UILabel BuyLabel;

	public UILabel InfoTitle;

	public UIScrollView InfoScrollView;

	public UIKit.UICollectionView SpecialDealItemList;

	public UIButton InfoBtn;

	/// <summary>
	/// Blocker button shown behind the info panel; clicking it runs OnBlockBtnClicked.
	/// </summary>
	public UIButton Block;

	public GameObject InfoContainer;

	public GameObject InfoPositioner;

	/// <summary>
	/// Duration in seconds of the info panel's slide tweens.
	/// </summary>
	public float TweenDuration;

	public UIGrid InfoGrid;

	public UISprite TitleEffect;

	public AnimationCurve TitleEffectCurve;

	[Header("Deal Reward")]
	public GameObject MainContainer;

	public GameObject ExtraPanel;

	public GameObject UnlockPopup;

	public UITexture DealRewardThumbnail;

	public GameObject DealRewardContainer;

	public UILabel DealRewardLabel;

	public UITexture DealRewardTexture;

	public UIButton BtnViewDealReward;

	/// <summary>
	/// The Y the info panel is moved to before its opening and closing tweens.
	/// </summary>
	public float PopupStartingPoint = -800f;
}
