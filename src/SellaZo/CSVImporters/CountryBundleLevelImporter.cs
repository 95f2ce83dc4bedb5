/*
 * Creates one CountryBundleLevel per CSV row flagged for import, storing the country code and the
 * parsed BundleLevelAhead value.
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
    public class CountryBundleLevelImporter : CsvImporter {
        public CountryBundleLevelImporter(string csvFilename) : base(csvFilename) {
        }

        public override void Import() {
            IEnumerable<CountryBundleLevelRecord> countryBundleLevelRecords = csvContext.Read<CountryBundleLevelRecord>(CsvFilePath, csvFileDescription);

            foreach (var record in countryBundleLevelRecords) {
                // The flag check ignores case but not surrounding spaces, and rows with no
                // CountryCode are skipped as well.
                if (record.Import == null || record.Import.ToUpper() != "Y" || record.CountryCode == null) {
                    continue;
                }
            
                CountryBundleLevel countryBundleLevel = new CountryBundleLevel {
                    CountryCode = record.CountryCode,
                    BundleLevelAhead = ParseInt(record.BundleLevelAhead),
                };
                countryBundleLevel.Create();
            }
        }
    }
}
