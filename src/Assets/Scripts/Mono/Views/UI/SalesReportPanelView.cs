/*
 * Shows the sales report panel. Bindings connect the collect button, the boutique income list and
 * the coins-earned label. The sales graph is drawn once at load, and the best-sales label tracks
 * BestSales through a weak subscription plus one direct call for the initial value.
 */
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Binding.Unity.Views;
using UnityEngine;

namespace Assets.Scripts.Mono.Views.UI
{
    [MvxUnityView("Views/UI/SalesReportPanelView")]
    public class SalesReportPanelView : BaseCollectionViewController<SalesReportPanelViewModel>
    {
        public UIButton CollectButton;

        public UILabel LabelCoinsEarnedSinceGone;

		public UILabel BestSales;

        public UIScrollView ScrollView;

        public SalesGraph SalesGraphContainer;
        #region life cycle

        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();

            var bindingSet = this.CreateBindingSet<SalesReportPanelView, SalesReportPanelViewModel>();
            bindingSet.Bind(CollectButton).To(vm => vm.CollectIncomeCommand);

            var source = new MvxCollectionViewSource(CollectionView);
            CollectionView.Source = source;

            bindingSet.Bind(source).To(vm => vm.BoutiqueIncomeList);
            bindingSet.Bind(LabelCoinsEarnedSinceGone).To(vm => vm.EarnedSinceOffline);

            bindingSet.Apply();
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.BestSales, (s, e) =>
            {
                OnBestSalesChanged();
            }));

            // Built once with true as the last argument; the graph is not rebuilt here when its
            // data changes later.
            SalesGraphContainer.GenerateGraph(ViewModel.GraphTags, ViewModel.GraphValues, ViewModel.SilverCrown, ViewModel.GoldCrown, true);
          
			OnBestSalesChanged();
            // Reset after the content is filled, so the scroll view starts from its initial
            // position.
            ScrollView.ResetPosition();
        }
        #endregion

        /// <summary>
        /// Unlike the returning report, this has no null check, so the BestSales label must be
        /// assigned. A value of 75 activates it with "Best 75"; zero or a negative value hides it
        /// and leaves the text unchanged.
        /// </summary>
        private void OnBestSalesChanged()
        {
			BestSales.gameObject.SetActive (ViewModel.BestSales > 0);

			if(BestSales.gameObject.activeSelf)
			{
				BestSales.text = "Best " + ViewModel.BestSales;
			}
        }
    }
}
