/*
 * Tells a furniture collection view which mode to enter, built only through the static factories
 * behind a private constructor. Move and build modes carry a Furniture, stock mode carries a
 * UserSlot and a sequence of furnitures, and normal mode carries nothing. A handler should read
 * only the members that match ChangeTo.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using SellaZo.Models.DB;
using SellaZo.Services;
using System.Collections.Generic;

public class FurnitureCollectionViewChangeModeMessage : MvxMessage
{
	public FurnitureCollectionViewMode ChangeTo
	{
		get;
		private set;
	}

	public OmgFurniture Furniture;

	public UserSlot UserSlot
	{
		get;
		private set;
	}

	/// <summary>
	/// Stored as passed and not copied into a list, so a lazily evaluated sequence runs again each
	/// time a reader enumerates it.
	/// </summary>
	public IEnumerable<OmgFurniture> EmptyFurnitures
	{
		get;
		private set;
	}

	private FurnitureCollectionViewChangeModeMessage(object sender)
		: base(sender)
	{
	}

	public static FurnitureCollectionViewChangeModeMessage ChangeToNormalMode(object sender)
	{
		return new FurnitureCollectionViewChangeModeMessage(sender)
		{
			ChangeTo = FurnitureCollectionViewMode.Normal
		};
	}

	public static FurnitureCollectionViewChangeModeMessage ChangeToMoveMode(object sender, OmgFurniture moveFurniture)
	{
		return new FurnitureCollectionViewChangeModeMessage(sender)
		{
			ChangeTo = FurnitureCollectionViewMode.Move,
			Furniture = moveFurniture
		};
	}

	public static FurnitureCollectionViewChangeModeMessage ChangeToStockMode(object sender, UserSlot userSlot, IEnumerable<OmgFurniture> emptyFurnitures)
	{
		return new FurnitureCollectionViewChangeModeMessage(sender)
		{
			ChangeTo = FurnitureCollectionViewMode.Stock,
			UserSlot = userSlot,
			EmptyFurnitures = emptyFurnitures
		};
	}

	public static FurnitureCollectionViewChangeModeMessage ChangeToBuildMode(object sender, OmgFurniture buildFurniture)
	{
		return new FurnitureCollectionViewChangeModeMessage(sender)
		{
			ChangeTo = FurnitureCollectionViewMode.Build,
			Furniture = buildFurniture
		};
	}
}
