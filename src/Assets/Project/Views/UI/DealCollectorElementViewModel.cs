using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;

namespace Assets.Project.Views.UI
{
    /// <summary>
    /// One page of the deal collector card: four slots for bought deals and the reward deal set
    /// the four of them earn. A page whose four slots are not all filled is locked: its reward
    /// shows what is still needed. The newest deal's slot is stamped when the page is shown with
    /// stamping.
    /// </summary>
    public class DealCollectorElementViewModel : BaseViewModel
    {
        public enum DealCollectorBGColor
        {
            blue,
            green,
            pink,
            yellow
        }

        public const int DealsPerPage = 4;

        public DealCollectorElementViewModel(int pageNumber, SpecialDeal[] deals, RewardDealSet reward, bool stampLast)
        {
            PageNumber = pageNumber;
            DealCollectorBGTextureMode = (DealCollectorBGColor)(pageNumber % 4);
            Deal = new SpecialDeal[DealsPerPage];
            SpecialDealTexture = new string[DealsPerPage];
            SpecialDealName = new string[DealsPerPage];
            int filled = 0;
            for (int i = 0; i < DealsPerPage && deals != null && i < deals.Length; i++)
            {
                Deal[i] = deals[i];
                if (deals[i] != null)
                {
                    SpecialDealTexture[i] = deals[i].Thumbnail;
                    SpecialDealName[i] = deals[i].DealName;
                    filled++;
                }
            }
            IsLockedPage = filled < DealsPerPage;
            Reward = reward;
            if (reward != null)
            {
                DealRewardThumbnail = reward.IconPath;
                ToShowDealRewardText = reward.DisplayName;
                IsDealRewardUnlocked = !IsLockedPage;
            }
            ToUnlockDealRewardText = IsLockedPage
                ? string.Format("Collect {0} more deal{1} to unlock", DealsPerPage - filled, DealsPerPage - filled == 1 ? "" : "s")
                : string.Empty;
            if (stampLast && filled > 0)
            {
                ShowTopLeftStamp = filled == 1;
                ShowTopRightStamp = filled == 2;
                ShowBottomLeftStamp = filled == 3;
                ShowBottomRightStamp = filled == 4;
            }
        }

        public int PageNumber { get; private set; }
        public DealCollectorBGColor DealCollectorBGTextureMode { get; private set; }
        public SpecialDeal[] Deal { get; private set; }
        public string[] SpecialDealTexture { get; private set; }
        public string[] SpecialDealName { get; private set; }
        public RewardDealSet Reward { get; private set; }
        public bool IsLockedPage { get; private set; }
        public string ToShowDealRewardText { get; private set; }
        public string DealRewardThumbnail { get; private set; }
        public bool IsDealRewardUnlocked { get; private set; }
        public string ToUnlockDealRewardText { get; private set; }
        public bool ShowTopLeftStamp { get; private set; }
        public bool ShowTopRightStamp { get; private set; }
        public bool ShowBottomLeftStamp { get; private set; }
        public bool ShowBottomRightStamp { get; private set; }

        private bool _isShowing;
        public bool IsShowing
        {
            get { return _isShowing; }
            set { _isShowing = value; RaisePropertyChanged(() => IsShowing); }
        }

        private bool _onScroll;
        /// <summary>
        /// Flipped to make the page's view centre itself in the scroll view.
        /// </summary>
        public bool OnScroll
        {
            get { return _onScroll; }
            set { _onScroll = value; RaisePropertyChanged(() => OnScroll); }
        }

        /// <summary>
        /// Deals are bought in the special-deal panel, so an empty slot queues it while a deal is on offer.
        /// </summary>
        public ICommand EmptySlotCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (GameController.Instance.SpecialDealService.ActiveDealCount > 0)
                        GameController.Instance.QueuePopupService.EnqueuePopupState(
                            SellaZo.Services.QueuePopupService.QueuePopupState.SpecialDeal);
                });
            }
        }

        public ICommand DealCommand1 { get { return new MvxCommand(() => ShowDeal(0)); } }
        public ICommand DealCommand2 { get { return new MvxCommand(() => ShowDeal(1)); } }
        public ICommand DealCommand3 { get { return new MvxCommand(() => ShowDeal(2)); } }
        public ICommand DealCommand4 { get { return new MvxCommand(() => ShowDeal(3)); } }

        /// <summary>Shows the page's reward deal set and what it gives.</summary>
        public ICommand DealRewardCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (Reward != null)
                    {
                        ShowViewModel<DealReviewPanelViewModel>(new DealReviewPanelViewModel.Params { RewardDealSetId = Reward.RewardDealSetId });
                    }
                });
            }
        }

        private void ShowDeal(int index)
        {
            if (Deal[index] != null)
            {
                ShowViewModel<DealReviewPanelViewModel>(new DealReviewPanelViewModel.Params { SpecialDealId = Deal[index].SpecialDealId });
            }
        }
    }
}
