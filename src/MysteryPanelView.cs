/*
 * Runs the mystery panel's Unity view. It binds NGUI widgets to MysteryPanelViewModel through
 * MvvmCross, then reacts to view-model property changes by sliding pop-ups in and out with DOTween
 * sequences. ViewDidLoad captures layout heights, applies the bindings and registers weak
 * subscriptions. It then calls each handler once so the widgets match the current state before any
 * change arrives. A pick flows from RewardUserMysteryBox through OpenBoxPreAnimation into
 * OnRewardUserMysteryBoxChanged, which shows the reward and hands control back to the view model
 * through its commands. A tick registered under TIME_KEY refreshes the countdowns and shakes a
 * random box until the view disappears.
 */
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Views;
using DG.Tweening;
using EvdaFen.Data;
using EvdaFen.MvvmCross.ViewModels;
using SellaZo.Models.DB;
using Pathfinding;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using UIKit;
using UnityEngine;

[MvxUnityView("Views/UI/MysteryPanelView")]
public class MysteryPanelView : BaseCollectionViewController<MysteryPanelViewModel>, IMvxModalUnityView, IMvxView, Cirrious.CrossCore.Core.IMvxDataConsumer
{
    /// <summary>
    /// Whole panel widget. Its alpha drops to near zero while the reward pop-up holds during a box
    /// opening, and goes back to 1 afterwards.
    /// </summary>
    public UIWidget Container;
    public UILabel MainTitleLabel;
    public AnimationCurve Curve;
    /// <summary>
    /// Activated at the start of the box-opening animation. It is deactivated only at the end of
    /// the reward pop-up sequence.
    /// </summary>
    public GameObject Blocker;
    public UISprite Background;
    public UIButton BtnClose;
    public ToggleManager ToggleManager;
    public UIButton TopTicketBtn;
    public UILabel TicketLabel;
    /// <summary>
    /// Particle objects are toggled, never created. MoveCurrencyParticleEffectTo reparents
    /// AssetParticleEffect or CurrencyParticleEffect under whichever reward positioner is in use.
    /// </summary>
    public GameObject AssetParticleEffect;
    public GameObject CurrencyParticleEffect;
    public GameObject CurrencySparkleEffect;
    public GameObject SetParticleEffect;
    public UILabel TimerLabel;
    public UILabel PickLabel;
    public UIButton RefreshBtn;
    public UILabel RefreshTitleLabel;
    public UILabel RefreshCostLabel;
    /// <summary>
    /// Shown when the user's MysteryBoxPick equals the service's MaxMysteryPick, and hidden when
    /// the BOX tab is applied.
    /// </summary>
    public GameObject BoxIndicator;
    public UICollectionView MysteryBoxList;
    public GameObject OpenBoxEffectContainer;
    /// <summary>
    /// Starts at the picked box's world position. It is tweened to its parent's local origin while
    /// scaling up to 2.4.
    /// </summary>
    public GameObject OpenBoxEffectPositioner;
    public ParticleSystem OpenBoxParticle;
    public UIButton InfoBtn;
    public GameObject InfoContainer;
    public GameObject InfoPositioner;
    public UIButton InfoOkayBtn;
    public GameObject TicketInfoContainer;
    public GameObject TicketInfoPositioner;
    public UIButton TicketInfoOkayBtn;
    [Header("Collection")]
    public UICollectionView MysterySetList;
    /// <summary>
    /// Shown while MysteryService.NewMysterySetCount has entries; applying the COLLECTION tab hides
    /// it.
    /// </summary>
    public GameObject CollectionIndicator;
    [Header("Extra Panel")]
    public GameObject AssetRewardContainer;
    [Header("Extra Panel")]
    public GameObject AssetRewardPositioner;
    [Header("Extra Panel")]
    public GameObject AssetRewardSetContainer;
    public UILabel AssetRewardTitleLabel;
    public UILabel AssetRewardNameLabel;
    public UILabel AssetRewardCollectionLabel;
    public UILabel AssetRewardTitleShadowLabel;
    public UILabel AssetCountLabel;
    public UITexture AssetRewardThumbnail;
    public UITexture AssetRewardCollectionThumbnail;
    public GameObject CurrencyRewardContainer;
    public GameObject CurrencyRewardPositioner;
    public UILabel CurrencyRewardTitleLabel;
    public UILabel CurrencyRewardTitleShadowLabel;
    public UILabel CurrencyRewardNameLabel;
    public UISprite CurrencyRewardThumbnail;
    public GameObject UnlockContentContainer;
    public GameObject UnlockContentPositioner;
    public UILabel TicketCostLabel;
    public UILabel GemCostLabel;
    public UIButton CloseUnlockContentBtn;
    public UIButton TicketBtn;
    public UIButton GemBtn;
    public GameObject NotEnoughCurrencyContainer;
    public GameObject NotEnoughCurrencyPositioner;
    public UILabel NotEnoughCurrencyGemCostLabel;
    public UIButton CloseNotEnoughCurrencyBtn;
    public UIButton NotEnoughCurrencyBuyBtn;
    public GameObject SetRewardContainer;
    public GameObject SetRewardPositioner;
    public GameObject SetGemContainer;
    public UILabel SetRewardGemLabel;
    public UILabel SetRewardName;
    public UITexture SetRewardThumbnail;
    [Header("Collection Content")]
    public UICollectionView MysterySetContentList;
    public UITable TitleTable;
    public UIButton ContentBackBtn;
    public UILabel TitleLabel;
    public UILabel CountLabel;
    public UILabel GemAmountLabel;
    /// <summary>
    /// Shown only when the user already owns the set's reward content.
    /// </summary>
    public UISprite CollectionRewardTickSprite;
    public UITexture CollectionImage;
    public UITexture CollectionRewardImage;
    [Header("Cheat")]
    public GameObject CheatContainer;
    public UILabel LastRewardType;
    public UILabel CleanupTTimer;
    public UILabel DressFrintureTTimer;
    public UILabel VoteTTimer;
    public UIButton CleanupTTimerBtn;
    public UIButton DressFrintureTTimerBtn;
    public UIButton VoteTTimerBtn;
    public UIButton CheatUnlockBtn;
    /// <summary>
    /// Background height read in ViewDidLoad before any tab change resizes it. Every layout except
    /// a short collection content list restores it.
    /// </summary>
    private int NormalHeight;
    /// <summary>
    /// NormalHeight minus one content grid cell. For example, 900 minus a 150 cell gives 750. Used
    /// when a set has six or fewer entries.
    /// </summary>
    private int ShortenHeight;
    [Header("Box")]
    public static readonly string TIME_KEY = "MysteryPanelBoxTimer";
    /// <summary>
    /// Local Y where every pop-up positioner is parked before sliding in, and where it slides back
    /// before its container is hidden.
    /// </summary>
    public float PopupStartingPoint = -800f;
    /// <summary>
    /// Seconds for each slide. The reward pop-ups hold 3.5 seconds between the slide in and the
    /// slide out.
    /// </summary>
    public float TweenDuration = 0.5f;
    public AnimationCurve BoxJumpOutCurve;
    public AnimationCurve BoxShakeCurve;
    /// <summary>
    /// Game time of the next allowed box shake, so the first shake can fire once gameTime reaches
    /// 1.
    /// </summary>
    private float _NextShakeTime = 1f;

