/*
 * Reads the manufacturer sheet and creates one Manufacturer for each row marked Y. Its id, sprite
 * name, display name, Order and unlock level are taken from the cells as given. The rows are not
 * kept, so other importers cannot resolve manufacturers through this class.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates the furniture Manufacturer rows.
    /// </summary>
    public class ManufacturerImporter : CsvImporter
    {
        public ManufacturerImporter(string csvFilename) : base(csvFilename) { }

        public override void Import()
        {
            IEnumerable<ManufacturerRecord> records = csvContext.Read<ManufacturerRecord>(CsvFilePath, this.csvFileDescription);
            foreach (ManufacturerRecord record in records)
            {
                // A missing or non-Y Import cell skips the row, and the check ignores case.
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                Manufacturer manufacturer = new Manufacturer()
                {
                    ManufacturerId = ParseInt(record.ManufacturerId),
                    SpriteName = record.SpriteName,
                    DisplayName = record.DisplayName,
                    Order = ParseInt(record.Order),
                    UnlockLevel = ParseInt(record.UnlockLevel)
                };

                manufacturer.Create();
            }
        }
    }
}
