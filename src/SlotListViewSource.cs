/*
 * Collection source that, on selection, casts the tapped cell to SlotElementView and passes its
 * AnimatedSlot to the callback given at construction.
 */
using System;
using Cirrious.MvvmCross.Binding.Unity.Views;
using UIKit;

class SlotListViewSource : MvxCollectionViewSource
{
	Action<AnimatedSlot> OnSlotSelected;
	public SlotListViewSource(UICollectionView collectionView, Action<AnimatedSlot> onSlotSelected)
		: base(collectionView)
	{
		OnSlotSelected = onSlotSelected;
	}
		
	public override void ItemSelected(UIKit.UICollectionView collectionView, UIKit.IndexPath indexPath)
	{
		// The cast assumes every cell in this collection is a SlotElementView.
		var item = (SlotElementView)collectionView.CellForItem(indexPath);
		OnSlotSelected(item.AnimatedSlot);
	}
}
