using System;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace SellaZo.Services
{
	/// <summary>
	/// The game's state machine as the rest of the game sees it: each GoTo*State call publishes a
	/// ChangeStateMessage through the messenger, and MainMenuViewModel, which subscribes to it,
	/// leaves its current state and enters the asked one (or stays, when it is already there).
	/// The callBack of GoToNormalState runs once the main menu has handled the message.
	/// The same instance is Instance and the one registered with Mvx.
	/// </summary>
	public class StateService
	{
		private static StateService _instance;

		public static StateService Instance
		{
			get { return _instance ?? (_instance = new StateService()); }
		}

		public void GoToNormalState(Action callBack = null)
		{
			Publish(new ChangeStateBaseParameter(MainState.Normal), callBack);
		}

		/// <summary>
		/// The popup state shows the queued popups (QueuePopupService) one after another.
		/// </summary>
		public void GoToPopupState()
		{
			Publish(new ChangeStateBaseParameter(MainState.Popup));
		}

		public void GoToMapState()
		{
			Publish(new ChangeStateBaseParameter(MainState.Map));
		}

		public void GoToOrderState(int productId = 0, int brandId = 0, int categoryId = 0)
		{
			Publish(new ChangeToOrderStateParameter
			{
				ProductId = productId,
				BrandId = brandId,
				CategoryId = categoryId,
			});
		}

		/// <summary>
		/// directGoToSnapshot opens the contest details once the boutique shows, from where the
		/// player takes the contest snapshot; showContestTip shows the contest's tip first.
		/// </summary>
		public void GoToDecorateState(int furnitureId = 0, int typeId = 0, int manuId = 0, bool directGoToSnapshot = false, bool showContestTip = false)
		{
			Publish(new ChangeToDecorateStateParameter
			{
				FurnitureId = furnitureId,
				TypeId = typeId,
				ManuId = manuId,
				ShowContestIndicator = directGoToSnapshot,
				ShowContestTip = showContestTip,
			});
		}

		public void GoToContestState(int contestId = 0, bool isSnapshot = false)
		{
			Publish(new ChangeToContestStateParameter
			{
				ContestId = contestId,
				IsSnapshot = isSnapshot,
			});
		}

		/// <summary>
		/// Dresses a staff member, opening the dress-up panel on a product, brand or category when
		/// one is given.
		/// </summary>
		public void GoToFashionDressUpStaffState(OmgCharacter staff, int productId = 0, int brandId = 0, int categoryId = 0)
		{
			Publish(new ChangeToDressUpStateParameter
			{
				SubState = ChangeToDressUpStateParameter.DressupSubState.Staff,
				TargetObjectType = ChangeToDressUpStateParameter.DressupObjectType.Product,
				Character = staff,
				ProductId = productId,
				BrandId = brandId,
				CategoryId = categoryId,
			});
		}

		/// <summary>
		/// Dresses a staff member in the daily special items.
		/// </summary>
		public void GoToDailySpecialDressupStaffState(OmgCharacter staff)
		{
			Publish(new ChangeToDressUpStateParameter
			{
				SubState = ChangeToDressUpStateParameter.DressupSubState.Staff,
				TargetObjectType = ChangeToDressUpStateParameter.DressupObjectType.DailySpecial,
				Character = staff,
			});
		}

		/// <summary>
		/// Dresses the mannequin placed as that user furniture.
		/// </summary>
		public void GoToDressUpMannequinState(int userFurnitureId)
		{
			Publish(new ChangeToDressUpStateParameter
			{
				SubState = ChangeToDressUpStateParameter.DressupSubState.Mannequin,
				TargetObjectType = ChangeToDressUpStateParameter.DressupObjectType.Product,
				UserFurnitureId = userFurnitureId,
			});
		}

		/// <summary>
		/// Dresses a staff member for a fashion contest entry.
		/// </summary>
		public void GoToDressUpContestState(OmgCharacter staff, int contestId, bool showContestTip)
		{
			Publish(new ChangeToDressUpStateParameter
			{
				SubState = ChangeToDressUpStateParameter.DressupSubState.Contest,
				Character = staff,
				ContestId = contestId,
				ShowContestTip = showContestTip,
			});
		}

		private void Publish(ChangeStateBaseParameter param, Action callBack = null)
		{
			Mvx.Resolve<IMvxMessenger>().Publish(new ChangeStateMessage(this, param, callBack));
		}
	}
}