    protected override void ViewDidLoad()
    {
        base.ViewDidLoad();
        // Must be read before OnMysteryPanelTabChanged runs at the end of this method, because
        // that method overwrites Background.height.
        this.NormalHeight = this.Background.height;
        this.ShortenHeight = this.NormalHeight - ((int) this.MysterySetContentList.Grid.cellHeight);
        MvxFluentBindingDescriptionSet<MysteryPanelView, MysteryPanelViewModel> bindingSet = this.CreateBindingSet<MysteryPanelView, MysteryPanelViewModel>();
        // Each collection view gets its own MvxCollectionViewSource. The source is assigned to the
        // widget and bound to the matching view-model list so the cells follow that list.
        MvxCollectionViewSource mysterySetSource = new MvxCollectionViewSource(this.MysterySetList);
        this.MysterySetList.Source = mysterySetSource;
        bindingSet.Bind<MvxCollectionViewSource>(mysterySetSource).To((MysteryPanelViewModel vm) => vm.MysterySetList);
        MvxCollectionViewSource mysteryBoxSource = new MvxCollectionViewSource(this.MysteryBoxList);
        this.MysteryBoxList.Source = mysteryBoxSource;
        bindingSet.Bind<MvxCollectionViewSource>(mysteryBoxSource).To((MysteryPanelViewModel vm) => vm.MysteryBoxList);
        MvxCollectionViewSource mysterySetContentSource = new MvxCollectionViewSource(this.MysterySetContentList);
        this.MysterySetContentList.Source = mysterySetContentSource;
        bindingSet.Bind<MvxCollectionViewSource>(mysterySetContentSource).To((MysteryPanelViewModel vm) => vm.MysterySetContentList);
        bindingSet.Bind<UILabel>(this.TicketLabel).To((MysteryPanelViewModel vm) => vm.UserDataService.UserData.UserTicket);
        bindingSet.Bind<UIButton>(this.BtnClose).To((MysteryPanelViewModel vm) => vm.CloseCommand);
        bindingSet.Bind<UIButton>(this.NotEnoughCurrencyBuyBtn).To((MysteryPanelViewModel vm) => vm.NotEnoughCurrencyBuyCommand);
        bindingSet.Bind<UIButton>(this.TopTicketBtn).To((MysteryPanelViewModel vm) => vm.TopTicketButtonClickedCommand);
        bindingSet.Bind<UIButton>(this.CheatUnlockBtn).To((MysteryPanelViewModel vm) => vm.UnlockPressedCommand);
        bindingSet.Bind<UIButton>(this.RefreshBtn).To((MysteryPanelViewModel vm) => vm.RefreshCommand);
        bindingSet.Bind<UITexture>(this.AssetRewardThumbnail).To((MysteryPanelViewModel vm) => vm.RewardThumbnail);
        bindingSet.Bind<UITexture>(this.AssetRewardCollectionThumbnail).To((MysteryPanelViewModel vm) => vm.AssetRewardCollectionThumbnail);
        // Activates the collection thumbnail object only when the bound value differs from
        // string.Empty. It uses the same property as the texture binding above.
        bindingSet.Bind<GameObject>(this.AssetRewardCollectionThumbnail.gameObject).For("active").To((MysteryPanelViewModel vm) => vm.AssetRewardCollectionThumbnail).WithConversion(Converters.NotEqualTo, string.Empty);
        bindingSet.Bind<UISprite>(this.CurrencyRewardThumbnail).To((MysteryPanelViewModel vm) => vm.RewardThumbnail);
        bindingSet.Bind<UITexture>(this.CollectionImage).To((MysteryPanelViewModel vm) => vm.CollectionImage);
        bindingSet.Bind<UITexture>(this.CollectionRewardImage).To((MysteryPanelViewModel vm) => vm.CollectionRewardImage);
        // The set-complete pop-up uses the same CollectionRewardImage binding as the collection
        // content header.
        bindingSet.Bind<UITexture>(this.SetRewardThumbnail).To((MysteryPanelViewModel vm) => vm.CollectionRewardImage);
        bindingSet.Bind<GameObject>(this.CheatUnlockBtn.gameObject).For("active").To((MysteryPanelViewModel vm) => vm.UserDataService.UserData.IsCheating);
        // Bindings take effect only once Apply is called, and the handler calls below expect them
        // in place.
        bindingSet.Apply();
        // AddDisposable keeps the returned tokens; a weak subscription stops firing once its token
        // is collected. Passing NONE makes the tab handler read the view model's current tab.
        this.AddDisposable(this.ViewModel.WeakSubscribe<MysteryPanelTab>(() => this.ViewModel.MysteryPanelTab, (object s, PropertyChangedEventArgs e) => this.OnMysteryPanelTabChanged(MysteryPanelTab.NONE)));
        this.AddDisposable(this.ViewModel.WeakSubscribe<bool>(() => this.ViewModel.IsServerTimeReady, (object s, PropertyChangedEventArgs e) => this.OnServerTimeReadyChanged()));
        // MysteryBoxPick has two subscribers here. This one updates the pick label and refresh
        // button; the one further down updates the tab badges.
        this.AddDisposable(this.ViewModel.UserDataService.UserData.WeakSubscribe<int>(() => this.ViewModel.UserDataService.UserData.MysteryBoxPick, (object s, PropertyChangedEventArgs e) => this.OnMysteryBoxPickChanged(false)));
        // Every box-opening animation and reward pop-up starts from a change of
        // RewardUserMysteryBox.
        this.AddDisposable(this.ViewModel.WeakSubscribe<UserMysteryBox>(() => this.ViewModel.RewardUserMysteryBox, (object s, PropertyChangedEventArgs e) => this.OpenBoxPreAnimation()));
        this.AddDisposable(this.ViewModel.WeakSubscribe<UserMysterySet>(() => this.ViewModel.SelectedUserMysterySet, (object s, PropertyChangedEventArgs e) => this.OnSelectedUserMysterySetChanged()));
        this.AddDisposable(this.ViewModel.WeakSubscribe<MysteryContentElementViewModel>(() => this.ViewModel.SelectedMysterySetContentVM, (object s, PropertyChangedEventArgs e) => this.OnSelectedMysterySetContentChanged()));
        this.AddDisposable(this.ViewModel.WeakSubscribe<MysterySet>(() => this.ViewModel.SelectedRewardMysterySet, (object s, PropertyChangedEventArgs e) => this.OnSelectedRewardMysterySetChanged()));
        this.AddDisposable(this.ViewModel.WeakSubscribe<int>(() => this.ViewModel.RemainingTicket, (object s, PropertyChangedEventArgs e) => this.OnRemainingTicketChanged()));
        this.AddDisposable(GameController.Instance.MysteryService.WeakSubscribe<List<int>>(() => GameController.Instance.MysteryService.NewMysterySetCount, (object s, PropertyChangedEventArgs e) => this.OnNewMysterySetCountChanged()));
        this.AddDisposable(this.ViewModel.UserDataService.UserData.WeakSubscribe<int>(() => this.ViewModel.UserDataService.UserData.MysteryBoxPick, (object s, PropertyChangedEventArgs e) => this.OnNewMysterySetCountChanged()));
        this.AddDisposable(this.ViewModel.UserDataService.UserData.WeakSubscribe<bool>(() => this.ViewModel.UserDataService.UserData.IsCheating, (object s, PropertyChangedEventArgs e) => this.OnIsCheatingChanged()));
        // Pop-ups are hidden first so none starts visible. The calls after it push the current
        // state into the widgets, because weak subscriptions fire only on later changes.
        this.InitObjects();
        this.OnServerTimeReadyChanged();
        this.OnMysteryBoxPickChanged(true);
        this.OnNewMysterySetCountChanged();
        this.OnIsCheatingChanged();
        // Toggle names are compared with the enum names. A toggle named BOX maps to BOX and any
        // other toggle to COLLECTION.
        this.ToggleManager.OnToggleButtonClick += delegate (UIButton btn) {
            MysteryPanelTab tab = this.ToggleManager.GetToggleItem(btn).Name.Equals(MysteryPanelTab.BOX.ToString()) ? MysteryPanelTab.BOX : MysteryPanelTab.COLLECTION;
            // Without server time the box tab is refused. An alert shows and the toggle is put
            // back to COLLECTION visually, without running the command, so the view model's tab
            // stays as it was.
            if ((tab == MysteryPanelTab.BOX) && !this.ViewModel.IsServerTimeReady)
            {
                this.ViewModel.ShowAlert(AlertFactory.CreateMysteryBoxTimerAlert(), null, null);
                this.OnMysteryPanelTabChanged(MysteryPanelTab.COLLECTION);
            }
            else
            {
                this.ViewModel.MysteryPanelTabCommand.Execute(tab);
            }
        };
        // The initial tab follows server-time readiness, matching the toggle rule above.
        if (this.ViewModel.IsServerTimeReady)
        {
            this.OnMysteryPanelTabChanged(MysteryPanelTab.BOX);
        }
        else
        {
            this.OnMysteryPanelTabChanged(MysteryPanelTab.COLLECTION);
        }
    }

