/*
 * Reads the product behaviour sheet and creates one ProductBehaviour for each row marked Y. The
 * two sold furniture types and the try furniture type are each stored twice: as the raw name, and
 * as the id found in the name-keyed furniture type dictionary given to the constructor, which must
 * already be filled. Animation, equip, props and locator columns are copied as text, and the two
 * spawn flags are true for parsed values above 0. For the twelve offset, rotation and scale
 * floats, a null cell is replaced with "0" before ParseFloat.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates ProductBehaviour rows. Each furniture type column holds a type Name, stored as given
    /// together with that type's id; a blank or unknown name gives id 0. Blank numbers give 0.
    /// </summary>
    public class ProductBehaviourImporter : CsvImporter
    {
        /// <summary>
        /// Only read, through FurnitureTypeId. Lookups use the cell text untrimmed, so a name with
        /// stray spaces does not match its type.
        /// </summary>
        IDictionary<string, FurnitureType> ImportedFurnitureTypes;

        public ProductBehaviourImporter(string csvFilename, IDictionary<string, FurnitureType> importedFurnitureTypes) : base(csvFilename)
        {
            ImportedFurnitureTypes = importedFurnitureTypes;
        }

        public override void Import()
        {
            IEnumerable<ProductBehaviourRecord> records = csvContext.Read<ProductBehaviourRecord>(CsvFilePath, this.csvFileDescription);
            foreach (ProductBehaviourRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                // For example, SoldFurnitureType1 "Rack" with an imported type "Rack" of id 7
                // stores "Rack" and 7. A name that is not in the dictionary stores the name and 0,
                // with no error or log.
                ProductBehaviour behaviour = new ProductBehaviour()
                {
                    ProductBehaviourId = ParseInt(record.ProductBehaviourId),
                    BehaviourName = record.BehaviourName,
                    SoldFurnitureType1 = record.SoldFurnitureType1,
                    SoldFurnitureTypeId1 = FurnitureTypeId(record.SoldFurnitureType1),
                    SoldFurnitureType2 = record.SoldFurnitureType2,
                    SoldFurnitureTypeId2 = FurnitureTypeId(record.SoldFurnitureType2),
                    PickUpAnimation = record.PickUpAnimation,
                    PickUpEquipProps = record.PickUpEquipProps,
                    HoldAnimation = record.HoldAnimation,
                    IsSpawnProduct = ParseInt(record.IsSpawnProduct) > 0,
                    IsSpawnProps = ParseInt(record.IsSpawnProps) > 0,
                    SpawnPropsType = record.SpawnPropsType,
                    SpawnLocator = record.SpawnLocator,
                    SpawnOffsetX = ParseFloat(record.SpawnOffsetX != null ? record.SpawnOffsetX : "0"),
                    SpawnOffsetY = ParseFloat(record.SpawnOffsetY != null ? record.SpawnOffsetY : "0"),
                    SpawnOffsetZ = ParseFloat(record.SpawnOffsetZ != null ? record.SpawnOffsetZ : "0"),
                    SpawnRotationOffsetX = ParseFloat(record.SpawnRotationOffsetX != null ? record.SpawnRotationOffsetX : "0"),
                    SpawnRotationOffsetY = ParseFloat(record.SpawnRotationOffsetY != null ? record.SpawnRotationOffsetY : "0"),
                    SpawnRotationOffsetZ = ParseFloat(record.SpawnRotationOffsetZ != null ? record.SpawnRotationOffsetZ : "0"),
                    SpawnScaleX = ParseFloat(record.SpawnScaleX != null ? record.SpawnScaleX : "0"),
                    SpawnScaleY = ParseFloat(record.SpawnScaleY != null ? record.SpawnScaleY : "0"),
                    SpawnScaleZ = ParseFloat(record.SpawnScaleZ != null ? record.SpawnScaleZ : "0"),
                    OnFurnitureScaleX = ParseFloat(record.OnFurnitureScaleX != null ? record.OnFurnitureScaleX : "0"),
                    OnFurnitureScaleY = ParseFloat(record.OnFurnitureScaleY != null ? record.OnFurnitureScaleY : "0"),
                    OnFurnitureScaleZ = ParseFloat(record.OnFurnitureScaleZ != null ? record.OnFurnitureScaleZ : "0"),
                    TryFurnitureType = record.TryFurnitureType,
                    TryFurnitureTypeId = FurnitureTypeId(record.TryFurnitureType),
                    TryBehaviour = record.TryBehaviour
                };

                // Behaviours are not kept after Create, so nothing later can look them up through
                // this importer.
                behaviour.Create();
            }
        }

        /// <summary>
        /// Turns a furniture type name into its imported FurnitureTypeId. It gives 0 when the name
        /// is null or not among the imported types.
        /// </summary>
        private int FurnitureTypeId(string name)
        {
            FurnitureType furnitureType;
            // The null check comes first because a Dictionary lookup with a null key throws.
            // furnitureType is only read when TryGetValue has succeeded, and an empty name is
            // looked up like any other.
            return name != null && ImportedFurnitureTypes.TryGetValue(name, out furnitureType) ? furnitureType.FurnitureTypeId : 0;
        }
    }
}
