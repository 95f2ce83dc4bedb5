using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates QuestEvent rows and keeps their ids by name (trimmed), the name the other sheets'
    /// QuestEvent columns give. Duration is in hours; a blank cell gives 0.
    /// </summary>
    public class QuestEventImporter : CsvImporter
    {
        public IDictionary<string, int> importedQuestEvent;

        public QuestEventImporter(string csvFilename) : base(csvFilename)
        {
            importedQuestEvent = new Dictionary<string, int>();
        }

        public override void Import()
        {
            IEnumerable<QuestEventRecord> records = csvContext.Read<QuestEventRecord>(CsvFilePath, this.csvFileDescription);
            foreach (QuestEventRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                QuestEvent questEvent = new QuestEvent()
                {
                    QuestEventId = ParseInt(record.QuestEventId),
                    QuestEventName = record.QuestEventName == null ? null : record.QuestEventName.Trim(),
                    Duration = ParseFloat(record.Duration != null ? record.Duration : "0")
                };

                questEvent.Create();
                importedQuestEvent.Add(questEvent.QuestEventName, questEvent.QuestEventId);
            }
        }
    }
}
