/*
 * Carries an update kind and a contest id over the MvvmCross messenger; if left unset, they
 * default to SetActiveContest and 0.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

public class ContestRequirementUpdateMessage : MvxMessage
{
	public enum UpdateTypeEnum
	{
		SetActiveContest,
		RemoveActiveContest,
		OnWallChanged,
		OnFloorChanged,
		OnFurnitureChanged,
		OnStaffChanged,
		OnMannequinChanged,
		OnStockChanged
	}

	public UpdateTypeEnum UpdateType
	{
		get;
		set;
	}

	public int ContestId
	{
		get;
		set;
	}

	public ContestRequirementUpdateMessage(object sender)
		: base(sender)
	{
	}
}
