/*
 * Shows the boutique selection panel: a collection view fed by BoutiqueList, a splash image, a
 * loading screen with a progress bar, and a back button, all bound to MultiBoutiquesPanelViewModel
 * in ViewDidLoad. After binding, the scroll panel's top anchor is sized from the list length. The
 * loading bar's width then follows LoadingProcess. Appearing and disappearing call the view
 * model's OnEnter and OnLeave.
 */
using UnityEngine;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;


[MvxUnityView("Views/UI/MultiBoutiquesPanelView")]
public class MultiBoutiquesPanelView : BaseViewController<MultiBoutiquesPanelViewModel>
{
	public UIPanel MultiBoutiquesPanel;
	public UIScrollView BoutiqueCollectionScrollView;
	public UIKit.UICollectionView BoutiqueCollectionView;
	public UIGrid BoutiqueGrid;
	public GameObject LoadingScreen;
	public GameObject LoadingBar;
	public UISprite ImageLoadingBar;
	public UITexture SplashImage;
	public UIButton BackButton;

	private float _maxWidth;
	public UIWidget Container;

	protected override void ViewDidLoad()
	{
		base.ViewDidLoad();

		{
			var bindingSet = this.CreateBindingSet<MultiBoutiquesPanelView, MultiBoutiquesPanelViewModel>();

			// The source is created and assigned to the collection view before BoutiqueList is
			// bound to it.
			var boutiqueCollectionViewSource = new MvxCollectionViewSource(BoutiqueCollectionView);
			BoutiqueCollectionView.Source = boutiqueCollectionViewSource;

			bindingSet.Bind(boutiqueCollectionViewSource).To(vm => vm.BoutiqueList);
			bindingSet.Bind(SplashImage).To(vm => vm.SplashImageName);

			bindingSet.Bind(LoadingScreen).For("active").To(vm => vm.IsLoading);
			bindingSet.Bind(LoadingBar).For("active").To(vm => vm.ShowLoadingBar);

			bindingSet.Bind(BackButton).To(vm => vm.BackCommand);

			bindingSet.Apply();
		}

		// The bar's width as designed is kept as the full width, and the bar starts empty at 0.
		_maxWidth = ImageLoadingBar.width;
		ImageLoadingBar.width = 0;

		this.Container.UpdateAnchors();

		// Setup size of BoutiqueCollectionView
		BoutiqueCollectionScrollView.panel.topAnchor.absolute = (int)BoutiqueGrid.cellHeight * ViewModel.BoutiqueList.Count;
		// The top anchor was just set to cellHeight times the list count, so 120 with 5 boutiques
		// gives 600. The count is read once here, so later changes to the list don't resize the
		// panel.
		BoutiqueCollectionScrollView.panel.UpdateAnchors();

		BoutiqueCollectionScrollView.ResetPosition();

		AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.LoadingProcess, (s, e) => SetLoadingProcess()));
	}

	private void SetLoadingProcess()
	{
		// LoadingProcess counts as a percentage: 50 with a full width of 300 gives 150.
		ImageLoadingBar.width = (int)(ViewModel.LoadingProcess * _maxWidth * 0.01f);
	}

	#region Life Cycle
	public override void ViewDidAppear(bool animated)
	{
		base.ViewDidAppear(animated);

		ViewModel.OnEnter();
	}

	public override void ViewDidDisappear(bool animated)
	{
		base.ViewDidDisappear(animated);
		ViewModel.OnLeave();
	}

	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
	}
	#endregion
}