    private void OnIsCheatingChanged()
    {
        this.CheatContainer.SetActive(this.ViewModel.UserDataService.UserData.IsCheating);
    }

    private void RemoveParticleEffect(GameObject particleEffect)
    {
        particleEffect.SetActive(false);
    }

    /// <summary>
    /// Parents the effect under the pop-up positioner and centres it so it slides with the pop-up.
    /// RemoveParticleEffect only deactivates it and leaves it parented where it was.
    /// </summary>
    private void MoveCurrencyParticleEffectTo(GameObject particleEffect, GameObject go)
    {
        particleEffect.transform.SetParent(go.transform);
        particleEffect.transform.localPosition = Vector3.zero;
        particleEffect.SetActive(true);
    }

    /// <summary>
    /// Refreshes both tab badges. The collection badge depends only on NewMysterySetCount being
    /// non-empty. The box badge shows only when picks equal MaxMysteryPick exactly, so a user with
    /// fewer picks left sees none.
    /// </summary>
    private void OnNewMysterySetCountChanged()
    {
        if (GameController.Instance.MysteryService.NewMysterySetCount.Count > 0)
        {
            this.CollectionIndicator.gameObject.SetActive(true);
        }
        else
        {
            this.CollectionIndicator.gameObject.SetActive(false);
        }
        if (this.ViewModel.UserDataService.UserData.MysteryBoxPick == this.ViewModel.UserDataService.MaxMysteryPick)
        {
            this.BoxIndicator.gameObject.SetActive(true);
        }
        else
        {
            this.BoxIndicator.gameObject.SetActive(false);
        }
    }

    private void OnRemainingTicketChanged()
    {
        // Zero or a negative count closes the pop-up: it slides back to PopupStartingPoint and the
        // container is hidden when the slide ends. The close button sets RemainingTicket to 0 to
        // reach this branch.
        if (this.ViewModel.RemainingTicket <= 0)
        {
            DG.Tweening.DOTween.Sequence().Append(this.NotEnoughCurrencyPositioner.transform.DOLocalMoveY(this.PopupStartingPoint, this.TweenDuration, false)).AppendCallback(() => this.NotEnoughCurrencyContainer.SetActive(false)).Play<DG.Tweening.Sequence>();
        }
        else
        {
            // Shows the gem equivalent of the missing tickets, as computed by GetGemAmount, before
            // the pop-up is made visible.
            this.NotEnoughCurrencyGemCostLabel.text = GameController.Instance.MysteryService.GetGemAmount(CurrencyType.CURRENCY_TICKET, this.ViewModel.RemainingTicket).ToString();
            this.NotEnoughCurrencyPositioner.transform.localPosition = new Vector3(this.NotEnoughCurrencyPositioner.transform.localPosition.x, this.PopupStartingPoint, this.NotEnoughCurrencyPositioner.transform.localPosition.z);
            this.NotEnoughCurrencyContainer.SetActive(true);
            DG.Tweening.DOTween.Sequence().SetAutoKill<DG.Tweening.Sequence>(true).Append(this.NotEnoughCurrencyPositioner.transform.DOLocalMoveY(0f, this.TweenDuration, false)).Play<DG.Tweening.Sequence>();
        }
    }

