/*
 * Shows the sales report to a returning player. The collect button, the per-boutique income list
 * and the coins-earned label are bound. The sales graph is built once from the view model's tags,
 * values and crown values, and the best-sales label follows BestSales through a weak subscription.
 */
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Binding.Unity.Views;

namespace Assets.Scripts.Mono.Views.UI
{
    [MvxUnityView("Views/UI/ReturningSalesReportPanelView")]
    public class ReturningSalesReportPanelView : BaseCollectionViewController<ReturningSalesReportPanelViewModel>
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

            var bindingSet = this.CreateBindingSet<ReturningSalesReportPanelView, ReturningSalesReportPanelViewModel>();
            bindingSet.Bind(CollectButton).To(vm => vm.CollectIncomeCommand);

            var source = new MvxCollectionViewSource(CollectionView);
            CollectionView.Source = source;

            bindingSet.Bind(source).To(vm => vm.BoutiqueIncomeList);
            bindingSet.Bind(LabelCoinsEarnedSinceGone).To(vm => vm.EarnedSinceOffline);

            bindingSet.Apply();
            // This subscription only reacts to later changes, so OnBestSalesChanged is also called
            // directly below for the initial value.
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.BestSales, (s, e) =>
            {
                OnBestSalesChanged();
            }));

            // Generated once at load, with false as the last argument; later changes to the graph
            // data do not redraw it here.
            SalesGraphContainer.GenerateGraph(ViewModel.GraphTags, ViewModel.GraphValues, ViewModel.SilverCrown, ViewModel.GoldCrown, false);
          
			OnBestSalesChanged();
            // Reset after the list and graph are filled, so scrolling starts from the initial
            // position.
            ScrollView.ResetPosition();
        }
        #endregion

        /// <summary>
        /// Does nothing when no BestSales label is assigned. Otherwise the label is active only for
        /// a positive value: 120 shows "Best 120", while 0 hides it and leaves its text unchanged.
        /// </summary>
        private void OnBestSalesChanged()
        {
			if (BestSales != null)
			{
				BestSales.gameObject.SetActive (ViewModel.BestSales > 0);

				if(BestSales.gameObject.activeSelf)
				{
					BestSales.text = "Best " + ViewModel.BestSales;
				}
			}
		}
    }
}
