/*
 * Applies color and feature tags from a CSV to existing Item rows. Import(SQLiteConnection) reads
 * each record flagged for import and parses its AssetId. It fetches every Item whose
 * AppLibrary3DAssetId matches and passes each one to SetupTagging, which writes the tag ids onto
 * the item and saves it. The parameterless Import override does nothing, so callers must use the
 * connection overload. Both tag lookup dictionaries are loaded from the database on the first
 * SetupTagging call and shared by all later records.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using SQLite;
using UnityEngine;
using EvdaFen.Data;
using SellaZo.Models.DB;
using EvdaFen.IO;

using LINQtoCSV;

using DG.Tweening;

namespace SellaZo.CSVImporters
{
    public class ContestRewardItemTagImporter : CsvImporter {
        // maps the product tag from csv column to data tag objects, eg "Mediterranean" -> FeatureTag object
        // this is re used for all item and batch import
        Dictionary<string, FeatureTag> _featureTagDict;

        // maps the color tag from csv column to data tag objects, eg "Mediterranean" -> ColorTag object
        // this is re used for all item and batch import
        Dictionary<string, ColorTag> _colorTagDict;


        public ContestRewardItemTagImporter(string csvFilename) : base(csvFilename) {
        }

        public override void Import()
        { }

        internal void Import(SQLiteConnection connection)
        {
            IEnumerable<ContestRewardItemTagRecord> contestRewardItemTagRecord = csvContext.Read<ContestRewardItemTagRecord>(CsvFilePath, csvFileDescription);
            
            foreach (var record in contestRewardItemTagRecord) {
                // The flag is trimmed and upper-cased, so "y" or " Y " qualify; a null or any
                // other value skips the row.
                if (record.Import == null || record.Import.Trim().ToUpper() != "Y") {
                    continue;
                }

                int assetId = 0;
                // A non-numeric AssetId logs an error and skips the row. A numeric one that
                // matches no items quietly does nothing.
                if (int.TryParse (record.AssetId, out assetId)) {
                    // One asset id can match several items, and each of them gets the same tags
                    // from this row.
                    List<Item> items = connection.Table<Item>().Where(x => x.AppLibrary3DAssetId == assetId).ToList();

                    foreach (Item item in items) {
                        if (item != null) {
                            SetupTagging(connection, record, item);
                        } else {
                            Debug.LogError("Item not exist: " + record.ItemId);
                        }
                    }
                } else {
                    Debug.LogError ("ItemId is not number: " + record.AssetId + " " + record.RewardItemName);
                }
            }
        }

        /// <summary>
        /// Copies up to three color names and five feature names from the record into the item's
        /// tag id fields, then saves it. A null column leaves that id on the item as it was. Colors
        /// use the dictionary indexer, so an unknown color name throws KeyNotFoundException and
        /// ends the import. Unknown feature names are collected and logged instead.
        /// </summary>
        public void SetupTagging(SQLiteConnection connection, ContestRewardItemTagRecord record, Item item) {
            // initalize the dictionary look up for tags
            if (_featureTagDict == null) {
                // ToDictionary throws ArgumentException if two tags share a DisplayName. Tags
                // added to the database after this first call are not seen by later records.
                _featureTagDict = connection.Table<FeatureTag>().ToDictionary(x => x.DisplayName);
                _colorTagDict = connection.Table<ColorTag>().ToDictionary(x => x.DisplayName);
            }

            string f = string.Empty;
            string missing = string.Empty;
            f += record.Feature1 + ", ";
            f += record.Feature2 + ", ";
            f += record.Feature3 + ", ";
            f += record.Feature4 + ", ";
            f += record.Feature5 + ", ";

            if (record.Color1 != null) {
                item.ColorTagId1 = _colorTagDict[record.Color1].ColorTagId;
            }
            if (record.Color2 != null) {
                item.ColorTagId2 = _colorTagDict[record.Color2].ColorTagId;
            }
            if (record.Color3 != null) {
                item.ColorTagId3 = _colorTagDict[record.Color3].ColorTagId;
            }

            if (record.Feature1 != null) {
                // Only Feature1 gets this extra per-tag log, and it still lands in the missing
                // list below.
                if (!_featureTagDict.ContainsKey(record.Feature1)) {
                    Debug.LogError ("missing tag " + record.Feature1);
                }

                if (_featureTagDict.ContainsKey(record.Feature1) && _featureTagDict[record.Feature1] != null) {
                    item.FeatureTagId1 = _featureTagDict[record.Feature1].FeatureTagId;
                } else {
                    // Each unresolved feature is appended as "name, ", so unknown Feature1 "Boho"
                    // and Feature3 "Rustic" give "Boho, Rustic, ".
                    missing += record.Feature1 + ", ";
                }
            }
            if (record.Feature2 != null) {
                if (_featureTagDict.ContainsKey(record.Feature2) && _featureTagDict[record.Feature2] != null) {
                    item.FeatureTagId2 = _featureTagDict[record.Feature2].FeatureTagId;
                } else {
                    missing += record.Feature2 + ", ";
                }
            }
            if (record.Feature3 != null) {
                if (_featureTagDict.ContainsKey(record.Feature3) && _featureTagDict[record.Feature3] != null) {
                    item.FeatureTagId3 = _featureTagDict[record.Feature3].FeatureTagId;
                } else {
                    missing += record.Feature3 + ", ";
                }
            }
            if (record.Feature4 != null) {
                if (_featureTagDict.ContainsKey(record.Feature4) && _featureTagDict[record.Feature4] != null) {
                    item.FeatureTagId4 = _featureTagDict[record.Feature4].FeatureTagId;
                } else {
                    missing += record.Feature4 + ", ";
                }
            }
            if (record.Feature5 != null) {
                if (_featureTagDict.ContainsKey(record.Feature5) && _featureTagDict[record.Feature5] != null) {
                    item.FeatureTagId5 = _featureTagDict[record.Feature5].FeatureTagId;
                } else {
                    missing += record.Feature5 + ", ";
                }
            }
            // One summary error per item, keyed by ItemId, lists every unresolved feature; the
            // resolved ones are still applied.
            if (!string.IsNullOrEmpty(missing)) {
                Debug.LogError (string.Format("Product: {0}:Missing Tag {1}", item.ItemId, missing));
            }

            // Runs even when some features were missing, so partial tagging is persisted.
            item.Save();
        }
    }
}