    private void OnSelectedRewardMysterySetChanged()
    {
        // A null set changes nothing, because this pop-up hides itself at the end of its own
        // sequence.
        if (this.ViewModel.SelectedRewardMysterySet != null)
        {
            this.SetRewardName.text = $"{this.ViewModel.SelectedRewardMysterySet.DisplayName} collection complete!\nRewards granted!";
            this.SetRewardGemLabel.text = this.ViewModel.SelectedRewardMysterySet.RewardGem.ToString();
            this.SetRewardPositioner.transform.localPosition = new Vector3(this.SetRewardPositioner.transform.localPosition.x, this.PopupStartingPoint, this.SetRewardPositioner.transform.localPosition.z);
            this.SetParticleEffect.SetActive(true);
            this.SetRewardContainer.SetActive(true);
            // With the default TweenDuration the sequence slides in for 0.5 s, plays a sound,
            // holds 3.5 s and slides out for 0.5 s. It then hides the container and particles,
            // about 4.5 s in all. SetAutoKill frees the sequence once it completes.
            DG.Tweening.DOTween.Sequence().SetAutoKill<DG.Tweening.Sequence>(true).Append(this.SetRewardPositioner.transform.DOLocalMoveY(0f, this.TweenDuration, false)).AppendCallback(delegate {
                GameController.Instance.SoundService.PlaySoundEffect("OpenBoxRewardItem", false);
            }).AppendInterval(3.5f).Append(this.SetRewardPositioner.transform.DOLocalMoveY(this.PopupStartingPoint, this.TweenDuration, false)).AppendCallback(() => {
                this.SetRewardContainer.SetActive(false);
                this.SetParticleEffect.SetActive(false);
            }).Play<DG.Tweening.Sequence>();
        }
    }

    private void OnSelectedMysterySetContentChanged()
    {
        // Null closes the unlock pop-up; the close button sets SelectedMysterySetContentVM to null
        // to get here.
        if (this.ViewModel.SelectedMysterySetContentVM == null)
        {
            DG.Tweening.DOTween.Sequence().Append(this.UnlockContentPositioner.transform.DOLocalMoveY(this.PopupStartingPoint, this.TweenDuration, false)).AppendCallback(() => this.UnlockContentContainer.SetActive(false)).Play<DG.Tweening.Sequence>();
        }
        else
        {
            // The ticket price is shown as stored and the gem price is derived from it through
            // GetGemAmount. TicketBtn and GemBtn then call BuySelectedMysterySetContent with the
            // matching currency.
            this.TicketCostLabel.text = this.ViewModel.SelectedMysterySetContentVM.MysterySetContent.TicketCost.ToString();
            this.GemCostLabel.text = GameController.Instance.MysteryService.GetGemAmount(CurrencyType.CURRENCY_TICKET, this.ViewModel.SelectedMysterySetContentVM.MysterySetContent.TicketCost).ToString();
            this.UnlockContentPositioner.transform.localPosition = new Vector3(this.UnlockContentPositioner.transform.localPosition.x, this.PopupStartingPoint, this.UnlockContentPositioner.transform.localPosition.z);
            this.UnlockContentContainer.SetActive(true);
            DG.Tweening.DOTween.Sequence().SetAutoKill<DG.Tweening.Sequence>(true).Append(this.UnlockContentPositioner.transform.DOLocalMoveY(0f, this.TweenDuration, false)).Play<DG.Tweening.Sequence>();
        }
    }

    private void OnSelectedUserMysterySetChanged()
    {
        // Clearing the selection returns to the set list. A selected set switches to the content
        // layout first, then fills the header from MysteryService.
        if (this.ViewModel.SelectedUserMysterySet == null)
        {
            this.OnMysteryPanelTabChanged(MysteryPanelTab.COLLECTION);
        }
        else
        {
            this.OnMysteryPanelTabChanged(MysteryPanelTab.COLLECTION_CONTENT);
            MysterySet mysterySet = GameController.Instance.MysteryService.GetMysterySet(this.ViewModel.SelectedUserMysterySet);
            this.TitleLabel.text = mysterySet.DisplayName;
            int unlockedItemCount = GameController.Instance.MysteryService.GetUnlockedItemCount(mysterySet);
            // The total comes from the FullMysterySetDict entry whose key has the same
            // MysterySetId, so an entry with that id is expected to exist.
            int totalItemCount = (from x in GameController.Instance.MysteryService.FullMysterySetDict
                where x.Key.MysterySetId == mysterySet.MysterySetId
                select x).FirstOrDefault<KeyValuePair<MysterySet, List<MysterySetContent>>>().Value.Count;
            this.CollectionRewardTickSprite.gameObject.SetActive(this.ViewModel.UserDataService.HasUserUnlockItem(mysterySet.RewardContentTypeName, mysterySet.RewardContentId));
            // Equal counts show a coloured Completed tag in NGUI markup. Otherwise a count such as
            // 3 of 8 is shown.
            if (unlockedItemCount == totalItemCount)
            {
                this.CountLabel.text = string.Format("[{0}]Completed[-]", ColorUtility.ToHtmlStringRGB(new Color(0.09019608f, 0.8f, 0.22352941f)));
            }
            else
            {
                this.CountLabel.text = $"{unlockedItemCount} of {totalItemCount}";
            }
            this.GemAmountLabel.text = mysterySet.RewardGem.ToString();
        }
    }

