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
    public class WallpaperImporter : CsvImporter
    {
        private IDictionary<string, int> ImportedQuestEvent;
        public IDictionary<int, Wallpaper> ImportedWallpapers;

        Dictionary<string, FeatureTag> _featureTagDict;
        Dictionary<string, ColorTag> _colorTagDict;

        public WallpaperImporter(string csvFilename, IDictionary<string, int> importedQuestEvent) : base(csvFilename)
        {
            ImportedQuestEvent = importedQuestEvent;
            ImportedWallpapers = new Dictionary<int, Wallpaper>();
        }

        /// <summary>
        /// Does nothing. The import runs through Import(SQLiteConnection), which needs the
        /// connection for the tag lookups.
        /// </summary>
        public override void Import()
        { }

        internal void Import(SQLiteConnection connection)
        {
            _featureTagDict = connection.Table<FeatureTag>().ToDictionary(x => x.DisplayName);
            _colorTagDict = connection.Table<ColorTag>().ToDictionary(x => x.DisplayName);

            IEnumerable<WallpaperRecord> records = csvContext.Read<WallpaperRecord>(CsvFilePath, csvFileDescription);
            foreach (var record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                int wallpaperId = ParseInt(record.WallpaperId);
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

                string questEvent = string.IsNullOrEmpty(record.QuestEvent) ? null : record.QuestEvent.Trim();
                if (!string.IsNullOrEmpty(questEvent))
                {
                    wallpaper.QuestEventId = ImportedQuestEvent.ContainsKey(questEvent) ? ImportedQuestEvent[questEvent] : 0;
                    if (wallpaper.QuestEventId == 0)
                    {
                        Debug.LogException(new Exception(string.Format("Wallpaper id {0}, questEventName: {1} not Found, Please double check!", wallpaper.WallpaperId, questEvent)));
                    }
                }

                wallpaper.Create();
                ImportedWallpapers.Add(wallpaper.WallpaperId, wallpaper);
            }
        }

        private int ColorTagId(int wallpaperId, string name)
        {
            if (name == null)
                return 0;
            if (!_colorTagDict.ContainsKey(name))
                throw new Exception("WallpaperId: " + wallpaperId + " - ColorTag does not exist: " + name);
            return _colorTagDict[name].ColorTagId;
        }

        private int FeatureTagId(int wallpaperId, string name)
        {
            if (name == null)
                return 0;
            if (!_featureTagDict.ContainsKey(name))
                throw new Exception("WallpaperId: " + wallpaperId + " - FeatureTag does not exist: " + name);
            return _featureTagDict[name].FeatureTagId;
        }
    }
}
