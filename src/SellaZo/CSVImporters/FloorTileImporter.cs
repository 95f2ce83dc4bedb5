/*
 * Creates FloorTile rows from a CSV through Import(SQLiteConnection); the parameterless override
 * does nothing. For each row flagged for import it parses the numeric columns and resolves color
 * and feature tag names to ids via SetupTagging. It resolves the quest event name through the map
 * passed to the constructor, then creates the tile and records it in ImportedFloorTiles by
 * FloorTileId. Tag lookups are read from the database on the first SetupTagging call and reused
 * for all later rows, so the tags must already be stored.
 */
using System;
using System.Linq;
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
    public class FloorTileImporter : CsvImporter {
        private IDictionary<string, int> ImportedQuestEvent; // Needed for UserUnlockFloorTile
        /// <summary>
        /// Filled only by Import(SQLiteConnection), with one entry per created tile.
        /// </summary>
        public IDictionary<int, FloorTile> ImportedFloorTiles; // Needed for UserFloorTileUnlock

        // maps the product tag from csv column to data tag objects, eg "Mediterranean" -> FeatureTag object
        // this is re used for all item and batch import
        Dictionary<string, FeatureTag> _featureTagDict;

        // maps the color tag from csv column to data tag objects, eg "Mediterranean" -> ColorTag object
        // this is re used for all item and batch import
        Dictionary<string, ColorTag> _colorTagDict;

        public FloorTileImporter(string csvFilename, IDictionary<string, int> importedQuestEvent) : base(csvFilename) {
            ImportedFloorTiles = new Dictionary<int, FloorTile>();
            ImportedQuestEvent = importedQuestEvent;
        }

        public override void Import()
        { }

        /// <summary>
        /// Any exception from ParseInt or SetupTagging ends the whole import, and tiles created by
        /// earlier rows stay in the database.
        /// </summary>
        internal void Import(SQLiteConnection connection){
            IEnumerable<FloorTileRecord> floorTileRecords = csvContext.Read<FloorTileRecord>(CsvFilePath, csvFileDescription);

            foreach (var record in floorTileRecords) {
                // Case is ignored but surrounding spaces are not.
                if (record.Import == null || record.Import.ToUpper() != "Y") {
                    continue;
                }
            
                // Blank numeric columns become 0 through ParseInt. IsHidden is true only for the
                // exact text "1", so " 1" or "true" leave the tile visible.
                var floorTile = new FloorTile
                {
                    FloorTileId = ParseInt(record.FloorTileId),
                    BoutiqueId = ParseInt(record.BoutiqueId),
                    TileOrder = ParseInt(record.TileOrder),
                    DisplayOrder = ParseInt(record.DisplayOrder),
                    DisplayName = record.DisplayName,
                    CoinCost = ParseInt(record.CoinCost),
                    GemCost = ParseInt(record.GemCost),
                    UnlockLevel = ParseInt(record.UnlockLevel),
                    UnlockQuestId = ParseInt(record.UnlockQuestId),
                    ThumbnailId = record.ThumbnailId,
                    IsHidden = (record.IsHidden == "1" ? 1 : 0) != 0
                };

                // Tagging runs before Create, so a row with an unknown tag name never produces a
                // tile.
                SetupTagging (connection, record, floorTile);

                var questEvent = string.IsNullOrEmpty (record.QuestEvent) ? null : record.QuestEvent.Trim();
                if (!string.IsNullOrEmpty (questEvent)) {
                    // An unknown name, or one mapped to 0, leaves QuestEventId at 0 and logs an
                    // exception, but the tile is still created.
                    floorTile.QuestEventId = !ImportedQuestEvent.ContainsKey (questEvent) ? 0 : ImportedQuestEvent [questEvent];
                    if (floorTile.QuestEventId == 0) {
                        Debug.LogException (new Exception (string.Format ("FloorTile id {0}, questEventName: {1} not Found, Please double check!", floorTile.FloorTileId, questEvent)));
                    }
                } else {
                    floorTile.QuestEventId = 0;
                }

                floorTile.Create();
                // A repeated FloorTileId throws ArgumentException here, after the duplicate tile
                // has already been created.
                ImportedFloorTiles.Add(floorTile.FloorTileId, floorTile);
            }
        }

        /// <summary>
        /// Sets up to three color ids and six feature ids on the tile from the record's names. A
        /// null column leaves that id unset. Any name missing from the lookup throws with the tile
        /// id and the name, for example "FloorTileId: 12 - ColorTag does not exist: Teal".
        /// </summary>
        public void SetupTagging(SQLiteConnection connection, FloorTileRecord record, FloorTile tile) {
            // initalize the dictionary look up for tags
            if (_featureTagDict == null) {
                // ToDictionary throws ArgumentException on duplicate display names, and both
                // lookups are built together only on this first call.
                _featureTagDict = connection.Table<FeatureTag>().ToDictionary(x => x.DisplayName);
                _colorTagDict = connection.Table<ColorTag>().ToDictionary(x => x.DisplayName);
            }

            if (record.Color1 != null)
            {
                if (!_colorTagDict.ContainsKey(record.Color1))
                {
                    throw new Exception("FloorTileId: " + tile.FloorTileId + " - ColorTag does not exist: " + record.Color1);
                }
                
                // Only the tag's id is copied; the tile holds ids, not tag objects.
                tile.ColorTagId1 = _colorTagDict[record.Color1].ColorTagId;
            }

            if (record.Color2 != null)
            {
                if (!_colorTagDict.ContainsKey(record.Color2))
                {
                    throw new Exception("FloorTileId: " + tile.FloorTileId + " - ColorTag does not exist: " + record.Color2);
                }
                
                tile.ColorTagId2 = _colorTagDict[record.Color2].ColorTagId;
            }

            if (record.Color3 != null)
            {
                if (!_colorTagDict.ContainsKey(record.Color3))
                {
                    throw new Exception("FloorTileId: " + tile.FloorTileId + " - ColorTag does not exist: " + record.Color3);
                }
                
                tile.ColorTagId3 = _colorTagDict[record.Color3].ColorTagId;
            }

            if (record.Feature1 != null) {
                if (!_featureTagDict.ContainsKey(record.Feature1)){
                    throw new Exception("FloorTileId: " + tile.FloorTileId + " - FeatureTag does not exist: " + record.Feature1);
                }

                tile.FeatureTagId1 = _featureTagDict[record.Feature1].FeatureTagId;
            }

            if (record.Feature2 != null)
            {
                if (!_featureTagDict.ContainsKey(record.Feature2))
                {
                    throw new Exception("FloorTileId: " + tile.FloorTileId + " - FeatureTag does not exist: " + record.Feature2);
                }

                tile.FeatureTagId2 = _featureTagDict[record.Feature2].FeatureTagId;
            }

            if (record.Feature3 != null)
            {
                if (!_featureTagDict.ContainsKey(record.Feature3)){
                    throw new Exception("FloorTileId: " + tile.FloorTileId + " - FeatureTag does not exist: " + record.Feature3);
                }

                tile.FeatureTagId3 = _featureTagDict[record.Feature3].FeatureTagId;
            }

            if (record.Feature4 != null)
            {
                if (!_featureTagDict.ContainsKey(record.Feature4)) {
                    throw new Exception("FloorTileId: " + tile.FloorTileId + " - FeatureTag does not exist: " + record.Feature4);
                }

                tile.FeatureTagId4 = _featureTagDict[record.Feature4].FeatureTagId;
            }

            if (record.Feature5 != null)
            {
                if (!_featureTagDict.ContainsKey(record.Feature5)){
                    throw new Exception("FloorTileId: " + tile.FloorTileId + " - FeatureTag does not exist: " + record.Feature5);
                }

                tile.FeatureTagId5 = _featureTagDict[record.Feature5].FeatureTagId;
            }

            // Feature6 follows the same rule as the other five: null skips it, and an unknown name
            // throws.
            if (record.Feature6 != null)
            {
                if (!_featureTagDict.ContainsKey(record.Feature6)){
                    throw new Exception("FloorTileId: " + tile.FloorTileId + " - FeatureTag does not exist: " + record.Feature6);
                }

                tile.FeatureTagId6 = _featureTagDict[record.Feature6].FeatureTagId;
            }

        }
    }
}
