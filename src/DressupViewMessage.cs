/*
 * Describes staff and mannequin outfit changes sent over the MvvmCross messenger. Outside code can
 * build instances only through the static factories, since the constructor and setters are
 * private. Each factory fills only the ids its case needs, so the other id properties stay 0:
 * staff factories fill UserCharacterId and mannequin factories fill MannequinId.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using SellaZo.Models.DB;
using System;

public class DressupViewMessage : MvxMessage
{
	public enum DressupViewMessageType
	{
		StaffSelected,
		StaffEquipAsset,
		StaffUnequipAsset,
		MannequinSelected,
		MannequinEquipAsset,
		MannequinUnequipAsset
	}

	public DressupViewMessageType Type
	{
		get;
		private set;
	}

	public int UserCharacterId
	{
		get;
		private set;
	}

	public int MannequinId
	{
		get;
		private set;
	}

	public int AssetId
	{
		get;
		private set;
	}

	/// <summary>
	/// Only StaffEquipAssetMessage sets this; for every other message it stays null, so a handler
	/// must check it before invoking it with the conflicting products.
	/// </summary>
	public Action<Product[]> ConflictedAssetsCallback;

	private DressupViewMessage(object sender)
		: base(sender)
	{
	}

	public static DressupViewMessage StaffEquipAssetMessage(object sender, int userCharacterId, int assetId, Action<Product[]> conflictedAssetsCallback)
	{
		return new DressupViewMessage(sender)
		{
			Type = DressupViewMessageType.StaffEquipAsset,
			UserCharacterId = userCharacterId,
			AssetId = assetId,
			ConflictedAssetsCallback = conflictedAssetsCallback
		};
	}

	/// <summary>
	/// The characterId argument is stored in UserCharacterId, the same property the staff equip
	/// factory fills.
	/// </summary>
	public static DressupViewMessage StaffUnequipAssetMessage(object sender, int characterId, int assetId)
	{
		return new DressupViewMessage(sender)
		{
			Type = DressupViewMessageType.StaffUnequipAsset,
			UserCharacterId = characterId,
			AssetId = assetId
		};
	}

	public static DressupViewMessage MannequinSelectedMessage(object sender, int mannequinId)
	{
		return new DressupViewMessage(sender)
		{
			Type = DressupViewMessageType.MannequinSelected,
			MannequinId = mannequinId
		};
	}

	public static DressupViewMessage MannequinEquipAssetMessage(object sender, int mannequinId, int assetId)
	{
		return new DressupViewMessage(sender)
		{
			Type = DressupViewMessageType.MannequinEquipAsset,
			MannequinId = mannequinId,
			AssetId = assetId
		};
	}

	public static DressupViewMessage MannequinUnequipAssetMessage(object sender, int mannequinId, int assetId)
	{
		return new DressupViewMessage(sender)
		{
			Type = DressupViewMessageType.MannequinUnequipAsset,
			MannequinId = mannequinId,
			AssetId = assetId
		};
	}
}
