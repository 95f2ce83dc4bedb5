// Names two files use unqualified without importing their namespace (OrderViewModel.cs uses Alert
// without the UserInteraction using; DealCollectorPanelView.cs and DealReviewPanelView.cs use
// UICollectionView without the UIKit using); Unity compiled the scripts with these names visible.
global using UICollectionView = UIKit.UICollectionView;
global using Alert = Cirrious.MvvmCross.Plugins.UserInteraction.Alert;
