/*
 * Reads boutique rows from a CSV file and creates one Boutique database row for each row whose
 * Import column is Y, in any case. Text columns are copied as they are and numeric columns are
 * parsed. Start and end times are parsed last, and a row with an unreadable date ends the whole
 * import.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    public class BoutiqueImporter : CsvImporter
    {
        public BoutiqueImporter(string csvFilename) : base(csvFilename) { }

        public override void Import()
        {
            IEnumerable<BoutiqueRecord> records = csvContext.Read<BoutiqueRecord>(CsvFilePath, this.csvFileDescription);
            foreach (BoutiqueRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                Boutique boutique = new Boutique();

                boutique.BoutiqueId = ParseInt(record.BoutiqueId);
                boutique.BoutiqueName = record.BoutiqueName;
                boutique.SizeX = ParseInt(record.SizeX);
                boutique.SizeZ = ParseInt(record.SizeZ);
                boutique.CustomerCapacity = ParseInt(record.CustomerCapacity);
                boutique.FloorTilePrefab = record.FloorTilePrefab;
                boutique.StreamingBundleFilename = record.FloorTilePrefab;
                boutique.UnlockLevel = ParseInt(record.UnlockLevel);
                boutique.UnlockCoin = ParseInt(record.UnlockCoin);
                boutique.UnlockGem = ParseInt(record.UnlockGem);
                boutique.DefaultFloorTileIdGrid = record.DefaultFloorTileIdGrid;
                boutique.DefaultWallpaperIdGrid = record.DefaultWallpaperIdGrid;
                boutique.DefaultTileId = ParseInt(record.DefaultTileId);
                boutique.DefaultWallpaperId = ParseInt(record.DefaultWallpaperId);
                boutique.SceneName = record.SceneName;
                boutique.ShopPrefab = record.ShopPrefab;
                boutique.BoutiqueNameShort = record.BoutiqueNameShort;
                boutique.StreamingBundleFilename = boutique.StreamingBundleFilename;
                boutique.FloorTileBundlePath = record.FloorTileBundlePath;
                boutique.StartingCapacity = ParseInt(record.StartingCapacity);
                boutique.CapacityCostFactor1 = ParseInt(record.CapacityCostFactor1);
                boutique.CapacityCostFactor2 = ParseInt(record.CapacityCostFactor2);
                // {0:00} pads the id to at least two digits in both places. BoutiqueId 3 gives
                // Project/AssetBundles/Shop03/Shop03, and 12 gives Shop12.
                boutique.ShopStreamingBundleFilename = string.Format("Project/AssetBundles/Shop{0:00}/Shop{0:00}", boutique.BoutiqueId);
                try
                {
                    // Empty dates become DateTime.MinValue; any other text is parsed by
                    // Convert.ToDateTime using the current culture.
                    boutique.StartTime = string.IsNullOrEmpty(record.StartTime)? DateTime.MinValue : Convert.ToDateTime(record.StartTime);
                    boutique.EndTime = string.IsNullOrEmpty(record.EndTime) ? DateTime.MinValue : Convert.ToDateTime(record.EndTime);
                }
                catch(Exception e){
                    Debug.LogError("boutique:"  + record.BoutiqueId );
                    Debug.LogException(e);
                    // The return leaves the method, so this row is not created and no later rows
                    // are read. Boutiques created for earlier rows remain.
                    return;
                }

                boutique.Create();
            }
        }
    }
}
