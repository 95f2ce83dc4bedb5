/*
 * Rack and table capacity of a boutique: furniture type 1 is racks, 2 is tables. The capacity
 * panels read the capacity and the price of one more, and the buy pop-up raises it.
 */
using System;
using EvdaFen.Data;
using SellaZo.Models.DB;

public partial class UserDataService
{
	public const int RackFurnitureTypeId = 1;
	public const int TableFurnitureTypeId = 2;

	public int GetFurnitureCapacity(int boutiqueId, int furnitureTypeId)
	{
		var userBoutique = GetUserBoutiqueByBoutiqueId(boutiqueId);
		if (userBoutique == null)
		{
			return 0;
		}
		return furnitureTypeId == RackFurnitureTypeId ? userBoutique.RackCapacity
			: furnitureTypeId == TableFurnitureTypeId ? userBoutique.TableCapacity : 0;
	}

	/// <summary>
	/// Coins for one more place: CapacityCostFactor1 for each place bought so far plus one, plus
	/// CapacityCostFactor2, less the VIP capacity discount.
	/// </summary>
	public int GetCapacityUpgradeCost(int boutiqueId, int furnitureTypeId)
	{
		var boutique = GetBoutique(boutiqueId);
		if (boutique == null)
		{
			return 0;
		}
		int bought = Math.Max(0, GetFurnitureCapacity(boutiqueId, furnitureTypeId) - boutique.StartingCapacity);
		int cost = boutique.CapacityCostFactor1 * (bought + 1) + boutique.CapacityCostFactor2;
		return getVipUpgradeCapacityCost(CurrentVIPLevelConfig.VipLevel, cost);
	}

	/// <summary>
	/// One more place for racks or tables; the caller has paid for it.
	/// </summary>
	public void UpgradeFurnitureCapacity(int boutiqueId, int furnitureTypeId)
	{
		var userBoutique = GetUserBoutiqueByBoutiqueId(boutiqueId);
		if (userBoutique == null)
		{
			return;
		}
		if (furnitureTypeId == RackFurnitureTypeId)
		{
			userBoutique.RackCapacity++;
		}
		else if (furnitureTypeId == TableFurnitureTypeId)
		{
			userBoutique.TableCapacity++;
		}
		else
		{
			return;
		}
		userBoutique.Save();
		UserStatLogger.TotalRackTablesCapacity++;
	}
}
