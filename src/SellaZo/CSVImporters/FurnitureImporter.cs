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
    public class FurnitureImporter : CsvImporter
    {
        private IDictionary<string, FurnitureType> ImportedFurnitureTypes;
        private IDictionary<string, string> DisplayNameToNameDictionary;
        private IDictionary<string, int> ImportedQuestEvent;
        public IDictionary<int, Furniture> ImportedFurnitures;

        Dictionary<string, FeatureTag> _featureTagDict;
        Dictionary<string, ColorTag> _colorTagDict;

        public FurnitureImporter(string csvFilename, IDictionary<string, FurnitureType> importedFurnitureTypes, IDictionary<string, string> displayNameToNameDictionary, IDictionary<string, int> importedQuestEvent) : base(csvFilename)
        {
            ImportedFurnitureTypes = importedFurnitureTypes;
            DisplayNameToNameDictionary = displayNameToNameDictionary;
            ImportedQuestEvent = importedQuestEvent;
            ImportedFurnitures = new Dictionary<int, Furniture>();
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

            IEnumerable<FurnitureRecord> records = csvContext.Read<FurnitureRecord>(CsvFilePath, csvFileDescription);
            foreach (var record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                int furnitureId = ParseInt(record.FurnitureId);
                Furniture furniture;
                if (!ImportedFurnitures.TryGetValue(furnitureId, out furniture))
                {
                    furniture = CreateFurniture(furnitureId, record);
                    ImportedFurnitures.Add(furnitureId, furniture);
                }

                if (record.ColorName != null)
                {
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
            if (typeName != null && !ImportedFurnitureTypes.ContainsKey(typeName) && DisplayNameToNameDictionary.ContainsKey(typeName))
            {
                typeName = DisplayNameToNameDictionary[typeName];
            }
            if (typeName == null || !ImportedFurnitureTypes.ContainsKey(typeName))
            {
                throw new Exception("FurnitureId: " + furnitureId + " - FurnitureType does not exist: " + record.FurnitureType);
            }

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

            // An unknown event name stores 0 and is logged, as in the other imports.
            string questEvent = string.IsNullOrEmpty(record.QuestEvent) ? null : record.QuestEvent.Trim();
            if (!string.IsNullOrEmpty(questEvent))
            {
                furniture.QuestEventId = ImportedQuestEvent.ContainsKey(questEvent) ? ImportedQuestEvent[questEvent] : 0;
                if (furniture.QuestEventId == 0)
                {
                    Debug.LogException(new Exception(string.Format("Furniture id {0}, questEventName: {1} not Found, Please double check!", furniture.FurnitureId, questEvent)));
                }
            }

            furniture.Create();
            return furniture;
        }

        private int ColorTagId(int furnitureId, string name)
        {
            if (name == null)
                return 0;
            if (!_colorTagDict.ContainsKey(name))
                throw new Exception("FurnitureId: " + furnitureId + " - ColorTag does not exist: " + name);
            return _colorTagDict[name].ColorTagId;
        }

        private int FeatureTagId(int furnitureId, string name)
        {
            if (name == null)
                return 0;
            if (!_featureTagDict.ContainsKey(name))
                throw new Exception("FurnitureId: " + furnitureId + " - FeatureTag does not exist: " + name);
            return _featureTagDict[name].FeatureTagId;
        }
    }
}
