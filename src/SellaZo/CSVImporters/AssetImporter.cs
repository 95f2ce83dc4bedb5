/*
 * Reads asset rows from a CSV file and turns each row marked for import into a Product database
 * row. It then copies the row's color and feature tag names onto the linked Item or Props record
 * as tag ids. The Import overload that takes a connection drives everything: for each row it calls
 * Validate for checks that only log, builds and creates the Product, and records expiry and
 * daily-limit counts in public dictionaries. It then hands off to SetupItemTagging or
 * SetupPropsTagging, which load lookup tables from the connection once and keep them in fields for
 * later rows. A failure at any step for one row is logged, that row is skipped, and the loop moves
 * on.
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
    public class AssetImporter : CsvImporter
    {
        /// <summary>
        /// Products keyed by ProductId, added only after a row's product has been created and
        /// tagged. A repeated ProductId makes Add throw, which the per-row catch logs, and by then
        /// that product row is already in the database.
        /// </summary>
        public IDictionary<int, Product> ImportedProducts;
        /// <summary>
        /// Number of imported products per DailyLimitedDate; for example, three rows sharing one
        /// date leave that date mapped to 3. Nothing here clears it, so it accumulates over every
        /// row of a run.
        /// </summary>
        public Dictionary<DateTime, int> DailyItemCount = new Dictionary<DateTime, int>();
        /// <summary>
        /// Holds only products whose Expiry is already in the past at import time, keyed by ItemId
        /// rather than ProductId. When two such rows share an ItemId, the second Add throws and
        /// that row is skipped before its product is created.
        /// </summary>
        public Dictionary<int, DateTime> ExpireProduct = new Dictionary<int, DateTime>();
        IDictionary<string, FurnitureType> ImportedFurnitureTypes;
        IDictionary<string, int> ImportedQuestEvent;
        /// <summary>
        /// Lookup caches filled from the connection on the first tagging call of each kind. The tag
        /// dictionaries are keyed by DisplayName, so CSV tag names must match exactly. Later rows
        /// reuse these same objects, so changes made to a cached Item or Props stay on it for the
        /// rows that follow.
        /// </summary>
        private Dictionary<int, Item> _itemDict;
        private Dictionary<int, Props> _propsDict;
        private Dictionary<string, FeatureTag> _featureTagDict;
        private Dictionary<string, ColorTag> _colorTagDict;
        /// <summary>
        /// Suffix counter shared by all duplicated names. The first duplicate of any name gets _0,
        /// the next duplicate of any name gets _1, and so on.
        /// </summary>
        private int nameCount = 0;

        public AssetImporter(string csvFilename, IDictionary<string, FurnitureType> importedFurnitureTypes, IDictionary<string, int> importedQuestEvent) : base(csvFilename)
        {
            ImportedProducts = new Dictionary<int, Product>();
            ImportedFurnitureTypes = importedFurnitureTypes;
            ImportedQuestEvent = importedQuestEvent;
        }

        /// <summary>
        /// Left empty; the import work is done by the overload that takes a SQLiteConnection, which
        /// both tagging methods receive.
        /// </summary>
        public override void Import()
        {
        }

        /// <summary>
        /// Copies a row's color and feature tag names onto an existing Item as tag ids, then saves
        /// it. An ItemId not found in the Item table only logs an error and returns, leaving the
        /// already-created product untagged. An unknown tag name throws, which the caller's catch
        /// logs, so the product stays in the database but is not added to ImportedProducts. A null
        /// tag column leaves the matching item field as it was.
        /// </summary>
        public void SetupItemTagging(SQLiteConnection connection, AssetRecord record, int itemId)
        {
            // The first call loads all three tables together; ToDictionary throws if two rows
            // share a key, such as two tags with the same DisplayName.
            if (_itemDict == null)
            {
                _itemDict = connection.Table<Item>().ToDictionary(x => x.ItemId);
                _featureTagDict = connection.Table<FeatureTag>().ToDictionary(x => x.DisplayName);
                _colorTagDict = connection.Table<ColorTag>().ToDictionary(x => x.DisplayName);
            }

            if (!_itemDict.ContainsKey(itemId))
            {
                Debug.LogError("Product " + record.ProductId + " uses not defined Item " + itemId);
                return;
            }


            var item = _itemDict[itemId];

            // Validation for the color
            if (record.Color1 != null)
            {
                // Each name is checked just before it is assigned. A bad name in a later column
                // therefore throws after earlier fields were already set on the cached item, but
                // before Save.
                if (!_colorTagDict.ContainsKey(record.Color1))
                {
                    throw new Exception("ProductId: " + record.ProductId + " - ColorTag does not exist: " + record.Color1);
                }
                item.ColorTagId1 = _colorTagDict[record.Color1].ColorTagId;
            }
            if (record.Color2 != null)
            {
                if (!_colorTagDict.ContainsKey(record.Color2))
                {
                    throw new Exception("ProductId: " + record.ProductId + " - ColorTag does not exist: " + record.Color2);
                }
                item.ColorTagId2 = _colorTagDict[record.Color2].ColorTagId;
            }
            if (record.Color3 != null)
            {
                if (!_colorTagDict.ContainsKey(record.Color3))
                {
                    throw new Exception("ProductId: " + record.ProductId + " - ColorTag does not exist: " + record.Color3);
                }
                item.ColorTagId3 = _colorTagDict[record.Color3].ColorTagId;
            }

            // Validation for the feature tags
            if (record.Feature1 != null)
            {
                if (!_featureTagDict.ContainsKey(record.Feature1))
                {
                    throw new Exception("ProductId: " + record.ProductId + " - FeatureTag does not exist: " + record.Feature1);
                }
                item.FeatureTagId1 = _featureTagDict[record.Feature1].FeatureTagId;
            }
            if (record.Feature2 != null)
            {
                if (!_featureTagDict.ContainsKey(record.Feature2))
                {
                    throw new Exception("ProductId: " + record.ProductId + " - FeatureTag does not exist: " + record.Feature2);
                }
                item.FeatureTagId2 = _featureTagDict[record.Feature2].FeatureTagId;
            }
            if (record.Feature3 != null)
            {
                if (!_featureTagDict.ContainsKey(record.Feature3))
                {
                    throw new Exception("ProductId: " + record.ProductId + " - FeatureTag does not exist: " + record.Feature3);
                }
                item.FeatureTagId3 = _featureTagDict[record.Feature3].FeatureTagId;
            }
            if (record.Feature4 != null)
            {
                if (!_featureTagDict.ContainsKey(record.Feature4))
                {
                    throw new Exception("ProductId: " + record.ProductId + " - FeatureTag does not exist: " + record.Feature4);
                }
                item.FeatureTagId4 = _featureTagDict[record.Feature4].FeatureTagId;
            }
            if (record.Feature5 != null)
            {
                if (!_featureTagDict.ContainsKey(record.Feature5))
                {
                    throw new Exception("ProductId: " + record.ProductId + " - FeatureTag does not exist: " + record.Feature5);
                }
                item.FeatureTagId5 = _featureTagDict[record.Feature5].FeatureTagId;
            }
            if (record.Feature6 != null)
            {
                if (!_featureTagDict.ContainsKey(record.Feature6))
                {
                    throw new Exception("ProductId: " + record.ProductId + " - FeatureTag does not exist: " + record.Feature6);
                }
                item.FeatureTagId6 = _featureTagDict[record.Feature6].FeatureTagId;
            }

            // Exact, case-sensitive match; any other Purpose leaves the flag as it is, since it is
            // never set back to false here.
            if (record.Purpose == "Limited-Edition")
            {
                item.IsLimitedBrandItem = true;
            }

            item.Save();
        }

        /// <summary>
        /// Same flow as SetupItemTagging, run against the Props table and without the
        /// limited-edition check.
        /// </summary>
        public void SetupPropsTagging(SQLiteConnection connection, AssetRecord record, int propsId)
        {
            // Reloads the tag dictionaries as well, so both tag lookups are filled whichever
            // tagging method runs first.
            if (_propsDict == null)
            {
                _propsDict = connection.Table<Props>().ToDictionary(x => x.PropsId);
                _featureTagDict = connection.Table<FeatureTag>().ToDictionary(x => x.DisplayName);
                _colorTagDict = connection.Table<ColorTag>().ToDictionary(x => x.DisplayName);
            }

            if (!_propsDict.ContainsKey(propsId))
            {
                Debug.LogError("Product " + record.ProductId + " uses not defined Props " + propsId);
                return;
            }

            var item = _propsDict[propsId];

            // Validation for the color
            if (record.Color1 != null)
            {
                if (!_colorTagDict.ContainsKey(record.Color1))
                {
                    throw new Exception("ProductId: " + record.ProductId + " - ColorTag does not exist: " + record.Color1);
                }
                item.ColorTagId1 = _colorTagDict[record.Color1].ColorTagId;
            }
            if (record.Color2 != null)
            {
                if (!_colorTagDict.ContainsKey(record.Color2))
                {
                    throw new Exception("ProductId: " + record.ProductId + " - ColorTag does not exist: " + record.Color2);
                }
                item.ColorTagId2 = _colorTagDict[record.Color2].ColorTagId;
            }
            if (record.Color3 != null)
            {
                if (!_colorTagDict.ContainsKey(record.Color3))
                {
                    throw new Exception("ProductId: " + record.ProductId + " - ColorTag does not exist: " + record.Color3);
                }
                item.ColorTagId3 = _colorTagDict[record.Color3].ColorTagId;
            }

            // Validation for the feature tags
            if (record.Feature1 != null)
            {
                if (!_featureTagDict.ContainsKey(record.Feature1))
                {
                    throw new Exception("ProductId: " + record.ProductId + " - FeatureTag does not exist: " + record.Feature1);
                }
                item.FeatureTagId1 = _featureTagDict[record.Feature1].FeatureTagId;
            }
            if (record.Feature2 != null)
            {
                if (!_featureTagDict.ContainsKey(record.Feature2))
                {
                    throw new Exception("ProductId: " + record.ProductId + " - FeatureTag does not exist: " + record.Feature2);
                }
                item.FeatureTagId2 = _featureTagDict[record.Feature2].FeatureTagId;
            }
            if (record.Feature3 != null)
            {
                if (!_featureTagDict.ContainsKey(record.Feature3))
                {
                    throw new Exception("ProductId: " + record.ProductId + " - FeatureTag does not exist: " + record.Feature3);
                }
                item.FeatureTagId3 = _featureTagDict[record.Feature3].FeatureTagId;
            }
            if (record.Feature4 != null)
            {
                if (!_featureTagDict.ContainsKey(record.Feature4))
                {
                    throw new Exception("ProductId: " + record.ProductId + " - FeatureTag does not exist: " + record.Feature4);
                }
                item.FeatureTagId4 = _featureTagDict[record.Feature4].FeatureTagId;
            }
            if (record.Feature5 != null)
            {
                if (!_featureTagDict.ContainsKey(record.Feature5))
                {
                    throw new Exception("ProductId: " + record.ProductId + " - FeatureTag does not exist: " + record.Feature5);
                }
                item.FeatureTagId5 = _featureTagDict[record.Feature5].FeatureTagId;
            }
            if (record.Feature6 != null)
            {
                if (!_featureTagDict.ContainsKey(record.Feature6))
                {
                    throw new Exception("ProductId: " + record.ProductId + " - FeatureTag does not exist: " + record.Feature6);
                }
                item.FeatureTagId6 = _featureTagDict[record.Feature6].FeatureTagId;
            }

            item.Save();
        }


        /// <summary>
        /// Only logs integer columns that will not parse and vector columns that are null. It never
        /// throws or stops the row, so the Parse calls in Import decide what actually happens to
        /// bad values.
        /// </summary>
        public void Validate(AssetRecord assetRecord)
        {
            int iTmp = 0;

            if(!Int32.TryParse(assetRecord.ProductId, out iTmp))
            {
                Debug.Log(assetRecord.ItemName + " ProductId is not int" + assetRecord.ProductId);
            }

            if(!Int32.TryParse(assetRecord.BrandId, out iTmp))
            {
                Debug.Log(assetRecord.ItemName + " BrandId is not int" + assetRecord.BrandId);
            }

            // ItemId, PropsId and CleanUpXpGain are reported only when present. The other integer
            // columns are also reported when null, because TryParse returns false for null.
            if (assetRecord.ItemId != null && !Int32.TryParse(assetRecord.ItemId, out iTmp))
            {
                Debug.Log(assetRecord.ItemName + " ItemId is not int" + assetRecord.ItemId);
            }

            if (assetRecord.PropsId != null && !Int32.TryParse(assetRecord.PropsId, out iTmp))
            {
                Debug.Log(assetRecord.ItemName + " PropsId is not int" + assetRecord.PropsId);
            }

            if (!Int32.TryParse(assetRecord.UnlockLevel, out iTmp))
            {
                Debug.Log(assetRecord.ItemName + " UnlockLevel is not int" + assetRecord.UnlockLevel);
            }


            if (!Int32.TryParse(assetRecord.OrderTime, out iTmp))
            {
                Debug.Log(assetRecord.ItemName + " OrderTime is not int" + assetRecord.OrderTime);
            }

            if (!Int32.TryParse(assetRecord.Quantity, out iTmp))
            {
                Debug.Log(assetRecord.ItemName + " Quantity is not int" + assetRecord.Quantity);
            }

            if (!Int32.TryParse(assetRecord.CleanUpCoinGain, out iTmp))
            {
                Debug.Log(assetRecord.ItemName + " CleanUpCoinGain is not int" + assetRecord.CleanUpCoinGain);
            }

            if (assetRecord.CleanUpXpGain != null && !Int32.TryParse(assetRecord.CleanUpXpGain, out iTmp))
            {
                Debug.Log(assetRecord.ItemName + " CleanUpXpGain is not int" + assetRecord.CleanUpXpGain);
            }

            if (!Int32.TryParse(assetRecord.OrderCostInt, out iTmp))
            {
                Debug.Log(assetRecord.ItemName + " OrderCostInt is not int" + assetRecord.OrderCostInt);
            }

            if (!Int32.TryParse(assetRecord.OrderXp, out iTmp))
            {
                Debug.Log(assetRecord.ItemName + " OrderXp is not int: " + assetRecord.OrderXp);
            }


            if (assetRecord.AssetOffset == null)
            {
                Debug.Log(assetRecord.ItemName + " AssetOffset: null");
            }

            if (assetRecord.AssetRotation == null)
            {
                Debug.Log(assetRecord.ItemName + " AssetRotation: null");
            }

            if (assetRecord.AssetCloseUpOffset == null)
            {
                Debug.Log(assetRecord.ItemName + " AssetCloseUpOffset: null");
            }

            if (assetRecord.AssetCloseUpRotation == null)
            {
                Debug.Log(assetRecord.ItemName + " AssetCloseUpRotation: null");
            }
        }

        /// <summary>
        /// Runs the whole asset import for one CSV file in file order. Each row whose Import column
        /// is Y, in any case, is validated, converted into a Product, created, tagged and recorded.
        /// Rows with any other or a missing Import value are skipped without a log.
        /// </summary>
        internal void Import(SQLiteConnection connection)
        {
            StyleTagGlobalId = 1;

            IEnumerable<AssetRecord> records = csvContext.Read<AssetRecord>(CsvFilePath, this.csvFileDescription);
            // Names already given to products in this run, used to keep Product.Name unique.
            HashSet<string> usedKeys = new HashSet<string>();
            foreach (AssetRecord record in records)
            {
                // The try covers the whole row. Any exception from parsing, a dictionary Add,
                // Create or tagging skips the rest of that row only, and the loop continues with
                // the next row.
                try
                {
                    if (record.Import == null || record.Import.ToUpper() != "Y")
                        continue;

                    Validate(record);

                    Vector3 offset = ParseVector3(record.AssetOffset);
                    Vector3 rotation = ParseVector3(record.AssetRotation);
                    Vector3 closeUpOffset = ParseVector3(record.AssetCloseUpOffset);
                    Vector3 closeUpRotation = ParseVector3(record.AssetCloseUpRotation);

                    Product product = new Product();

                    product.ProductId = ParseInt(record.ProductId);
                    product.BrandId = ParseInt(record.BrandId);
                    product.ItemId = ParseInt(record.ItemId);
                    product.PropsId = ParseInt(record.PropsId);
                    product.ProductBehaviourId = ParseInt(record.ProductBehaviourId);
                    product.OffsetX = offset.x;
                    product.OffsetY = offset.y;
                    product.OffsetZ = offset.z;
                    product.RotationX = rotation.x;
                    product.RotationY = rotation.y;
                    product.RotationZ = rotation.z;
                    product.CloseUpOffsetX = closeUpOffset.x;
                    product.CloseUpOffsetY = closeUpOffset.y;
                    product.CloseUpOffsetZ = closeUpOffset.z;
                    product.CloseUpRotationX = closeUpRotation.x;
                    product.CloseUpRotationY = closeUpRotation.y;
                    product.CloseUpRotationZ = closeUpRotation.z;

                    // A repeated ItemName gets a suffixed name and an error is logged, but the row
                    // is still imported. For example, a second Chair becomes Chair_0 if no
                    // duplicate of any name came before it.
                    string candidateName = record.ItemName;
                    if (!usedKeys.Contains(candidateName))
                    {
                        usedKeys.Add(candidateName);
                    }
                    else
                    {
                        candidateName = candidateName + "_" + nameCount.ToString();
                        usedKeys.Add(candidateName);
                        Debug.LogError("Duplicated ItemName " + record.ItemName + " for product " + record.ProductId);
                        nameCount++;
                    }

                    product.Name = candidateName;
                    product.MinVipLevel = ParseInt(record.MinVipLevel);
                    product.UnlockLevel = ParseInt(record.UnlockLevel);
                    product.OrderTime = ParseInt(record.OrderTime);
                    product.SellPricePerPiece = ParseInt(record.SellPricePerPiece);
                    product.Quantity = ParseInt(record.Quantity);
                    product.CleanUpCoinGain = ParseInt(record.CleanUpCoinGain);
                    // CleanUpXpGain and GemOrderCost fall back to 0 when their column is null.
                    product.CleanUpXpGain = record.CleanUpXpGain != null ? ParseInt(record.CleanUpXpGain) : 0;
                    product.OrderCost = ParseInt(record.OrderCostInt);
                    product.OrderXpGain = ParseInt(record.OrderXp);
                    // The sheet gives a rate per minute; multiplying by 60 and rounding gives
                    // whole customers per hour. For example, 0.25 becomes 15, and 0.0125 gives
                    // 0.75, which rounds to 1.
                    product.CustomersPerHour = Mathf.RoundToInt(ParseFloat(record.CustomersPerMinute) * 60);
                    product.GemOrderCost = record.GemOrderCost != null ? ParseInt(record.GemOrderCost) : 0;
                    product.BoutiqueId = ParseInt(record.BoutiqueId);
                    product.DesignCost = ParseInt(record.CoinDesignCost);
                    product.GemDesignCost = ParseInt(record.GemDesignCost);
                    // Any positive number hides the product; IsVideoAdsItem needs the exact,
                    // case-sensitive text Yes.
                    product.IsHidden = ParseInt(record.IsHidden) > 0;
                    product.IsVideoAdsItem = record.IsVideoAdsItem == "Yes" ? true : false;
                    product.IsNUXEarlyItem = false;

                    // An empty column becomes DateTime.MinValue, the value treated below as having
                    // no daily limit. Convert.ToDateTime parses with the current culture and
                    // throws on text it cannot read, which skips the row.
                    product.DailyLimitedDate = string.IsNullOrEmpty(record.DailyLimitedTime) ? DateTime.MinValue : Convert.ToDateTime(record.DailyLimitedTime);

                    // Expiry is stored only when the date has already passed at import time. A
                    // future expiry leaves product.Expiry at its default and is not recorded in
                    // ExpireProduct.
                    if (!String.IsNullOrEmpty(record.Expiry))
                    {
                        DateTime expireDateTime = Convert.ToDateTime(record.Expiry);
                        if (expireDateTime < System.DateTime.Now)
                        {
                            ExpireProduct.Add(product.ItemId, expireDateTime);
                            product.Expiry = expireDateTime;
                        }
                    }

                    //Counting the daily limited
                    if (product.DailyLimitedDate != DateTime.MinValue)
                    {
                        if (DailyItemCount.ContainsKey(product.DailyLimitedDate))
                        {
                            DailyItemCount[product.DailyLimitedDate]++;
                        }
                        else
                        {
                            DailyItemCount.Add(product.DailyLimitedDate, 1);
                        }
                    }

                    //Quest event tagging
                    string questEvent = String.IsNullOrEmpty(record.QuestEvent) ? null: record.QuestEvent.Trim();
                    // A quest event name not found in ImportedQuestEvent is logged as an exception
                    // but not thrown. The product is still created with QuestEventId 0, the same
                    // value used when there is no quest event.
                    if (!String.IsNullOrEmpty(questEvent))
                    {
                        product.QuestEventId = ImportedQuestEvent.ContainsKey(questEvent) ? ImportedQuestEvent[questEvent] : 0;
                        if (product.QuestEventId == 0)
                        {
                            Debug.LogException(new Exception(string.Format("Product id {0}, questEventName: {1} not Found, Please double check!", product.ProductId, questEvent)));
                        }
                    }
                    else
                    {
                        product.QuestEventId = 0;
                    }

                    // The product row is created before tagging, so a tagging failure leaves it in
                    // the database.
                    product.Create();

                    // ItemId takes precedence: props tagging runs only when ItemId is not
                    // positive. A product with neither id positive gets no tagging.
                    if (product.ItemId > 0)
                    {
                        SetupItemTagging(connection, record, product.ItemId);
                    }
                    else if (product.PropsId > 0)
                    {
                        SetupPropsTagging(connection, record, product.PropsId);
                    }

                    ImportedProducts.Add(product.ProductId, product);
                }
                catch(Exception e)
                {
                    // Only the ProductId is logged alongside the exception; nothing already
                    // created for this row is undone.
                    Debug.LogError("Product import have exception ProductId:" + record.ProductId);
                    Debug.LogException(e);
                }
            }
        }

        static int StyleTagGlobalId = 1;
    }
}