    /// <summary>
    /// Off the BOX tab the reward pop-up is shown at once with its own opening delay. On the BOX
    /// tab a chained animation runs first and then shows the pop-up without that delay.
    /// </summary>
    private void OpenBoxPreAnimation()
    {
        if (this.ViewModel.MysteryPanelTab != MysteryPanelTab.BOX)
        {
            this.OnRewardUserMysteryBoxChanged(true);
        }
        else
        {
            // Background music is lowered for the opening and restored to full volume after the
            // reveal.
            GameController.Instance.SoundService.SetBGMVolume(0.4f);
            this.Blocker.gameObject.SetActive(true);
            this.OpenBoxEffectPositioner.transform.position = this.ViewModel.OpenBoxPosition;
            this.OpenBoxEffectPositioner.transform.localScale = Vector3.one;
            this.OpenBoxEffectContainer.gameObject.SetActive(true);
            // Shared duration for the fly-out tweens and for the interval that waits for them. The
            // two tweens started in the callback run beside the sequence, not inside it.
            float moveBoxTime = 0.7f;
            this.OpenBoxParticle.Stop();
            // First step: every box stops shaking. The picked box vanishes at once because the
            // effect copy takes its place, and every other box fades out.
            DG.Tweening.DOTween.Sequence().SetAutoKill<DG.Tweening.Sequence>(true).AppendCallback(delegate {
                foreach (MysteryBoxElementViewModel vm in this.ViewModel.MysteryBoxList)
                {
                    vm.ShakeBox = false;
                    if (vm.UserMysteryBox.UserMysteryBoxId == this.ViewModel.RewardUserMysteryBox.UserMysteryBoxId)
                    {
                        vm.BoxFade = MysteryBoxElementViewModel.Transition.InstantOut;
                    }
                    else
                    {
                        vm.BoxFade = MysteryBoxElementViewModel.Transition.FadeOut;
                    }
                }
            }).AppendCallback(delegate {
                // Position and scale are set again so the fly-out always starts from the picked
                // box at scale 1.
                this.OpenBoxEffectPositioner.transform.localScale = Vector3.one;
                this.OpenBoxEffectPositioner.transform.position = this.ViewModel.OpenBoxPosition;
                this.OpenBoxEffectPositioner.transform.DOLocalMove(Vector3.zero, moveBoxTime, false);
                this.OpenBoxEffectPositioner.transform.DOScale(new Vector3(2.4f, 2.4f, 2.4f), moveBoxTime);
            }).AppendInterval(moveBoxTime).AppendCallback(delegate {
                GameController.Instance.SoundService.PlaySoundEffect("OpenBox", false);
                this.OpenBoxParticle.Play();
            }).Append(this.OpenBoxEffectPositioner.transform.DOPunchRotation(new Vector3(0f, 0f, 20f), 3f, 5, 1f)).AppendCallback(delegate {
                // The reward pop-up appears with no opening delay and the effect is hidden. The
                // panel drops to near-zero alpha for the 3.5 s that the pop-up holds.
                this.OnRewardUserMysteryBoxChanged(false);
                this.OpenBoxEffectContainer.gameObject.SetActive(false);
                this.Container.alpha = 0.001f;
            }).AppendInterval(3.5f).AppendCallback(delegate {
                // After the hold the panel is visible again and each box is restored instantly.
                // Unopened boxes other than the picked one use InstantInBox and the rest use
                // InstantIn.
                this.Container.alpha = 1f;
                foreach (MysteryBoxElementViewModel vm in this.ViewModel.MysteryBoxList)
                {
                    vm.ShakeBox = false;
                    if ((vm.UserMysteryBox.UserMysteryBoxId != this.ViewModel.RewardUserMysteryBox.UserMysteryBoxId) && (vm.UserMysteryBox.State != UserMysteryBox.BoxState.OPEN))
                    {
                        vm.BoxFade = MysteryBoxElementViewModel.Transition.InstantInBox;
                    }
                    else
                    {
                        vm.BoxFade = MysteryBoxElementViewModel.Transition.InstantIn;
                    }
                }
            }).AppendCallback(delegate {
                GameController.Instance.SoundService.SetBGMVolume(1f);
                // A separate sequence staggers the boxes' pop-in after the music volume is
                // restored.
                DG.Tweening.Sequence s = DG.Tweening.DOTween.Sequence().SetAutoKill<DG.Tweening.Sequence>(true);
                float atPosition = 0.5f;
                float insertPosition = atPosition;
                GameController.Instance.Log("Picks: " + this.ViewModel.UserDataService.UserData.MysteryBoxPick);
                // With no picks left every unopened box is revealed. The picked box pops at 0.5 s
                // and each other unopened box at 0.5 plus 0.4 times its order, giving 0.9 s, 1.3
                // s, 1.7 s and so on.
                if (this.ViewModel.UserDataService.UserData.MysteryBoxPick <= 0)
                {
                    int boxOrder = 1;
                    foreach (MysteryBoxElementViewModel box in this.ViewModel.MysteryBoxList)
                    {
                        MysteryBoxElementViewModel temp = box;
                        bool IsPickedBox = temp.UserMysteryBox.UserMysteryBoxId == this.ViewModel.RewardUserMysteryBox.UserMysteryBoxId;
                        insertPosition = atPosition + (boxOrder * 0.4f);
                        if (IsPickedBox)
                        {
                            insertPosition = atPosition;
                        }
                        s.InsertCallback(insertPosition, () => {
                            if (IsPickedBox)
                            {
                                temp.BoxFade = MysteryBoxElementViewModel.Transition.Pop;
                            }
                            else if (temp.UserMysteryBox.State != UserMysteryBox.BoxState.OPEN)
                            {
                                temp.BoxFade = MysteryBoxElementViewModel.Transition.PopInFromBox;
                            }
                        });
                        // Only unopened boxes other than the picked one advance the order. Already
                        // opened boxes do not push later ones back, and their callback changes
                        // nothing.
                        if (!IsPickedBox && (temp.UserMysteryBox.State != UserMysteryBox.BoxState.OPEN))
                        {
                            boxOrder++;
                        }
                    }
                }
                else
                {
                    // With picks remaining, only the picked box pops, at 0.5 s.
                    foreach (MysteryBoxElementViewModel box in this.ViewModel.MysteryBoxList)
                    {
                        MysteryBoxElementViewModel temp = box;
                        if (temp.UserMysteryBox.UserMysteryBoxId == this.ViewModel.RewardUserMysteryBox.UserMysteryBoxId)
                        {
                            s.InsertCallback(insertPosition, delegate {
                                temp.BoxFade = MysteryBoxElementViewModel.Transition.Pop;
                            });
                        }
                    }
                }
                s.Play<DG.Tweening.Sequence>();
            }).Play<DG.Tweening.Sequence>();
        }
    }

