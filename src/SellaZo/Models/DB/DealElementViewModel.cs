using System;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;

namespace SellaZo.Models.DB
{
    /// <summary>
    /// One item of a deal's content list: its thumbnail, name and a line saying how many the deal
    /// gives. Selecting it hands it to the optional callback.
    /// </summary>
    public class DealElementViewModel : BaseViewModel
    {
        private readonly Action<DealElementViewModel> _onSelected;

        public DealElementViewModel(int index, UserDataService userDataService, SpecialDealContent content, Action<DealElementViewModel> onSelected)
            : this(index, userDataService, content, content.Quantity, onSelected)
        {
            Content = content;
        }

        /// <summary>An item of a reward deal set (the deal collector's reward).</summary>
        public DealElementViewModel(int index, UserDataService userDataService, RewardDealSetContent content)
            : this(index, userDataService, content, content.Quantity, null)
        {
        }

        private DealElementViewModel(int index, UserDataService userDataService, IUnlockableElement element, int quantity, Action<DealElementViewModel> onSelected)
        {
            Index = index;
            UserDataService = userDataService;
            _onSelected = onSelected;
            ItemThumbnail = userDataService.GetThumbnail(element.UnlockType, element.UnlockId);
            Name = userDataService.DisplayName(element.UnlockType, element.UnlockId);
            Info = quantity > 1 ? string.Format("x{0}", quantity) : string.Empty;
        }

        public int Index { get; private set; }
        public SpecialDealContent Content { get; private set; }
        public string ItemThumbnail { get; private set; }
        public string Name { get; private set; }
        public string Info { get; private set; }

        public ICommand SelectCommand
        {
            get { return new MvxCommand(() => { if (_onSelected != null) _onSelected(this); }); }
        }
    }
}
