using System.Collections.Generic;
using System.Linq;

namespace SellaZo.Services
{
	/// <summary>
	/// The popups waiting to be shown. Code that wants a popup enqueues its state and, when it
	/// may, switches the main menu to the popup state; MainMenuViewModel.DoPopup then dequeues one
	/// state at a time and shows its panel, and the panel's close handler calls DoPopup again, until
	/// Empty comes back. Entries are kept in the order they were queued, EnqueuePopupStateAtFirst
	/// putting one in front of the others; the same state may wait more than once.
	/// </summary>
	public class QueuePopupService
	{
		public enum QueuePopupState
		{
			Empty,
			Levelup,
			QuestReward,
			QuestAutoStart,
			QuestAutoStartBTest,
			QuestPanelShow,
			TaskPanelShow,
			CrossPromoGreeting,
			CrossPromoFarewell,
			SmartAds,
			SpecialDeal,
			DealCollectorPanel,
			DealCollectorPanelNoStamping,
			SalesReport,
			ReturningSalesReport,
			ContestWinner,
			ContestResult,
			ContestStarted,
			Profile,
			ClubInfoEdit,
			ClubFind,
			ClubCreate,
			ClubInfo,
			GooglePanelShow,
			JoinClub,
			ChangeLeader,
			MysteryBox,
			DailySpecial,
			VideoAdOpeningDialog,
			VideoAdClosingDialog,
			AdsOfferReward,
		}

		// Worker threads (quest and deal updates) queue popups too, so every access locks.
		private readonly LinkedList<QueuePopupState> _queue = new LinkedList<QueuePopupState>();

		public int QueueCount
		{
			get
			{
				lock (_queue)
				{
					return _queue.Count;
				}
			}
		}

		public void EnqueuePopupState(QueuePopupState state)
		{
			lock (_queue)
			{
				_queue.AddLast(state);
			}
		}

		public void EnqueuePopupStateAtFirst(QueuePopupState state)
		{
			lock (_queue)
			{
				_queue.AddFirst(state);
			}
		}

		/// <summary>
		/// Takes the next popup off the queue; Empty when nothing waits.
		/// </summary>
		public QueuePopupState DequeuePopupState()
		{
			lock (_queue)
			{
				if (_queue.Count == 0)
				{
					return QueuePopupState.Empty;
				}
				var state = _queue.First.Value;
				_queue.RemoveFirst();
				return state;
			}
		}

		public bool HaveLevelUpPopupInQueue()
		{
			lock (_queue)
			{
				return _queue.Contains(QueuePopupState.Levelup);
			}
		}

		public bool HavQuestAutoStartPopupInQueue()
		{
			lock (_queue)
			{
				return _queue.Any(x => x == QueuePopupState.QuestAutoStart || x == QueuePopupState.QuestAutoStartBTest);
			}
		}
	}
}
