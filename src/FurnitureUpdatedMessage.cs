/*
 * Reports a furniture purchase, placement, cancelled build or removal over the MvvmCross
 * messenger, each built by its matching static factory.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using SellaZo.Services;

public class FurnitureUpdatedMessage : MvxMessage
{
	public int FurnitureId
	{
		get;
		private set;
	}

	/// <summary>
	/// Only Remove fills this; Buy, Place and CancelBuild leave it at 0, so a 0 here does not
	/// identify a user furniture.
	/// </summary>
	public int UserFurnitureId
	{
		get;
		private set;
	}

	/// <summary>
	/// Set by every factory, so it tells a handler which of the id properties are meaningful.
	/// </summary>
	public FurnitureUpdateType UpdateType
	{
		get;
		private set;
	}

	private FurnitureUpdatedMessage(object sender)
		: base(sender)
	{
	}

	public static FurnitureUpdatedMessage Buy(object sender, int furnitureId)
	{
		return new FurnitureUpdatedMessage(sender)
		{
			FurnitureId = furnitureId,
			UpdateType = FurnitureUpdateType.Buy
		};
	}

	public static FurnitureUpdatedMessage Place(object sender, int furnitureId)
	{
		return new FurnitureUpdatedMessage(sender)
		{
			FurnitureId = furnitureId,
			UpdateType = FurnitureUpdateType.Place
		};
	}

	public static FurnitureUpdatedMessage CancelBuild(object sender, int furnitureId)
	{
		return new FurnitureUpdatedMessage(sender)
		{
			FurnitureId = furnitureId,
			UpdateType = FurnitureUpdateType.CancelBuild
		};
	}

	public static FurnitureUpdatedMessage Remove(object sender, int furnitureId, int userFurnitureId)
	{
		return new FurnitureUpdatedMessage(sender)
		{
			FurnitureId = furnitureId,
			UserFurnitureId = userFurnitureId,
			UpdateType = FurnitureUpdateType.Remove
		};
	}
}
