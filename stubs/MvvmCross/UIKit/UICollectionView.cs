// Stand-in for the MvvmCross Unity port's UIKit collection view (namespace UIKit): a container whose
// source fills it with one cell per item, laid out by its UIGrid; tapping a cell selects its item.
using System.Collections.Generic;
using Cirrious.MvvmCross.Binding.Unity.Views;
using Cirrious.MvvmCross.Unity.Views;
using UnityEngine;

namespace UIKit
{
    public class IndexPath
    {
        public IndexPath(int index) { Index = index; }
        public int Index { get; private set; }
    }

    public class UICollectionView : MonoBehaviour
    {
        UIGrid grid;
        MvxCollectionViewSource source;

        /// <summary>The grid on the same object (added when missing).</summary>
        public UIGrid Grid
        {
            get
            {
                if (grid == null) grid = GetComponent<UIGrid>();
                if (grid == null) grid = gameObject.AddComponent<UIGrid>();
                return grid;
            }
        }

        /// <summary>The cells' transforms, in item order.</summary>
        public List<Transform> ChildList { get; } = new List<Transform>();

        public MvxCollectionViewSource Source
        {
            get { return source; }
            set
            {
                source = value;
                if (source != null) source.ReloadData();
            }
        }

        public UICollectionViewCell CellForItem(IndexPath indexPath)
        {
            if (indexPath == null || indexPath.Index < 0 || indexPath.Index >= ChildList.Count) return null;
            return ChildList[indexPath.Index].GetComponent<UICollectionViewCell>();
        }

        internal void CellClicked(UICollectionViewCell cell)
        {
            var index = ChildList.IndexOf(cell.transform);
            if (index >= 0 && source != null) source.ItemSelected(this, new IndexPath(index));
        }
    }

    public class UICollectionViewCell : MvxUnityViewBase
    {
        // NGUI's tap message on the cell's own object.
        void OnClick()
        {
            var collectionView = transform.parent != null ? transform.parent.GetComponent<UICollectionView>() : null;
            if (collectionView != null) collectionView.CellClicked(this);
        }
    }
}
