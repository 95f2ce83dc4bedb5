/*
 * Builds one ExpandBoutique row per CSV record flagged for import. Each numeric column is parsed
 * on its own with int.TryParse. A failure only logs a warning and leaves that field at 0, so the
 * row is still created with its other values. The prefab name is copied as text.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using SQLite;
using UnityEngine;
using EvdaFen.Data;
using SellaZo.Models.DB;
using EvdaFen.IO;

using LINQtoCSV;

using DG.Tweening;

namespace SellaZo.CSVImporters {
    public class ExpandBoutiqueImporter : CsvImporter
    {
        public ExpandBoutiqueImporter(string csvFilename) : base(csvFilename) {
        }

        public override void Import() {
            IEnumerable<ExpandBoutiqueRecord> expandBoutiqueRecords = csvContext.Read<ExpandBoutiqueRecord> (CsvFilePath, csvFileDescription);
            foreach (var record in expandBoutiqueRecords) {

                if (record.Import == null || record.Import.ToUpper() != "Y") {
                    continue;
                }

                // Every value starts at 0, which is also what TryParse writes on failure, so 0
                // stands for both a real zero and an unparsed column.
                int expandBoutiqueId = 0;
                int boutiqueId = 0;
                int boutiqueLevel = 0;
                string boutiquePrefab = string.Empty;
                int coinCost = 0;
                int gemCost = 0;
                int sizeX = 0;
                int sizeY = 0;
                int unlockLevel = 0;
                int tilesAtThisLevel = 0;
                int wallsAtThisLevel = 0;

                // If the id fails to parse, it stays 0, and the later warnings for this row report
                // 0.
                if (!int.TryParse(record.ExpandBoutiqueId, out expandBoutiqueId)) {
                    Debug.LogWarning (string.Format("Failed to parse ID of Expand Boutique"));
                }

                if (!int.TryParse(record.BoutiqueId, out boutiqueId)) {
                    Debug.LogWarning (string.Format("Failed to parse BoutiqueId of Expand Boutique: {0}", expandBoutiqueId));
                }

                if (!int.TryParse(record.BoutiqueLevel, out boutiqueLevel)) {
                    Debug.LogWarning (string.Format("Failed to parse BoutiqueId of Expand Boutique: {0}, level {1}", expandBoutiqueId, record.BoutiqueLevel));
                }

                // Commas are stripped first, so "1,500" reads as 1500. The column must not be
                // null, because Replace is called on it directly.
                if (!int.TryParse(record.CoinCost.Replace(",",string.Empty), out coinCost)) {
                    Debug.LogWarning (string.Format("Failed to parse CoinCost of Expand Boutique: {0}", expandBoutiqueId));
                }

                if (!int.TryParse(record.GemCost.Replace(",",string.Empty), out gemCost)) {
                    Debug.LogWarning (string.Format("Failed to parse GemCost of Expand Boutique: {0}", expandBoutiqueId));
                }

                // Columns other than the two costs keep their separators, so "1,000" here fails to
                // parse and stays 0.
                if (!int.TryParse(record.SizeX, out sizeX)) {
                    Debug.LogWarning (string.Format("Failed to parse GemCost of Expand Boutique: {0}", expandBoutiqueId));
                }

                if (!int.TryParse(record.SizeY, out sizeY)) {
                    Debug.LogWarning (string.Format("Failed to parse GemCost of Expand Boutique: {0}", expandBoutiqueId));
                }

                if (!int.TryParse(record.UnlockLevel, out unlockLevel)) {
                    Debug.LogWarning (string.Format("Failed to parse UnlockLevel of Expand Boutique: {0}", expandBoutiqueId));
                }

                if (!int.TryParse(record.TilesAtThisLevel, out tilesAtThisLevel)) {
                    Debug.LogWarning (string.Format("Failed to parse TilesAtThisLevel of Expand Boutique: {0}", expandBoutiqueId));
                }

                if (!int.TryParse(record.WallsAtThisLevel, out wallsAtThisLevel)) {
                    Debug.LogWarning (string.Format("Failed to parse WallsAtThisLevel of Expand Boutique: {0}", expandBoutiqueId));
                }



                // BoutiquePrefab is stored as the record gives it, including null or empty, and
                // the row is created even when several fields failed to parse.
                var expandBoutique = new ExpandBoutique
                {
                    ExpandBoutiqueId = expandBoutiqueId,
                    BoutiqueId = boutiqueId,
                    BoutiqueLevel = boutiqueLevel,
                    BoutiquePrefab = record.BoutiquePrefab,
                    CoinCost = coinCost,
                    GemCost = gemCost,
                    SizeX = sizeX,
                    SizeY = sizeY,
                    UnlockLevel = unlockLevel,
                    TilesAtThisLevel = tilesAtThisLevel,
                    WallsAtThisLevel = wallsAtThisLevel,
                };

                expandBoutique.Create();
            }
        }
    }
}
