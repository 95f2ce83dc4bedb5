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
        {
            Index = index;
            UserDataService = userDataService;
            Content = content;
            _onSelected = onSelected;
            var element = (IUnlockableElement)content;
            ItemThumbnail = userDataService.GetThumbnail(element.UnlockType, element.UnlockId);
            Name = userDataService.DisplayName(element.UnlockType, element.UnlockId);
            Info = content.Quantity > 1 ? string.Format("x{0}", content.Quantity) : string.Empty;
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