    /// <summary>
    /// Fills and animates the reward pop-up for RewardUserMysteryBox. With buyDirectly true it
    /// plays the opening sound and waits 3.5 s before sliding in. With false it snaps into place at
    /// once, because the box animation has already played.
    /// </summary>
    private void OnRewardUserMysteryBoxChanged(bool buyDirectly = true)
    {
        GameObject rewardUIContainer = null;
        GameObject go = null;
        GameObject particleEffect = null;
        bool isGemReward = false;
        // The command runs before RewardType, AssetRewardCollectionThumbnail and RewardAssetSet
        // are read below.
        this.ViewModel.RewardBoxChangeCommand.Execute(null);
        this.LastRewardType.text = "Last reward: " + this.ViewModel.RewardUserMysteryBox.RewardType;
        switch (this.ViewModel.RewardUserMysteryBox.RewardType)
        {
            // Asset rewards use the asset pop-up. Its title says a collection item was found
            // whenever a collection thumbnail is set.
            case MysteryBoxTypeEnum.Furniture:
            case MysteryBoxTypeEnum.Wallpaper:
            case MysteryBoxTypeEnum.FloorTile:
            case MysteryBoxTypeEnum.Item:
            case MysteryBoxTypeEnum.Pose:
                particleEffect = this.AssetParticleEffect;
                rewardUIContainer = this.AssetRewardContainer;
                go = this.AssetRewardPositioner;
                if (!string.IsNullOrEmpty(this.ViewModel.AssetRewardCollectionThumbnail))
                {
                    this.AssetRewardTitleLabel.text = string.Format("Collection item found!!", new object[0]);
                    this.AssetRewardTitleShadowLabel.text = string.Format(string.Empty, new object[0]);
                }
                else
                {
                    this.AssetRewardTitleLabel.text = string.Format("You found an item!", new object[0]);
                    this.AssetRewardTitleShadowLabel.text = string.Format(string.Empty, new object[0]);
                }
                this.AssetRewardNameLabel.text = string.Format(this.ViewModel.RewardUserMysteryBox.DisplayName(this.ViewModel.UserDataService), new object[0]);
                // With a reward set, shows the set's name and progress such as 2 of 5 found. The
                // counts are taken the same way as in the collection content header.
                if (this.ViewModel.RewardAssetSet != null)
                {
                    this.AssetRewardSetContainer.SetActive(true);
                    int unlockedItemCount = GameController.Instance.MysteryService.GetUnlockedItemCount(this.ViewModel.RewardAssetSet);
                    int totalItemCount = (from x in GameController.Instance.MysteryService.FullMysterySetDict
                        where x.Key.MysterySetId == this.ViewModel.RewardAssetSet.MysterySetId
                        select x).FirstOrDefault<KeyValuePair<MysterySet, List<MysterySetContent>>>().Value.Count;
                    this.AssetRewardCollectionLabel.text = $"{this.ViewModel.RewardAssetSet.DisplayName}";
                    this.AssetCountLabel.text = $"{unlockedItemCount} of {totalItemCount} found";
                }
                else
                {
                    this.AssetRewardSetContainer.SetActive(false);
                    this.AssetRewardCollectionLabel.text = string.Empty;
                    this.AssetCountLabel.text = string.Empty;
                }
                break;

            // Currency and XP rewards use the currency pop-up. A gem or ticket name gives a title
            // ending in an ellipsis; any other name ends with that name and an exclamation mark.
            // The name label joins Amount with PluralService.Plural of the display name.
            case MysteryBoxTypeEnum.Ticket:
            case MysteryBoxTypeEnum.LowGem:
            case MysteryBoxTypeEnum.HighGem:
            case MysteryBoxTypeEnum.LowCash:
            case MysteryBoxTypeEnum.MediumCash:
            case MysteryBoxTypeEnum.HighCash:
            case MysteryBoxTypeEnum.XP:
            {
                particleEffect = this.CurrencyParticleEffect;
                rewardUIContainer = this.CurrencyRewardContainer;
                go = this.CurrencyRewardPositioner;
                string displayName = this.ViewModel.RewardUserMysteryBox.DisplayName(this.ViewModel.UserDataService);
                this.CurrencyRewardTitleLabel.text = "You found" + ((displayName == "gem") ? "..." : ((displayName == "ticket") ? "..." : (" " + displayName + "!")));
                this.CurrencyRewardTitleShadowLabel.text = string.Format(string.Empty, new object[0]);
                this.CurrencyRewardNameLabel.text = string.Format("{0} {1}", this.ViewModel.RewardUserMysteryBox.Amount, PluralService.Plural(displayName, this.ViewModel.RewardUserMysteryBox.Amount));
                break;
            }
        }
        // go stays null for a reward type outside both case lists. In that case no pop-up,
        // particles or closing commands run.
        if (go != null)
        {
            // The extra sparkle is switched on only for LowGem and HighGem.
            isGemReward = (this.ViewModel.RewardUserMysteryBox.RewardType == MysteryBoxTypeEnum.LowGem) || (this.ViewModel.RewardUserMysteryBox.RewardType == MysteryBoxTypeEnum.HighGem);
            this.CurrencySparkleEffect.SetActive(isGemReward);
            this.MoveCurrencyParticleEffectTo(particleEffect, go);
            go.transform.localPosition = new Vector3(go.transform.localPosition.x, this.PopupStartingPoint, go.transform.localPosition.z);
            rewardUIContainer.SetActive(true);
            DG.Tweening.Sequence s = DG.Tweening.DOTween.Sequence().SetAutoKill<DG.Tweening.Sequence>(true);
            if (buyDirectly)
            {
                s.AppendCallback(delegate {
                    GameController.Instance.SoundService.PlaySoundEffect("OpenBox", false);
                }).AppendInterval(3.5f).Append(go.transform.DOLocalMoveY(0f, this.TweenDuration, false));
            }
            else
            {
                s.Append(go.transform.DOLocalMoveY(0f, 0f, false));
            }
            // Shared tail for both openings: the type's sound, a 3.5 s hold and the slide out.
            // Then the pop-up and particles are hidden, the Blocker is released and
            // SetContentChangeCommand runs.
            s.AppendCallback(() => this.PlaySound(this.ViewModel.RewardUserMysteryBox.RewardType)).AppendInterval(3.5f).Append(go.transform.DOLocalMoveY(this.PopupStartingPoint, this.TweenDuration, false)).AppendCallback(delegate {
                rewardUIContainer.SetActive(false);
                this.RemoveParticleEffect(particleEffect);
                // FinishRewardItemUICommand runs only when the reward was shown outside the BOX
                // tab.
                if (this.ViewModel.MysteryPanelTab != MysteryPanelTab.BOX)
                {
                    this.ViewModel.FinishRewardItemUICommand.Execute(null);
                }
                this.Blocker.gameObject.SetActive(false);
                this.ViewModel.SetContentChangeCommand.Execute(null);
            });
            s.Play<DG.Tweening.Sequence>();
        }
    }

    /// <summary>
    /// Chooses the sound from the current reward's type. Items and poses, cash amounts and gems
    /// each have their own effect; the remaining asset, ticket and XP types share one.
    /// </summary>
    private void PlaySound(MysteryBoxTypeEnum type)
    {
        switch (this.ViewModel.RewardUserMysteryBox.RewardType)
        {
            case MysteryBoxTypeEnum.Item:
            case MysteryBoxTypeEnum.Pose:
                GameController.Instance.SoundService.PlaySoundEffect("OpenBoxItem", false);
                break;

            case MysteryBoxTypeEnum.LowCash:
            case MysteryBoxTypeEnum.MediumCash:
            case MysteryBoxTypeEnum.HighCash:
                GameController.Instance.SoundService.PlaySoundEffect("CollectMoney", false);
                break;

            case MysteryBoxTypeEnum.LowGem:
            case MysteryBoxTypeEnum.HighGem:
                GameController.Instance.SoundService.PlaySoundEffect("OpenBoxGem", false);
                break;

            case MysteryBoxTypeEnum.Furniture:
            case MysteryBoxTypeEnum.Wallpaper:
            case MysteryBoxTypeEnum.FloorTile:
            case MysteryBoxTypeEnum.Ticket:
            case MysteryBoxTypeEnum.XP:
                GameController.Instance.SoundService.PlaySoundEffect("OpenBoxTicketXPFurniture", false);
                break;
        }
    }

