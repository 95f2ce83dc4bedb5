/*
 * Drives one mystery-box cell. Once the view model is attached it binds the reward images, then
 * listens for changes to the box, its State, BoxFade and ShakeBox. State changes rebuild
 * visibility through OnUserMysteryBoxChanged, BoxFade plays alpha or scale tweens, and ShakeBox
 * wobbles a closed box. Both the tap handler and the refresh write the box position into the view
 * model before calling into it.
 */
using System.Linq;
using DG.Tweening;
using SellaZo.Models.DB;
using UnityEngine;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;

public class MysteryBoxElementView : BaseCollectionViewCell<MysteryBoxElementViewModel> {
	public UIWidget FadeObject;
	public UISprite BoxSprite;
	public UISprite CurrencySprite;
	public UITexture rewardTexture;

	public UIButton OpenButton;
	public UILabel CurrencyAmountLabel;
	public UISprite TickLabel;
	public GameObject EffectGroup;

	protected override void Awake() {
		base.Awake();
		this.DelayBind(() => {
			var set = this.CreateBindingSet<MysteryBoxElementView, MysteryBoxElementViewModel>();
			set.Bind(rewardTexture).To(vm => vm.Thumbnail);
			set.Bind(rewardTexture.gameObject).For("active").To(vm => vm.Thumbnail).WithConversion(Converters.NotEqualTo, string.Empty);
			set.Bind(CurrencySprite).To(vm => vm.AtlasThumbnail);
			set.Apply();

			AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.UserMysteryBox, (s, e) => this.OnUserMysteryBoxChanged()));
			AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.BoxFade, (s, e) => this.OnBoxFadeChanged()));
			AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ShakeBox, (s, e) => this.OnShakeBoxChanged()));
			AddDisposable(ViewModel.UserMysteryBox.WeakSubscribe(() => ViewModel.UserMysteryBox.State, (s, e) => this.OnUserMysteryBoxChanged()));

			// Subscriptions fire only on later changes, so one direct call syncs the cell with the
			// state it starts in.
			this.OnUserMysteryBoxChanged();

			// World position is stored before the command runs so the command sees where the box
			// sits on screen; the refresh path stores localPosition instead.
			UIEventListener.Get(OpenButton.gameObject).onClick += (go) => {
				ViewModel.Position = this.BoxSprite.transform.position;
				ViewModel.OnOpenCommand.Execute(null);
			};
		});
	}

	/// <summary>
	/// Turning shake off rewinds and kills the tweens tagged with BoxSprite, which returns the
	/// sprite to its pre-shake rotation.
	/// </summary>
	void OnShakeBoxChanged() {
		if (!ViewModel.ShakeBox) {
			this.BoxSprite.DORewind(true);
			this.BoxSprite.DOKill();
			return;
		}

		if (ViewModel.UserMysteryBox.State == UserMysteryBox.BoxState.CLOSE && ViewModel.ShakeBox) {
			// A 20 degree punch around Z over 2 seconds with 5 vibrations; the BoxSprite id lets
			// both the off branch and the completion callback rewind and kill it.
			this.BoxSprite.transform.DOPunchRotation(new Vector3(0, 0, 20), 2, 5, 1).OnComplete(() => {
				this.BoxSprite.DORewind(true);
				this.BoxSprite.DOKill();
			}).SetId(this.BoxSprite);
		}

	}

	/// <summary>
	/// DOTween.To takes an end value and a duration, so fromValue is the target alpha and toValue
	/// the seconds: FadeIn reaches alpha 1 in 1.5 s, FadeOut reaches 0 in 1.5 s, and the Instant
	/// cases snap in zero seconds.
	/// </summary>
	void OnBoxFadeChanged() {
		Sequence boxRotationSequence;
		float fromValue = 1;
		float toValue = 1.5f;

		switch (ViewModel.BoxFade) {
		case MysteryBoxElementViewModel.Transition.FadeIn:
			fromValue = 1;

			// Killing tweens tagged FadeObject first keeps a new fade from fighting an unfinished
			// one.
			DOTween.Kill(FadeObject);
			DOTween.To(() => FadeObject.alpha, x => FadeObject.alpha = x, fromValue, toValue)
				.SetId(FadeObject)
				.SetEase(Ease.Linear)
				.Play();
			break;
		case MysteryBoxElementViewModel.Transition.FadeOut:
			fromValue = 0f;

			DOTween.Kill(FadeObject);
			DOTween.To(() => FadeObject.alpha, x => FadeObject.alpha = x, fromValue, toValue)
				.SetId(FadeObject)
				.SetEase(Ease.Linear)
				.Play();
			break;
		case MysteryBoxElementViewModel.Transition.InstantIn:
			fromValue = 1;
			toValue = 0;

			DOTween.Kill(FadeObject);
			DOTween.To(() => FadeObject.alpha, x => FadeObject.alpha = x, fromValue, toValue)
				.SetId(FadeObject)
				.SetEase(Ease.Linear)
				.Play();
			break;
		case MysteryBoxElementViewModel.Transition.InstantInBox:
			fromValue = 1;
			toValue = 0;

			ShowBox();

			DOTween.Kill(FadeObject);
			DOTween.To(() => FadeObject.alpha, x => FadeObject.alpha = x, fromValue, toValue)
				.SetId(FadeObject)
				.SetEase(Ease.Linear)
				.Play();
			break;
		case MysteryBoxElementViewModel.Transition.InstantOut:
			fromValue = 0f;
			toValue = 0;

			DOTween.Kill(FadeObject);
			DOTween.To(() => FadeObject.alpha, x => FadeObject.alpha = x, fromValue, toValue)
				.SetId(FadeObject)
				.SetEase(Ease.Linear)
				.Play();
			break;
		case MysteryBoxElementViewModel.Transition.Pop:
			// Scales FadeObject to 2 with a bounce over 0.5 s, then back to 1 over 0.3 s; this
			// sequence has no id, so the Kill calls above do not stop it.
			boxRotationSequence = DOTween.Sequence();
			boxRotationSequence.SetAutoKill(true);
			boxRotationSequence.Append(this.FadeObject.transform.DOScale(2f, .5f).SetEase(Ease.OutBounce));
			boxRotationSequence.Append(this.FadeObject.transform.DOScale(1f, .3f).SetEase(Ease.Linear));
			boxRotationSequence.Play();
			break;
		case MysteryBoxElementViewModel.Transition.PopInFromBox:
			// Resets to the bare box, waits 0.1 s, scales BoxSprite to 1.4 and back to 1 over 0.3
			// s each, then refreshes from State, so the reward appears about 0.7 s after the
			// transition starts.
			ShowBox();

			boxRotationSequence = DOTween.Sequence();
			boxRotationSequence.SetAutoKill(true);
			boxRotationSequence.AppendInterval(0.1f);
			boxRotationSequence.Append(this.BoxSprite.transform.DOScale(1.4f, .3f).SetEase(Ease.InExpo));
			boxRotationSequence.Append(this.BoxSprite.transform.DOScale(1f, .3f).SetEase(Ease.Linear));
			boxRotationSequence.AppendCallback(() => OnUserMysteryBoxChanged());
			boxRotationSequence.Play();
			break;
		}
	}

	/// <summary>
	/// Hides every reward element and leaves only the closed box sprite visible.
	/// </summary>
	void ShowBox() {
		this.BoxSprite.gameObject.SetActive(true);
		this.rewardTexture.gameObject.SetActive(false);
		this.CurrencySprite.gameObject.SetActive(false);
		this.TickLabel.gameObject.SetActive(false);
		this.EffectGroup.gameObject.SetActive(false);
		this.CurrencyAmountLabel.gameObject.SetActive(false);

	}

	void OnUserMysteryBoxChanged() {
		ViewModel.Position = this.BoxSprite.transform.localPosition;
		ViewModel.OnUserMysteryBoxChanged();

		// Colours go back to white first because the SHOW branch tints them translucent, and that
		// tint would otherwise stay after a state change.
		this.CurrencySprite.color = Color.white;
		this.rewardTexture.color = Color.white;

		this.TickLabel.gameObject.SetActive(false);

		if (ViewModel.UserMysteryBox.State == UserMysteryBox.BoxState.CLOSE) {
			ShowBox();
		} else if (ViewModel.UserMysteryBox.State == UserMysteryBox.BoxState.OPEN) {
			// The amount label appears only for a positive Amount: 0 hides it, while 50 shows "50"
			// in opaque black.
			CurrencyAmountLabel.gameObject.SetActive(ViewModel.UserMysteryBox.Amount > 0);
			this.CurrencyAmountLabel.color = new Color(0, 0, 0, 1);
			this.BoxSprite.gameObject.SetActive(false);
			EffectGroup.gameObject.SetActive(true);
			this.CurrencyAmountLabel.text = ViewModel.UserMysteryBox.Amount.ToString();

			// Currency-like rewards show the currency sprite and item-like ones hide it; any other
			// reward type leaves the sprite as it was.
			switch (ViewModel.UserMysteryBox.RewardType) {

			case MysteryBoxTypeEnum.LowCash:
			case MysteryBoxTypeEnum.MediumCash:
			case MysteryBoxTypeEnum.HighCash:
			case MysteryBoxTypeEnum.LowGem:
			case MysteryBoxTypeEnum.HighGem:
			case MysteryBoxTypeEnum.Ticket:
			case MysteryBoxTypeEnum.XP:
				this.CurrencySprite.gameObject.SetActive(true);
				break;
			case MysteryBoxTypeEnum.Item:
			case MysteryBoxTypeEnum.Furniture:
			case MysteryBoxTypeEnum.Wallpaper:
			case MysteryBoxTypeEnum.FloorTile:
				this.CurrencySprite.gameObject.SetActive(false);
				break;
			default:
				break;
			}

		} else if (ViewModel.UserMysteryBox.State == UserMysteryBox.BoxState.SHOW) {
			// SHOW uses dark grey text, no effect group, and half-transparent reward images.
			CurrencyAmountLabel.gameObject.SetActive(ViewModel.UserMysteryBox.Amount > 0);
			this.CurrencyAmountLabel.color = new Color(0.3019608f, 0.3019608f, 0.3019608f, 1);	
			this.BoxSprite.gameObject.SetActive(false);
			this.TickLabel.gameObject.SetActive(false);
			this.CurrencyAmountLabel.text = ViewModel.UserMysteryBox.Amount.ToString();

			this.CurrencySprite.color = Grey();
			this.rewardTexture.color = Grey();

			EffectGroup.gameObject.SetActive(false);

			switch (ViewModel.UserMysteryBox.RewardType) {
			case MysteryBoxTypeEnum.LowCash:
			case MysteryBoxTypeEnum.MediumCash:
			case MysteryBoxTypeEnum.HighCash:
			case MysteryBoxTypeEnum.LowGem:
			case MysteryBoxTypeEnum.HighGem:
			case MysteryBoxTypeEnum.Ticket:
			case MysteryBoxTypeEnum.XP:
				this.CurrencySprite.gameObject.SetActive(true);
				break;
			case MysteryBoxTypeEnum.Item:
			case MysteryBoxTypeEnum.Furniture:
			case MysteryBoxTypeEnum.Wallpaper:
			case MysteryBoxTypeEnum.FloorTile:
				this.CurrencySprite.gameObject.SetActive(false);
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// White at alpha 0.5, so tinting keeps the image colours and only makes the image half
	/// transparent.
	/// </summary>
	Color Grey() {
		return new Color(1, 1, 1, .5f);
	}
}
