/*
 * Reads the furniture type sheet and creates a FurnitureType for each row marked for import,
 * resolving its meta category through the dictionary passed in from the meta category import.
 * After each Create, the type is added to ImportedFurnitureTypes under its Name and its display
 * name is added to DisplayNameToNameDictionary, so both maps are complete only once Import has
 * finished.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates FurnitureType rows, linking each to its meta category by display name. The types
    /// are kept by Name (ImportedFurnitureTypes) for the product, behaviour and furniture sheets,
    /// and DisplayNameToNameDictionary turns a display name back into that Name.
    /// </summary>
    public class FurnitureTypeImporter : CsvImporter
    {
        /// <summary>
        /// Supplied by the caller and only read here, keyed by the text that the MetaCategory
        /// column holds.
        /// </summary>
        IDictionary<string, MetaCategory> ImportedMetaCategories;

        public IDictionary<string, FurnitureType> ImportedFurnitureTypes;
        public IDictionary<string, string> DisplayNameToNameDictionary;

        public FurnitureTypeImporter(string csvFilename, IDictionary<string, MetaCategory> importedMetaCategories) : base(csvFilename)
        {
            ImportedMetaCategories = importedMetaCategories;
            ImportedFurnitureTypes = new Dictionary<string, FurnitureType>();
            DisplayNameToNameDictionary = new Dictionary<string, string>();
        }

        public override void Import()
        {
            IEnumerable<FurnitureTypeRecord> records = csvContext.Read<FurnitureTypeRecord>(CsvFilePath, this.csvFileDescription);
            foreach (FurnitureTypeRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                // Flags such as IsStockable become true for any positive number; StockSound stays
                // text.
                FurnitureType furnitureType = new FurnitureType()
                {
                    FurnitureTypeId = ParseInt(record.FurnitureTypeId),
                    Name = record.Name,
                    DisplayName = record.DisplayName,
                    Order = ParseInt(record.Order),
                    ParentFurnitureTypeId = ParseInt(record.ParentFurnitureTypeId),
                    UITabGroup = ParseInt(record.UITabGroup),
                    IsStockable = ParseInt(record.IsStockable) > 0,
                    StockSound = record.StockSound,
                    MinUnlockLevel = ParseInt(record.MinUnlockLevel)
                };

                // An unknown meta category name leaves MetaCategoryId at 0 and is logged.
                if (record.MetaCategory != null)
                {
                    if (ImportedMetaCategories.ContainsKey(record.MetaCategory))
                        furnitureType.MetaCategoryId = ImportedMetaCategories[record.MetaCategory].MetaCategoryId;
                    else
                        Debug.LogWarning("FurnitureType " + furnitureType.FurnitureTypeId + ": meta category not found: " + record.MetaCategory);
                }

                furnitureType.Create();
                // Dictionary.Add throws on a repeated Name after Create has already run for that
                // row, so Names must be unique in the sheet.
                ImportedFurnitureTypes.Add(furnitureType.Name, furnitureType);
                // The first type to use a display name keeps it: if two types are both shown as
                // "Chairs", that display name maps to the first one's Name.
                if (furnitureType.DisplayName != null && !DisplayNameToNameDictionary.ContainsKey(furnitureType.DisplayName))
                {
                    DisplayNameToNameDictionary.Add(furnitureType.DisplayName, furnitureType.Name);
                }
            }
        }
    }
}
