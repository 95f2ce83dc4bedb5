/*
 * Reads the pose sheet, creates a Pose for each row marked Y and keeps each one by PoseId in
 * ImportedPoses. Before a pose is created, the row's quest event name is turned into an id with
 * the name-to-id dictionary given to the constructor, which must already hold the quest events. An
 * unknown name goes to the Unity log through Debug.LogException and does not stop the import.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates Pose rows with their quest event ids and keeps them by id for the quest import.
    /// The animation columns hold asset library animation ids.
    /// </summary>
    public class PoseImporter : CsvImporter
    {
        /// <summary>
        /// Maps quest event names to ids. It is only read here, with the trimmed cell text as the
        /// key, so an event stored under an untrimmed name would not be found.
        /// </summary>
        private IDictionary<string, int> ImportedQuestEvent;
        public IDictionary<int, Pose> ImportedPoses;

        public PoseImporter(string csvFilename, IDictionary<string, int> importedQuestEvent) : base(csvFilename)
        {
            ImportedQuestEvent = importedQuestEvent;
            ImportedPoses = new Dictionary<int, Pose>();
        }

        public override void Import()
        {
            IEnumerable<PoseRecord> records = csvContext.Read<PoseRecord>(CsvFilePath, this.csvFileDescription);
            foreach (PoseRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                // IsHidden is true for any parsed value above 0.
                Pose pose = new Pose()
                {
                    PoseId = ParseInt(record.PoseId),
                    Name = record.Name,
                    FaceAnimationAssetId = ParseInt(record.FaceAnimationAssetId),
                    BodyAnimationAssetId = ParseInt(record.BodyAnimationAssetId),
                    UnlockLevel = ParseInt(record.UnlockLevel),
                    CoinCost = ParseInt(record.CoinCost),
                    GemCost = ParseInt(record.GemCost),
                    IsHidden = ParseInt(record.IsHidden) > 0,
                    UnlockQuestId = ParseInt(record.UnlockQuestId)
                };

                // An unknown event name stores 0 and is logged; the pose is still created.
                string questEvent = string.IsNullOrEmpty(record.QuestEvent) ? null : record.QuestEvent.Trim();
                // A cell of only spaces trims to empty and is handled like a blank cell, which
                // leaves QuestEventId unset.
                if (!string.IsNullOrEmpty(questEvent))
                {
                    // A known name whose stored id is 0 takes the same logging path as an unknown
                    // name.
                    pose.QuestEventId = ImportedQuestEvent.ContainsKey(questEvent) ? ImportedQuestEvent[questEvent] : 0;
                    if (pose.QuestEventId == 0)
                    {
                        Debug.LogException(new Exception(string.Format("Pose id {0}, questEventName: {1} not Found, Please double check!", pose.PoseId, questEvent)));
                    }
                }

                pose.Create();
                // Add throws on a repeated PoseId after that pose's Create has already been
                // called, and this stops the rest of the sheet.
                ImportedPoses.Add(pose.PoseId, pose);
            }
        }
    }
}
