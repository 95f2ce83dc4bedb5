/*
 * A collection cell that shows one furniture type's occupied and maximum capacity, wires its buy,
 * confirm and cancel buttons to view-model commands, and plays a congratulation slide when the
 * view model raises its boutique-expansion flag. Binding waits until Awake's delayed bind runs, so
 * the view model is available; optional widgets are bound only when they are assigned. The slide
 * moves the container to the local origin, holds it, returns it, hides it and then runs the finish
 * command.
 */
using UnityEngine;
using DG.Tweening;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.WeakSubscription;

public class FurnitureCapacityElementView : BaseCollectionViewCell<FurnitureCapacityElementViewModel> {
    public UILabel   LabelCurrentOccupied;
    public UILabel   LabelCurrentMax;
    public UISprite  ImageFurnitureTypeIcon;
    public UITexture TextureFurnitureTypeIcon;
    public UIButton  BuyCapacity;
    public UIButton  ConfirmCoinBtn;
    public UIButton  ConfirmGemBtn;
    public UIButton  CancelBtn;
    public UISprite  CurrencyIcon;
    public UILabel   CoinPriceLabel;
    public UILabel   GemPriceLabel;
    public GameObject ExpandBoutiqueCongratsContainer;
    public UILabel    ExpandBoutiqueCongratsMessage;
    public UISprite   ExpandBoutiqueCongratsIcon;
    public UIGrid     Grid;

    protected override void Awake() {
        base.Awake();
        // DelayBind defers OnDelayBind until a data context is set, which is why that method can
        // read ViewModel directly.
        this.DelayBind(OnDelayBind);
    }

    private void OnUpdateGrid() {
        // The grid is optional; setting the flag asks it to lay out its children again on its next
        // update.
        if (Grid != null)
            Grid.repositionNow = true;
    }

    private void OnShowExpandBoutiqueCongratsChanged() {
        // Only a change to true starts the slide; the sequence's own callback hides the container,
        // so a change to false needs no action here.
        if (ViewModel.ShowExpandBoutiqueCongrats) {
            this.ExpandBoutiqueCongratsContainer.SetActive(ViewModel.ShowExpandBoutiqueCongrats);
            this.ExpandBoutiqueCongratsIcon.spriteName = ViewModel.ExpandBoutiqueCongratsIcon;
            // The starting position is saved so the container can slide back to it: 0.5s in, a 2s
            // hold and 0.5s out, 3 seconds in all.
            Vector3 oriPos = this.ExpandBoutiqueCongratsContainer.transform.localPosition;
            var seq = DOTween.Sequence();
            seq.Append(this.ExpandBoutiqueCongratsContainer.transform.DOLocalMove(Vector3.zero, 0.5f, false).SetEase(Ease.Linear));
            seq.AppendInterval(2f);
            seq.Append(this.ExpandBoutiqueCongratsContainer.transform.DOLocalMove(oriPos, 0.5f, false).SetEase(Ease.Linear));
            seq.AppendCallback(() => {
                this.ExpandBoutiqueCongratsContainer.SetActive(false);
                // The finish command runs only after the container is hidden at the end of the
                // sequence.
                ViewModel.OnCongratsFinishCommand.Execute(null);
            });
            seq.Play();
        }
    }

    private void OnDelayBind() {
        var set = this.CreateBindingSet<FurnitureCapacityElementView, FurnitureCapacityElementViewModel>();

        set.Bind(LabelCurrentOccupied).To(vm => vm.CurrentOccupiedCapacity);
        set.Bind(LabelCurrentMax).To(vm => vm.CurrentMaxCapacity);
        set.Bind(BuyCapacity).To(vm => vm.OnSelectCommand);
        set.Bind(ImageFurnitureTypeIcon).To(vm => vm.FurnitureTypeIcon);
        set.Bind(TextureFurnitureTypeIcon).To(vm => vm.FurnitureTypeIcon);

        set.Bind(this.gameObject).For("active").To(vm => vm.Active);

        if (ConfirmCoinBtn != null) {
            set.Bind(ConfirmCoinBtn.gameObject).For("active").To(vm => vm.CoinPrice).WithConversion(
                                    Converters.GreaterThan, 0);

            set.Bind(ConfirmCoinBtn).To(vm => vm.OnConfirmCoinCommand);
        }

        if (CoinPriceLabel != null) {
            set.Bind(CoinPriceLabel).To(vm => vm.CoinPrice);
        }

        if (ConfirmGemBtn != null) {
            set.Bind(ConfirmGemBtn.gameObject).For("active").To(vm => vm.GemPrice).WithConversion(
                                    Converters.GreaterThan, 0);

            set.Bind(ConfirmGemBtn).To(vm => vm.OnConfirmGemCommand);
        }

        if (GemPriceLabel != null) {
            set.Bind(GemPriceLabel).To(vm => vm.GemPrice);
        }

        if (CancelBtn != null) {
            set.Bind(CancelBtn.gameObject).For("active").To(vm => vm.ShowConfirmCancel);
            set.Bind(CancelBtn).To(vm => vm.OnCancelCommand);
        }

        if (ExpandBoutiqueCongratsContainer != null) {
            // Both subscriptions are tied to the cell's disposables and exist only when the
            // congrats container is assigned, so cells without it reposition their grid only once,
            // at the end of binding.
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.UpdateGrid, (s, e) => OnUpdateGrid()));
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ShowExpandBoutiqueCongrats, (s, e) => OnShowExpandBoutiqueCongratsChanged()));
            set.Bind(ExpandBoutiqueCongratsMessage).To(vm => vm.ExpandBoutiqueCongratsMessage);
            // The subscription reacts only to later changes, so the container's starting
            // visibility is set here from the current value.
            this.ExpandBoutiqueCongratsContainer.SetActive(ViewModel.ShowExpandBoutiqueCongrats);
        }
        set.Apply();
        // The grid is laid out once after the bindings have put in their first values.
        OnUpdateGrid();
    }
}
