/*
 * Turns the customization CSV into YouCustomization models and copies each row's color, feature
 * and purpose tags onto matching Item rows. The constructor receives id lookups built by earlier
 * importers; Import(SQLiteConnection) reads the rows marked for import, resolves each item id
 * through those lookups, builds and creates the model, then calls SetupTagging for the item and
 * for every item sharing its 3D asset id. Item and tag tables are cached on the first
 * Import(connection) call, which SetupTagging depends on, and results build up in public
 * dictionaries that persist across calls on one instance.
 */
using LINQtoCSV;
using EvdaFen.Data;
using SellaZo.Models.DB;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SellaZo.CSVImporters
{
    public class YouCustomizationImporter : CsvImporter
    {
        private IDictionary<string, int> ImportedCharacters;
        private int characterId;
        /// <summary>
        /// Lookups supplied by earlier importers: quest event name to id, and asset id or json id
        /// to item id; this class only reads them.
        /// </summary>
        private IDictionary<string, int> ImportedQuestEvent;
        private IDictionary<int, int> ImportedAssetId;
        private IDictionary<int, int> ImportedJsonId;

        /// <summary>
        /// Output of Import(connection), keyed by YouCustomizationId; Dictionary.Add means a
        /// repeated id throws and ends the import.
        /// </summary>
        public IDictionary<int, SellaZo.Models.DB.YouCustomization> ImportedYouCustomizations;

        /// <summary>
        /// Counts imported rows per DailyLimitedDate; rows with a blank date are not counted.
        /// </summary>
        public Dictionary<DateTime, int> DailyItemCount = new Dictionary<DateTime, int>();
        public Dictionary<int, DateTime> ExpireLookItem = new Dictionary<int, DateTime>();

        /// <summary>
        /// Names already given out; it is a field, so a second Import(connection) call on the same
        /// instance treats every name from the first call as taken.
        /// </summary>
        public Dictionary<string, int> nameList = new Dictionary<string, int>();

        /// <summary>
        /// it needs all imported dictionaries from other csv importer to use it for the model tables.
        /// </summary>
        public YouCustomizationImporter(string csvFilename
            , IDictionary<string, int> importedQuestEvent
            , IDictionary<int, int> importedAssetId
            , IDictionary<int, int> importedJsonId)
        : base(csvFilename)
        {
            // Only the output dictionary is created here; the three lookups are kept by reference,
            // so entries added to them later are visible.
            this.ImportedYouCustomizations = new Dictionary<int, SellaZo.Models.DB.YouCustomization>();
            this.ImportedQuestEvent = importedQuestEvent;
            this.ImportedAssetId = importedAssetId;
            this.ImportedJsonId = importedJsonId;
        }

        /// <summary>
        /// The base parameterless Import does nothing here; the work needs a database connection
        /// and is done by Import(SQLiteConnection).
        /// </summary>
        public override void Import()
        {
            // Do Nothing.
        }

        /// <summary>
        /// Only logs: a row with both AssetId and JsonId equal to the empty string is still
        /// imported; a null value does not match string.Empty, so two null ids pass silently here
        /// and are reported at the else branch in Import instead.
        /// </summary>
        private void Validate(YouCustomizationRecord record)
        {
            if (record.AssetId == string.Empty && record.JsonId == string.Empty)
            {
                Debug.LogError(string.Format("Invalid AssetId or JsonId in YouCustomizationId = {0}", record.YouCustomizationId));
            }
        }

        internal void Import(SQLiteConnection connection)
        {
            IEnumerable<YouCustomizationRecord> records = csvContext.Read<YouCustomizationRecord>(CsvFilePath, this.csvFileDescription);
            Dictionary<int, SellaZo.Models.DB.YouCustomization> keepMaintenance = new Dictionary<int, SellaZo.Models.DB.YouCustomization>();
            // The item, feature-tag and color-tag tables are loaded once, on the first call, keyed
            // by ItemId and DisplayName; later calls reuse the cached objects, and ToDictionary
            // throws if a table holds two rows with the same key.
            if (_itemDict == null)
            {
                _itemDict = connection.Table<Item>().ToDictionary(x => x.ItemId);
                _featureTagDict = connection.Table<FeatureTag>().ToDictionary(x => x.DisplayName);
                _colorTagDict = connection.Table<ColorTag>().ToDictionary(x => x.DisplayName);
            }

            // One counter serves every duplicate name in this call, so names A, B, A, A become A,
            // B, A_0, A_1.
            int changeNameCount = 0;
            foreach (YouCustomizationRecord record in records)
            {
                // Only rows whose Import cell is Y in either case are processed; a null or empty
                // cell skips the row.
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                Validate(record);               

                // AssetId wins over JsonId whenever it is non-null, even if it is the empty
                // string; a miss in either lookup leaves itemId at 0 because TryGetValue writes
                // the default on failure.
                int itemId = 0;
                if (record.AssetId != null)
                {
                    ImportedAssetId.TryGetValue(ParseInt(record.AssetId), out itemId);
                }
                else if (record.JsonId != null)
                {
                    ImportedJsonId.TryGetValue(ParseInt(record.JsonId), out itemId);
                }
                else
                {
                    Debug.LogError("record.AssetId = " + record.AssetId + " record.JsonId =" + record.JsonId + " <-record.YouCustomizationId:" + record.YouCustomizationId);
                }
                string inputString = record.Name;
                if (!nameList.ContainsKey(inputString))
                {
                    nameList[inputString] = 1;
                }
                else
                {
                    Debug.LogError("name contain!!! " + inputString);
                    inputString = inputString + "_" + changeNameCount;
                    changeNameCount++;
                    nameList[inputString] = 1;
                }

                // IsHidden is true for any positive number; IsVideoAdsItem only for the exact,
                // case-sensitive text Yes; a blank DailyLimitedTime becomes DateTime.MinValue, the
                // marker tested below. Convert.ToDateTime throws on unreadable text and nothing
                // here catches it, so a bad date, here or in Expiry, stops the whole import.
                SellaZo.Models.DB.YouCustomization youCustomization = new YouCustomization()
                {
                    YouCustomizationId = ParseInt(record.YouCustomizationId),
                    ItemId = itemId,
                    MinVipLevel = ParseInt(record.MinVipLevel),
                    UnlockLevel = ParseInt(record.UnlockLevel),
                    CoinCost = ParseInt(record.CoinCost),
                    GemCost = ParseInt(record.GemCost),
                    Name = inputString,
                    IsHidden = ParseInt(record.IsHidden) > 0 ? true : false,
                    IsVideoAdsItem = (("Yes".Equals(record.IsVideoAdsItem) ? 1 : 0) == 1 ? true : false),
                    TattooUILabel = !string.IsNullOrEmpty(record.TattooUILabel) ? record.TattooUILabel : string.Empty,
                    DailyLimitedDate = string.IsNullOrEmpty(record.DailyLimitedTime) ? DateTime.MinValue : Convert.ToDateTime(record.DailyLimitedTime),
                };
                // Only expiry dates already in the past go into ExpireLookItem, keyed by item id.
                // A repeated item id keeps the last such date.
                if (!string.IsNullOrEmpty(record.Expiry))
                {
                    var expireTime = Convert.ToDateTime(record.Expiry);
                    if (expireTime < DateTime.Now)
                    {
                        ExpireLookItem[itemId] = expireTime;
                    }
                    // The expiry is stored on the model whether it is past or future.
                    youCustomization.Expiry = expireTime;
                }

                if (youCustomization.DailyLimitedDate != DateTime.MinValue)
                {
                    if (DailyItemCount.ContainsKey(youCustomization.DailyLimitedDate))
                    {
                        DailyItemCount[youCustomization.DailyLimitedDate]++;
                    }
                    else
                    {
                        DailyItemCount.Add(youCustomization.DailyLimitedDate, 1);
                    }
                }

                // Quest event names are trimmed before lookup; an unknown name sets QuestEventId
                // to 0 and logs an exception object without throwing, so the row is still
                // imported.
                string questEventName = string.IsNullOrEmpty(record.QuestEvent) ? null : record.QuestEvent.Trim();
                if (!string.IsNullOrEmpty(questEventName))
                {
                    youCustomization.QuestEventId = ImportedQuestEvent.ContainsKey(questEventName)
                        ? ImportedQuestEvent[questEventName] : 0;

                    if (youCustomization.QuestEventId == 0)
                        Debug.LogException(new Exception(string.Format("YouCustomization id {0}, questEventName: {1} not Found, Please double check!",
                            youCustomization.YouCustomizationId, questEventName)));
                }
                else
                    youCustomization.QuestEventId = 0;

                // Create runs before tagging, so a tagging failure caught below does not stop this
                // row from being created or added to ImportedYouCustomizations.
                youCustomization.Create();
                //try reverse tagging
                try
                {
                    // If itemId is 0 or unknown, this indexer throws KeyNotFoundException, which
                    // the catch below logs; the customization is still added after the catch.
                    var item = _itemDict[itemId];
                    // With a positive AppLibrary3DAssetId, every item sharing that asset id, the
                    // item itself included, gets the same tags; each row scans all cached items to
                    // find them, and itemId is overwritten per sibling, so the catch logs
                    // whichever one failed.
                    if (item.AppLibrary3DAssetId > 0)
                    {
                        //查询应为同一个物件但是被分配到多个id
                        foreach (var e in _itemDict.Values.Where(x=> x.AppLibrary3DAssetId == item.AppLibrary3DAssetId))
                        {
                            itemId = e.ItemId;
                            SetupTagging(connection, record, itemId);
                            // keepMaintenance is local to this call; the first customization to
                            // claim an item id keeps it and any later claim only logs a warning
                            // naming both ids.
                            if (!keepMaintenance.ContainsKey(itemId))
                            {
                                keepMaintenance.Add(itemId, youCustomization);
                            }
                            else
                            {
                                Debug.LogWarning("You Customization Duplicate ItemId [" + itemId + "] found, YouCustomizationIds: " + youCustomization.YouCustomizationId + " and " + keepMaintenance[itemId].YouCustomizationId);
                            }
                        }
                    }
                    else
                    {
                        SetupTagging(connection, record, itemId);
                        if (!keepMaintenance.ContainsKey(itemId))
                        {
                            keepMaintenance.Add(itemId, youCustomization);
                        }
                        else
                        {
                            Debug.LogWarning("You Customization Duplicate ItemId [" + itemId + "] found, YouCustomizationIds: " + youCustomization.YouCustomizationId + " and " + keepMaintenance[itemId].YouCustomizationId);
                        }
                    }                  
                }
                catch (Exception e)
                {
                    Debug.LogError("Item id: " + itemId + " AssetId:" + record.AssetId + " JsonId:" + record.JsonId + " have Exception");
                    Debug.LogException(e);
                }
                ImportedYouCustomizations.Add(youCustomization.YouCustomizationId, youCustomization);
            }
        }

        /// <summary>
        /// Caches filled by Import(connection) and shared with SetupTagging; they stay null until
        /// that first call.
        /// </summary>
        private Dictionary<int, Item> _itemDict;
        private Dictionary<string, FeatureTag> _featureTagDict;
        private Dictionary<string, ColorTag> _colorTagDict;
        /// <summary>
        /// Must be called after Import(connection) has filled the caches, otherwise _itemDict is
        /// null and the lookup throws. Tags are copied from the record onto the cached Item; an
        /// unknown color or feature name makes the dictionary indexer throw, the catch logs it and
        /// Save is skipped, so assignments made before the failure stay only on the in-memory Item.
        /// </summary>
        public void SetupTagging(SQLiteConnection connection, YouCustomizationRecord record, int itemId)
        {
            // An unknown itemId throws here, outside this method's try, so the exception reaches
            // the caller's catch in Import.
            var item = _itemDict[itemId];
            try
            {
                if (record.Color1 != null)
                {
                    item.ColorTagId1 = _colorTagDict[record.Color1].ColorTagId; ;
                }
                if (record.Color2 != null)
                {
                    item.ColorTagId2 = _colorTagDict[record.Color2].ColorTagId; ;
                }
                if (record.Color3 != null)
                {
                    item.ColorTagId3 = _colorTagDict[record.Color3].ColorTagId;
                }
                if (record.Feature1 != null)
                {
                    // The missing-feature log only adds the item id and name to the output; the
                    // indexer on the next line still throws for the same key.
                    if (!_featureTagDict.ContainsKey(record.Feature1))
                    {
                        Debug.LogError("item id :" + itemId + ", tag" + record.Feature1);
                    }
                    item.FeatureTagId1 = _featureTagDict[record.Feature1].FeatureTagId; ;
                }
                if (record.Feature2 != null)
                {
                    if (!_featureTagDict.ContainsKey(record.Feature2))
                    {
                        Debug.LogError("item id :" + itemId + ", tag" + record.Feature2);
                    }
                    item.FeatureTagId2 = _featureTagDict[record.Feature2].FeatureTagId; ;
                }
                if (record.Feature3 != null)
                {
                    if (!_featureTagDict.ContainsKey(record.Feature3))
                    {
                        Debug.LogError("item id :" + itemId + ", tag" + record.Feature3);
                    }
                    item.FeatureTagId3 = _featureTagDict[record.Feature3].FeatureTagId; ;
                }
                if (record.Feature4 != null)
                {
                    if (!_featureTagDict.ContainsKey(record.Feature4))
                    {
                        Debug.LogError("item id :" + itemId + ", tag" + record.Feature4);
                    }
                    item.FeatureTagId4 = _featureTagDict[record.Feature4].FeatureTagId; ;
                }
                if (record.Feature5 != null)
                {
                    if (!_featureTagDict.ContainsKey(record.Feature5))
                    {
                        Debug.LogError("item id :" + itemId + ", tag" + record.Feature5);
                    }
                    item.FeatureTagId5 = _featureTagDict[record.Feature5].FeatureTagId; ;
                }
                if (record.Feature6 != null)
                {
                    if (!_featureTagDict.ContainsKey(record.Feature6))
                    {
                        Debug.LogError("item id :" + itemId + ", tag" + record.Feature6);
                    }
                    item.FeatureTagId6 = _featureTagDict[record.Feature6].FeatureTagId; ;
                }
                // Purpose must equal Limited-Edition exactly; any other value leaves
                // IsLimitedBrandItem as it was rather than setting it false.
                if (record.Purpose != null && record.Purpose.Equals("Limited-Edition"))
                {
                    item.IsLimitedBrandItem = true;
                }
                item.Save();
            }
            catch (Exception e)
            {
                Debug.LogError("YouCustomizationId " + record.YouCustomizationId + "have Exception");
                Debug.LogException(e);
            }
        }
    }
}