    /// <summary>
    /// Hides every pop-up and the blocker, shows the refresh gem cost, and wires the NGUI click
    /// listeners that have no MvvmCross binding.
    /// </summary>
    private void InitObjects()
    {
        this.Blocker.SetActive(false);
        this.RefreshCostLabel.text = GameController.Instance.MysteryService.MysteryBoxRefreshGemCost.ToString();
        this.InfoContainer.SetActive(false);
        this.TicketInfoContainer.SetActive(false);
        this.AssetRewardContainer.SetActive(false);
        this.CurrencyRewardContainer.SetActive(false);
        this.UnlockContentContainer.SetActive(false);
        this.NotEnoughCurrencyContainer.SetActive(false);
        this.SetRewardContainer.SetActive(false);
        this.OpenBoxEffectContainer.SetActive(false);
        // Each timer button sets its ticket date to the current unbiased UTC time and saves it.
        // The matching countdown in OnGameTicks then drops to zero or below.
        UIEventListener.Get(this.CleanupTTimerBtn.gameObject).onClick += delegate (GameObject go) {
            this.ViewModel.UserDataService.UserData.NextCleanupTicketDate = UnbiasedTime.Instance.Now(true).ToUniversalTime();
            this.ViewModel.UserDataService.UserData.Save();
        };
        UIEventListener.Get(this.DressFrintureTTimerBtn.gameObject).onClick += delegate (GameObject go) {
            this.ViewModel.UserDataService.UserData.NextSpendGemTicketDate = UnbiasedTime.Instance.Now(true).ToUniversalTime();
            this.ViewModel.UserDataService.UserData.Save();
        };
        UIEventListener.Get(this.VoteTTimerBtn.gameObject).onClick += delegate (GameObject go) {
            this.ViewModel.UserDataService.UserData.NextVoteTicketDate = UnbiasedTime.Instance.Now(true).ToUniversalTime();
            this.ViewModel.UserDataService.UserData.Save();
        };
        // TopTicketBtn also has a command binding in ViewDidLoad; this listener opens the ticket
        // info pop-up alongside that command.
        UIEventListener.Get(this.TopTicketBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnTicketInfoBtnClicked);
        UIEventListener.Get(this.TicketInfoOkayBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnTicketInfoOkayBtnClicked);
        UIEventListener.Get(this.InfoBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnInfoBtnClicked);
        UIEventListener.Get(this.InfoOkayBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnInfoCloseBtnClicked);
        // Only the visible layout changes here; the view model's tab is not touched.
        UIEventListener.Get(this.ContentBackBtn.gameObject).onClick += delegate (GameObject go) {
            this.OnMysteryPanelTabChanged(MysteryPanelTab.COLLECTION);
        };
        UIEventListener.Get(this.TicketBtn.gameObject).onClick += delegate (GameObject go) {
            this.ViewModel.BuySelectedMysterySetContent(CurrencyType.CURRENCY_TICKET);
        };
        UIEventListener.Get(this.GemBtn.gameObject).onClick += delegate (GameObject go) {
            this.ViewModel.BuySelectedMysterySetContent(CurrencyType.CURRENCY_GEM);
        };
        UIEventListener.Get(this.CloseUnlockContentBtn.gameObject).onClick += delegate (GameObject go) {
            this.ViewModel.SelectedMysterySetContentVM = null;
        };
        UIEventListener.Get(this.CloseNotEnoughCurrencyBtn.gameObject).onClick += delegate (GameObject go) {
            this.ViewModel.RemainingTicket = 0;
        };
    }

    private void OnTicketInfoOkayBtnClicked(GameObject go)
    {
        this.TicketInfoPositioner.transform.DOLocalMoveY(this.PopupStartingPoint, this.TweenDuration, false).OnComplete<DG.Tweening.Tweener>(() => this.TicketInfoContainer.SetActive(false));
    }

    /// <summary>
    /// The ticket info pop-up opens only while the user is not cheating.
    /// </summary>
    private void OnTicketInfoBtnClicked(GameObject go)
    {
        if (!this.ViewModel.UserDataService.UserData.IsCheating)
        {
            this.TicketInfoContainer.SetActive(true);
            this.TicketInfoPositioner.transform.localPosition = new Vector3(this.TicketInfoContainer.transform.localPosition.x, this.PopupStartingPoint, this.TicketInfoContainer.transform.localPosition.z);
            this.TicketInfoPositioner.transform.DOLocalMoveY(0f, this.TweenDuration, false);
        }
    }

    private void OnInfoCloseBtnClicked(GameObject go)
    {
        this.InfoPositioner.transform.DOLocalMoveY(this.PopupStartingPoint, this.TweenDuration, false).OnComplete<DG.Tweening.Tweener>(() => this.InfoContainer.SetActive(false));
    }

    private void OnInfoBtnClicked(GameObject go)
    {
        this.InfoContainer.SetActive(true);
        this.InfoPositioner.transform.localPosition = new Vector3(this.InfoContainer.transform.localPosition.x, this.PopupStartingPoint, this.InfoContainer.transform.localPosition.z);
        this.InfoPositioner.transform.DOLocalMoveY(0f, this.TweenDuration, false);
    }

    /// <summary>
    /// Registers the tick only once server time is ready. It runs once at load and again on every
    /// change of IsServerTimeReady.
    /// </summary>
    private void OnServerTimeReadyChanged()
    {
        if (this.ViewModel.IsServerTimeReady)
        {
            GameController.Instance.AddGameTickAction(TIME_KEY, new Action<float>(this.OnGameTicks));
        }
    }

