/*
 * Turns brand CSV rows marked Y for import into Brand database rows. Separately, getList reads the
 * same file again into a list of ContestBrand values without touching the database.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    public class BrandImporter : CsvImporter
    {
        public BrandImporter(string csvFilename) : base(csvFilename) { }

        public override void Import()
        {
            IEnumerable<BrandRecord> records = csvContext.Read<BrandRecord>(CsvFilePath, this.csvFileDescription);
            foreach (BrandRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                Brand brand = new Brand();

                brand.BrandId = ParseInt(record.BrandId);
                brand.DisplayName = record.DisplayName;
                brand.SpriteName = record.SpriteName;
                brand.Order = ParseInt(record.Order);
                brand.UnlockLevel = ParseInt(record.UnlockLevel);
                // Only the exact text 1 enables dressup; values such as Y, true or a padded 1 give
                // false.
                brand.CanDressup = "1".Equals(record.CanDressup)? true:false;

                brand.Create();
            }
        }

        /// <summary>
        /// Reads the file again on every call, using the same Import filter. Returns an empty list
        /// when no row qualifies.
        /// </summary>
        public List<ContestBrand> getList()
        {
            List<ContestBrand> list = new List<ContestBrand>();
            IEnumerable<BrandRecord> records = csvContext.Read<BrandRecord>(CsvFilePath, this.csvFileDescription);
            foreach (BrandRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                list.Add(new ContestBrand(ParseInt(record.BrandId), record.DisplayName, record.Classification));
            }

            return list;
        }
    }
}
