/*
 * Creates one CustomerName row per CSV record flagged for import, parsing its id and copying the
 * name.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using SQLite;
using UnityEngine;
using EvdaFen.Data;
using SellaZo.Models.DB;
using EvdaFen.IO;

using LINQtoCSV;

using DG.Tweening;

namespace SellaZo.CSVImporters
{
    public class CustomerNameImporter : CsvImporter {
        public CustomerNameImporter(string csvFilename) : base(csvFilename) {
        }

        public override void Import() {
            IEnumerable<CustomerNameRecord> customerNameRecords = csvContext.Read<CustomerNameRecord> (CsvFilePath, csvFileDescription);

            foreach (var record in customerNameRecords) {

                // Case is ignored but spaces are not, so " Y" is skipped.
                if (record.Import == null || record.Import.ToUpper() != "Y") {
                    continue;
                }

                // A blank id becomes 0, while non-numeric text throws FormatException and stops
                // the import.
                var customerName = new CustomerName
                {
                    CustomerNameId = ParseInt(record.CustomerNameId),
                    Name = record.CustomerName
                };

                customerName.Create();
            }
        }
    }
}