    /// <summary>
    /// isInit chooses the wording when no picks are left. At load it shows the waiting text with
    /// Now on the refresh button; after a pick it shows Result and Again.
    /// </summary>
    private void OnMysteryBoxPickChanged(bool isInit)
    {
        GameController.Instance.Log("OnMysteryBoxPickChanged");
        if (this.ViewModel.UserDataService.UserData.MysteryBoxPick > 0)
        {
            // For example, 1 pick gives Pick a Box! and 3 picks give Pick 3 Boxes!.
            this.PickLabel.text = $"Pick {((this.ViewModel.UserDataService.UserData.MysteryBoxPick == 1) ? "a" : this.ViewModel.UserDataService.UserData.MysteryBoxPick.ToString())} Box{((this.ViewModel.UserDataService.UserData.MysteryBoxPick > 1) ? "es" : string.Empty)}!";
            this.InfoBtn.gameObject.SetActive(true);
            this.RefreshBtn.gameObject.SetActive(false);
        }
        else
        {
            if (isInit)
            {
                this.PickLabel.text = string.Format("Next mystery box soon!", new object[0]);
                this.RefreshTitleLabel.text = "Now";
            }
            else
            {
                this.PickLabel.text = string.Format("Result", new object[0]);
                this.RefreshTitleLabel.text = "Again";
            }
            this.InfoBtn.gameObject.SetActive(false);
            // The refresh button is offered only while the user's gems are below MaxGemAmount.
            if (this.ViewModel.UserDataService.UserData.UserGem < this.ViewModel.MaxGemAmount)
            {
                this.RefreshBtn.gameObject.SetActive(true);
            }
            else
            {
                this.RefreshBtn.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Applies a tab's layout without changing the view model's tab. NONE stands for the view
    /// model's current tab, as passed by the property subscription.
    /// </summary>
    private void OnMysteryPanelTabChanged(MysteryPanelTab tab)
    {
        GameController.Instance.LogWarning("Change Tab: " + tab);
        MysteryPanelTab mysteryPanelTab = tab;
        if (mysteryPanelTab == MysteryPanelTab.NONE)
        {
            mysteryPanelTab = this.ViewModel.MysteryPanelTab;
        }
        // SetOn receives the enum name, so toggle names must match the enum names.
        this.ToggleManager.SetOn(mysteryPanelTab.ToString());
        switch (mysteryPanelTab)
        {
            case MysteryPanelTab.BOX:
                this.ContentBackBtn.gameObject.SetActive(false);
                this.Background.height = this.NormalHeight;
                this.BoxIndicator.SetActive(false);
                this.MainTitleLabel.gameObject.SetActive(true);
                break;

            case MysteryPanelTab.COLLECTION:
                this.ContentBackBtn.gameObject.SetActive(false);
                this.Background.height = this.NormalHeight;
                this.CollectionIndicator.SetActive(false);
                this.MainTitleLabel.gameObject.SetActive(true);
                break;

            case MysteryPanelTab.COLLECTION_CONTENT:
                this.ContentBackBtn.gameObject.SetActive(true);
                // ForceLightUp keeps the COLLECTION toggle lit while a set's content is shown.
                this.ToggleManager.ForceLightUp(MysteryPanelTab.COLLECTION.ToString());
                // Six or fewer entries use the shorter background.
                if (this.ViewModel.MysterySetContentList.Count <= 6)
                {
                    this.Background.height = this.ShortenHeight;
                }
                else
                {
                    this.Background.height = this.NormalHeight;
                }
                this.MainTitleLabel.gameObject.SetActive(false);
                break;
        }
    }

    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);
    }

    public override void ViewDidAppear(bool animated)
    {
        base.ViewDidAppear(animated);
        // A non-zero SelectedSetId in the navigation parameter opens that set once the view
        // appears. If no entry in MysterySetList matches, OnSetSelected receives null.
        if (this.ViewModel.Para.SelectedSetId != 0)
        {
            IEnumerable<MysterySetElementViewModel> source = from x in this.ViewModel.MysterySetList
                where x.UserMysterySet.MysterySetId == this.ViewModel.Para.SelectedSetId
                select x;
            UserMysterySet userMysterySet = source.Select<MysterySetElementViewModel, UserMysterySet>(x => x.UserMysterySet).FirstOrDefault<UserMysterySet>();
            this.ViewModel.OnSetSelected(userMysterySet);
        }
    }

    public override void ViewDidDisappear(bool animated)
    {
        base.ViewDidDisappear(animated);
        // Stops OnGameTicks from running for a hidden view. OnServerTimeReadyChanged is the only
        // place that adds it.
        GameController.Instance.RemoveGameTickAction(TIME_KEY);
    }

    /// <summary>
    /// Runs on every game tick while registered. Any exception is logged as a warning and
    /// swallowed, so the tick never throws into its caller.
    /// </summary>
    public void OnGameTicks(float gameTime)
    {
        try
        {
            if ((this == null) || (base.gameObject == null))
            {
                return;
            }
            // A negative remaining time shows Expiring instead of a countdown.
            TimeSpan refreshRemainTime = GameController.Instance.MysteryService.RefreshRemainTime;
            if (refreshRemainTime.TotalSeconds >= 0.0)
            {
                this.TimerLabel.text = this.ViewModel.GetTimeString(refreshRemainTime);
            }
            else
            {
                this.TimerLabel.text = "Expiring";
            }
            if (this.CheatContainer.activeSelf)
            {
                this.CleanupTTimer.text = "Cleanup: " + this.ViewModel.GetTimeString(this.ViewModel.UserDataService.UserData.NextCleanupTicketDate.Subtract(UnbiasedTime.Instance.Now(true).ToUniversalTime()));
                this.DressFrintureTTimer.text = "Design: " + this.ViewModel.GetTimeString(this.ViewModel.UserDataService.UserData.NextSpendGemTicketDate.Subtract(UnbiasedTime.Instance.Now(true).ToUniversalTime()));
                this.VoteTTimer.text = "Vote: " + this.ViewModel.GetTimeString(this.ViewModel.UserDataService.UserData.NextVoteTicketDate.Subtract(UnbiasedTime.Instance.Now(true).ToUniversalTime()));
            }
            // When CanShakeBox allows it and the list is not empty, one box chosen with the user
            // data service's Random is set to shake.
            if (this.CanShakeBox(gameTime) && (this.ViewModel.MysteryBoxList.Count > 0))
            {
                this.ViewModel.MysteryBoxList[this.ViewModel.UserDataService.Random.Next(0, this.ViewModel.MysteryBoxList.Count)].ShakeBox = true;
            }
        }
        catch (Exception exception)
        {
            GameController.Instance.LogWarning(exception.ToString());
        }
    }

    /// <summary>
    /// Returns true once gameTime reaches _NextShakeTime and schedules the next shake 0 to 4
    /// seconds later. Random.Next(0, 401) gives 0 to 400, which is then divided by 100. For
    /// example, at gameTime 10 a roll of 250 sets the next time to 12.5.
    /// </summary>
    private bool CanShakeBox(float gameTime)
    {
        if (this._NextShakeTime <= gameTime)
        {
            this._NextShakeTime = gameTime + (this.ViewModel.UserDataService.Random.Next(0, 0x191) / 100f);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Wraps text in an NGUI colour tag, and [-] closes it.
    /// </summary>
    private string ConvertBlue(string text)
    {
        return string.Format("[057ed8]{0}[-]", text);
    }
}
