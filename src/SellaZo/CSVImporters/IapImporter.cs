/*
 * Reads the store package sheet and creates one Iap per row marked for import, with the id and
 * gain parsed as integers and the type, description and sku kept as given.
 */
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates Iap rows, the store packages: type 1 cash, 2 gems, 3 keys, 4 tickets; Cost is the
    /// price in US dollars.
    /// </summary>
    public class IapImporter : CsvImporter
    {
        public IapImporter(string csvFilename) : base(csvFilename) { }

        public override void Import()
        {
            IEnumerable<IapRecord> records = csvContext.Read<IapRecord>(CsvFilePath, this.csvFileDescription);
            foreach (IapRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                // A blank Cost cell is replaced by "0" before ParseFloat, so that package is
                // stored with a cost of 0.
                Iap iap = new Iap()
                {
                    IapId = ParseInt(record.IapId),
                    Type = record.Type,
                    Cost = ParseFloat(record.Cost != null ? record.Cost : "0"),
                    Gain = ParseInt(record.Gain),
                    Description = record.Description,
                    Sku = record.Sku
                };

                iap.Create();
            }
        }
    }
}
