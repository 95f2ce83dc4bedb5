/*
 * Reads the wallpaper sheet through Import(SQLiteConnection), creating one Wallpaper per row
 * marked for import and keeping each in ImportedWallpapers by id. The connection is needed because
 * LoadTags first reads the ColorTag and FeatureTag tables into name maps that ColorTagId and
 * FeatureTagId query. The quest event map comes in through the constructor. The base class's
 * parameterless Import does nothing, so callers must use this overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using UnityEngine;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates Wallpaper rows with their tag and quest event ids, and keeps them by id for the
    /// quest import. Tags follow the floor tile rules: a blank cell skips the tag and an unknown
    /// name throws.
    /// </summary>
    public class WallpaperImporter : TaggedAssetImporter
    {
        public IDictionary<int, Wallpaper> ImportedWallpapers;

        public WallpaperImporter(string csvFilename, IDictionary<string, int> importedQuestEvent) : base(csvFilename, "WallpaperId", "Wallpaper", importedQuestEvent)
        {
            ImportedWallpapers = new Dictionary<int, Wallpaper>();
        }

        /// <summary>
        /// LoadTags must come first, because the tag lookups read its dictionaries, which are unset
        /// until it runs.
        /// </summary>
        internal void Import(SQLiteConnection connection)
        {
            LoadTags(connection);

            IEnumerable<WallpaperRecord> records = csvContext.Read<WallpaperRecord>(CsvFilePath, csvFileDescription);
            foreach (var record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                // Parsed once and passed to each tag lookup, so any exception names the wallpaper.
                int wallpaperId = ParseInt(record.WallpaperId);
                // BundleName is derived from ResourcePath only when that path is non-empty, and
                // the same path is reused as the streaming bundle file name. IsHidden is true only
                // for the exact text "1", so "true" or " 1" give false.
                var wallpaper = new Wallpaper
                {
                    WallpaperId = wallpaperId,
                    WallpaperName = record.WallpaperName,
                    DisplayName = record.DisplayName,
                    CoinCost = ParseInt(record.CoinCost),
                    GemCost = ParseInt(record.GemCost),
                    UnlockLevel = ParseInt(record.UnlockLevel),
                    UnlockQuestId = ParseInt(record.UnlockQuestId),
                    ResourcePath = record.ResourcePath,
                    BundleName = string.IsNullOrEmpty(record.ResourcePath) ? null : ParseBundleName(record.ResourcePath),
                    StreamingBundleFilename = record.ResourcePath,
                    BoutiqueId = ParseInt(record.BoutiqueId),
                    IsHidden = record.IsHidden == "1",
                    ColorTagId1 = ColorTagId(wallpaperId, record.Color1),
                    ColorTagId2 = ColorTagId(wallpaperId, record.Color2),
                    ColorTagId3 = ColorTagId(wallpaperId, record.Color3),
                    FeatureTagId1 = FeatureTagId(wallpaperId, record.Feature1),
                    FeatureTagId2 = FeatureTagId(wallpaperId, record.Feature2),
                    FeatureTagId3 = FeatureTagId(wallpaperId, record.Feature3),
                    FeatureTagId4 = FeatureTagId(wallpaperId, record.Feature4),
                    FeatureTagId5 = FeatureTagId(wallpaperId, record.Feature5),
                    FeatureTagId6 = FeatureTagId(wallpaperId, record.Feature6)
                };

                // Set after the initializer. For an unknown event name, QuestEventId logs an
                // exception and returns 0, and the row is still created.
                wallpaper.QuestEventId = QuestEventId(wallpaper.WallpaperId, record.QuestEvent);

                wallpaper.Create();
                // A repeated WallpaperId makes Add throw after that row has been created.
                ImportedWallpapers.Add(wallpaper.WallpaperId, wallpaper);
            }
        }
    }
}
