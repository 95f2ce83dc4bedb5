// Stand-in for the MvvmCross Unity port's collection sources (Cirrious.MvvmCross.Binding.Unity.Views):
// ItemsSource fills the collection view with one cell per item (the cell class made for the item's
// view-model type), each cell's data context being its item; a change of the collection rebuilds
// the cells. SelectedItem follows cell taps. DynamicWidthCollectionViewSource lays its cells out
// left to right by their widths. MvxCollectionViewCell is the cell base.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Cirrious.MvvmCross.Unity.Views;
using UIKit;
using UnityEngine;

namespace Cirrious.MvvmCross.Binding.Unity.Views
{
    public class MvxCollectionViewCell : UICollectionViewCell { }

    public class MvxCollectionViewSource
    {
        IEnumerable itemsSource;
        object selectedItem;

        public MvxCollectionViewSource(UICollectionView collectionView) { CollectionView = collectionView; }

        public UICollectionView CollectionView { get; private set; }

        public event EventHandler SelectedItemChanged;

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                if (ReferenceEquals(itemsSource, value)) return;
                if (itemsSource is INotifyCollectionChanged oldColl) oldColl.CollectionChanged -= OnCollectionChanged;
                itemsSource = value;
                if (itemsSource is INotifyCollectionChanged newColl) newColl.CollectionChanged += OnCollectionChanged;
                ReloadData();
            }
        }

        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (Equals(selectedItem, value)) return;
                selectedItem = value;
                SelectedItemChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) { ReloadData(); }

        public virtual void ItemSelected(UICollectionView collectionView, IndexPath indexPath)
        {
            SelectedItem = itemsSource?.Cast<object>().ElementAtOrDefault(indexPath.Index);
        }

        public virtual void WillDisplayCell(UICollectionView collectionView, UICollectionViewCell cell, IndexPath indexPath) { }

        /// <summary>Rebuilds the cells when this is the collection view's source.</summary>
        public virtual void ReloadData()
        {
            var cv = CollectionView;
            if (cv == null || cv.Source != this) return;
            foreach (var t in cv.ChildList.ToArray())
                if (t != null) UnityEngine.Object.DestroyImmediate(t.gameObject);
            cv.ChildList.Clear();
            if (itemsSource == null) { cv.Grid.Reposition(); return; }
            var cells = new System.Collections.Generic.List<UICollectionViewCell>();
            foreach (var item in itemsSource.Cast<object>().ToList())
            {
                var cellType = item == null ? null : MvxUnityViewFactory.FindViewType(item.GetType(), typeof(UICollectionViewCell));
                if (cellType == null)
                {
                    Debug.LogError("No cell view found for " + (item == null ? "null" : item.GetType().Name));
                    continue;
                }
                var cell = (UICollectionViewCell)MvxUnityViewFactory.CreateView(cellType, cv.transform, item);
                cv.ChildList.Add(cell.transform);
                cells.Add(cell);
            }
            cv.Grid.Reposition();
            for (int i = 0; i < cells.Count; i++) WillDisplayCell(cv, cells[i], new IndexPath(i));
        }
    }

    public class DynamicWidthCollectionViewSource : MvxCollectionViewSource
    {
        readonly int width;
        readonly int padding;

        public DynamicWidthCollectionViewSource(UICollectionView collectionView, int width, int padding = 0) : base(collectionView)
        {
            this.width = width;
            this.padding = padding;
        }

        /// <summary>Each cell is as wide as its widget (the given width when it has none) and starts
        /// padding after the previous one.</summary>
        public override void WillDisplayCell(UICollectionView collectionView, UICollectionViewCell cell, IndexPath indexPath)
        {
            float x = 0f;
            for (int i = 0; i < indexPath.Index; i++) x += WidthOf(collectionView.ChildList[i]) + padding;
            float w = WidthOf(cell.transform);
            cell.transform.localPosition = new Vector3(x + w / 2f, cell.transform.localPosition.y, cell.transform.localPosition.z);
        }

        float WidthOf(Transform t)
        {
            var widget = t.GetComponentInChildren<UIWidget>();
            return widget != null && widget.width > 0 ? widget.width : width;
        }
    }
}
