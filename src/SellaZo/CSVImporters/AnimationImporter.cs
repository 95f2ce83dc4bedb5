/*
 * Reads the animation sheet and creates an Animation for each row marked for import, filling
 * ImportedAnimationIds along the way so a later import can turn animation names into asset library
 * ids.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates Animation rows. ImportedAnimationIds maps each animation name to its asset library
    /// animation id, the id the dialog sheet's animation names are turned into.
    /// </summary>
    public class AnimationImporter : CsvImporter
    {
        /// <summary>
        /// Public and filled only by Import, so it stays empty until Import has run.
        /// </summary>
        public IDictionary<string, int> ImportedAnimationIds;

        public AnimationImporter(string csvFilename) : base(csvFilename)
        {
            ImportedAnimationIds = new Dictionary<string, int>();
        }

        public override void Import()
        {
            IEnumerable<AnimationRecord> records = csvContext.Read<AnimationRecord>(CsvFilePath, this.csvFileDescription);
            foreach (AnimationRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                Animation animation = new Animation()
                {
                    AnimationId = ParseInt(record.AnimationId),
                    AnimationName = record.AnimationName,
                    AssetLibraryAnimationId = ParseInt(record.AssetLibraryAnimationId)
                };

                animation.Create();
                // A row with no name is created but not mapped, and on a repeated name the first
                // row wins: "Wave" with 12 and then "Wave" with 30 leaves Wave mapped to 12.
                if (animation.AnimationName != null && !ImportedAnimationIds.ContainsKey(animation.AnimationName))
                {
                    ImportedAnimationIds.Add(animation.AnimationName, animation.AssetLibraryAnimationId);
                }
            }
        }
    }
}
