/*
 * Builds furniture and its colours from a sheet in which several rows can share a FurnitureId.
 * Import loads the tags first. Then, for each row marked for import, it creates the Furniture on
 * the first row of that id through CreateFurniture, and it adds a FurnitureColor for each row that
 * has a colour name. The type maps from the furniture type import must be passed in, because
 * CreateFurniture resolves the type with them and each colour reads its meta category from them.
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
    /// Creates Furniture rows and their FurnitureColor rows. A row whose FurnitureId was already
    /// imported adds one more colour to that furniture. The FurnitureType column holds a type Name
    /// or display name. Colour and feature names must match a tag's DisplayName exactly; a blank
    /// cell skips the tag and an unknown name throws, as in the floor tile import.
    /// </summary>
    public class FurnitureImporter : TaggedAssetImporter
    {
        /// <summary>
        /// Shared with the furniture type import and keyed by type Name, which is the form
        /// CreateFurniture stores in Furniture.FurnitureType.
        /// </summary>
        private IDictionary<string, FurnitureType> ImportedFurnitureTypes;
        private IDictionary<string, string> DisplayNameToNameDictionary;
        /// <summary>
        /// Furniture built by this import, keyed by FurnitureId; a later row with the same id
        /// reuses the stored object instead of creating a second one.
        /// </summary>
        public IDictionary<int, Furniture> ImportedFurnitures;

        public FurnitureImporter(string csvFilename, IDictionary<string, FurnitureType> importedFurnitureTypes, IDictionary<string, string> displayNameToNameDictionary, IDictionary<string, int> importedQuestEvent) : base(csvFilename, "FurnitureId", "Furniture", importedQuestEvent)
        {
            ImportedFurnitureTypes = importedFurnitureTypes;
            DisplayNameToNameDictionary = displayNameToNameDictionary;
            ImportedFurnitures = new Dictionary<int, Furniture>();
        }

        internal void Import(SQLiteConnection connection)
        {
            // Tags are loaded from the connection before any row is read, because the colour and
            // feature lookups below match names against them.
            LoadTags(connection);

            IEnumerable<FurnitureRecord> records = csvContext.Read<FurnitureRecord>(CsvFilePath, csvFileDescription);
            foreach (var record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                int furnitureId = ParseInt(record.FurnitureId);
                Furniture furniture;
                // Only the first row of an id fills the furniture columns: rows 7/Red then 7/Blue
                // give one Furniture 7, built from the Red row, and two FurnitureColor rows.
                if (!ImportedFurnitures.TryGetValue(furnitureId, out furniture))
                {
                    furniture = CreateFurniture(furnitureId, record);
                    ImportedFurnitures.Add(furnitureId, furniture);
                }

                // A row without a colour name adds no colour, so a furniture whose rows all lack
                // one is created with no colours.
                if (record.ColorName != null)
                {
                    // Blank Red, Green or Blue cells are read as "0". The meta category comes from
                    // the furniture's type, looked up by the resolved Name stored on the
                    // furniture.
                    var furnitureColor = new FurnitureColor
                    {
                        FurnitureId = furnitureId,
                        ColorName = record.ColorName,
                        ColorMaterialName = record.ColorMaterialName,
                        Red = ParseFloat(record.Red != null ? record.Red : "0"),
                        Green = ParseFloat(record.Green != null ? record.Green : "0"),
                        Blue = ParseFloat(record.Blue != null ? record.Blue : "0"),
                        ColorTagId1 = ColorTagId(furnitureId, record.Color1),
                        ColorTagId2 = ColorTagId(furnitureId, record.Color2),
                        ColorTagId3 = ColorTagId(furnitureId, record.Color3),
                        FeatureTagId1 = FeatureTagId(furnitureId, record.Feature1),
                        FeatureTagId2 = FeatureTagId(furnitureId, record.Feature2),
                        FeatureTagId3 = FeatureTagId(furnitureId, record.Feature3),
                        FeatureTagId4 = FeatureTagId(furnitureId, record.Feature4),
                        FeatureTagId5 = FeatureTagId(furnitureId, record.Feature5),
                        FeatureTagId6 = FeatureTagId(furnitureId, record.Feature6),
                        MetaCategoryId = ImportedFurnitureTypes[furniture.FurnitureType].MetaCategoryId
                    };
                    furnitureColor.Create();
                }
            }
        }

        private Furniture CreateFurniture(int furnitureId, FurnitureRecord record)
        {
            // The type column may hold the Name or the display name of a furniture type.
            string typeName = record.FurnitureType;
            // A Name match is tried first. Only a value that is not a Name but is a known display
            // name is swapped for its Name; for example, a display name "Sofa Set" becomes the
            // Name it was recorded with.
            if (typeName != null && !ImportedFurnitureTypes.ContainsKey(typeName) && DisplayNameToNameDictionary.ContainsKey(typeName))
            {
                typeName = DisplayNameToNameDictionary[typeName];
            }
            // A blank type, or a value that is neither a Name nor a display name, throws and stops
            // the import; the message names the furniture id and the raw cell.
            if (typeName == null || !ImportedFurnitureTypes.ContainsKey(typeName))
            {
                throw new Exception("FurnitureId: " + furnitureId + " - FurnitureType does not exist: " + record.FurnitureType);
            }

            // Flag columns become true for any positive number. BundleName is null for a null or
            // empty ResourcePath and otherwise comes from ParseBundleName, while
            // StreamingBundleFilename keeps the path as written.
            var furniture = new Furniture
            {
                FurnitureId = furnitureId,
                FurnitureName = record.FurnitureName,
                DisplayName = record.DisplayName,
                ManufacturerId = ParseInt(record.ManufacturerId),
                FurnitureTypeId = ImportedFurnitureTypes[typeName].FurnitureTypeId,
                FurnitureType = typeName,
                OccupiedLayer = ParseInt(record.OccupiedLayer),
                HasPodium = ParseInt(record.HasPodium) > 0,
                CanAttachToPodium = ParseInt(record.CanAttachToPodium) > 0,
                HasWall = ParseInt(record.HasWall) > 0,
                CanAttachToWall = ParseInt(record.CanAttachToWall) > 0,
                CoinCost = ParseInt(record.CoinCost),
                GemCost = ParseInt(record.GemCost),
                XpGain = ParseInt(record.XpGain),
                CleanUpCoinGain = ParseInt(record.CleanUpCoinGain),
                CleanUpXpGain = ParseInt(record.CleanUpXpGain),
                CleanUpTime = ParseInt(record.CleanUpTime),
                UnlockLevel = ParseInt(record.UnlockLevel),
                UnlockQuestId = ParseInt(record.UnlockQuestId),
                SizeX = ParseInt(record.SizeX),
                SizeZ = ParseInt(record.SizeZ),
                ResourcePath = record.ResourcePath,
                BundleName = string.IsNullOrEmpty(record.ResourcePath) ? null : ParseBundleName(record.ResourcePath),
                StreamingBundleFilename = record.ResourcePath,
                BoutiqueId = ParseInt(record.BoutiqueId),
                MaxQty = ParseInt(record.MaxQty),
                PriceEscalateFactor = ParseFloat(record.PriceEscalateFactor != null ? record.PriceEscalateFactor : "0"),
                MaxQtyGemUnlockCost = ParseInt(record.MaxQtyGemUnlockCost),
                IsHidden = ParseInt(record.IsHidden) > 0
            };

            // The quest event id is assigned before Create runs, looked up by the base class from
            // the QuestEvent cell.
            furniture.QuestEventId = QuestEventId(furniture.FurnitureId, record.QuestEvent);

            furniture.Create();
            return furniture;
        }
    }
}
