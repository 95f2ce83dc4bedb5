/*
 * Modal view for a single special deal. It binds the deal's name, texture and item list from the
 * view model. Both the back and close buttons run BackCommand. The info button opens InfoPanel,
 * and clicking Block closes it again. That open/close state stays inside the view and does not
 * pass through the view model.
 */
using Cirrious.MvvmCross.Binding.Unity.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Views;
using EvdaFen.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.CrossCore.WeakSubscription;
using UnityEngine;

[MvxUnityView("Views/UI/DealReviewPanelView")]
public class DealReviewPanelView : BaseCollectionViewController<DealReviewPanelViewModel>, IMvxModalUnityView
{
    public UIButton BtnBack;
    public UIButton BtnInfo;
    public UILabel SpecialDealName;
    public UITexture SpecialDealTexture;
    public UIButton BtnClose;
    public UILabel InfoTitle;
    public UICollectionView SpecialDealItemList;
    public UIButton Block;
    public GameObject InfoPanel;
    public UIGrid InfoGrid;

    protected override void ViewDidLoad()
    {
        base.ViewDidLoad();

        var set = this.CreateBindingSet<DealReviewPanelView, DealReviewPanelViewModel>();
        set.Bind(BtnBack).To(vm => vm.BackCommand);
        set.Bind(SpecialDealName).To(vm => vm.DealName);
        set.Bind(SpecialDealTexture).To(vm=>vm.DealTexture);
        // The info panel title repeats DealName, so both labels change together.
        set.Bind(InfoTitle).To(vm => vm.DealName);
        var specialDealSource = new MvxCollectionViewSource(SpecialDealItemList);
        SpecialDealItemList.Source = specialDealSource;
        set.Bind(specialDealSource).To(vm => vm.DisplayItemList);
        // Close and back share one command, so both leave the view the same way.
        set.Bind(BtnClose).To(vm => vm.BackCommand);
        set.Apply();


        // These clicks are wired through NGUI's UIEventListener rather than bindings, because they
        // only toggle local UI state.
        UIEventListener.Get(BtnInfo.gameObject).onClick += OnInfoBtnClicked;
        UIEventListener.Get(Block.gameObject).onClick += OnBlockBtnClicked;
    }

    private void OnInfoBtnClicked(GameObject go) {
        InfoPanel.SetActive(true);
    }

    private void OnBlockBtnClicked(GameObject go) {
        InfoPanel.SetActive(false);
    }

    /// <summary>
    /// Only forwards to base. The info panel's state is set solely by the two click handlers.
    /// </summary>
    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);
    }

    public override void ViewDidAppear(bool animated)
    {
        base.ViewDidAppear(animated);
    }

    public override void ViewDidDisappear(bool animated)
    {
        base.ViewDidDisappear(animated);
    }
}
