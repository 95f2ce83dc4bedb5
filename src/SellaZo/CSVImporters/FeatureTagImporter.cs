/*
 * Creates one FeatureTag per CSV row flagged for import, taking its id and display name straight
 * from the record. Each created tag is also recorded by display name.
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
    public class FeatureTagImporter : CsvImporter {
        IDictionary<string, FeatureTag> _ImporterFeatureTag = new Dictionary<string, FeatureTag>();

        public FeatureTagImporter(string csvFilename) : base(csvFilename) {
        }

        public override void Import() {
            IEnumerable<FeatureTagRecord> featureTagRecords = csvContext.Read<FeatureTagRecord> (CsvFilePath, csvFileDescription);

            foreach (var record in featureTagRecords) {

                // The flag check ignores case but not surrounding spaces.
                if (record.Import == null || record.Import.ToUpper() != "Y") {
                    continue;
                }

                var FeatureTag = new FeatureTag
                {
                    FeatureTagId = record.FeatureID,
                    DisplayName = record.DisplayName
                };

                FeatureTag.Create();
                // A repeated DisplayName throws ArgumentException here, after that tag has already
                // been created.
                _ImporterFeatureTag.Add (record.DisplayName, FeatureTag);
            }


        }



    }
}
