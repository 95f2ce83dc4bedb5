using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates Task rows and keeps them by id; the quest import then sets each task's QuestId.
    /// PrerequisiteTask holds a task id. VariableS defaults to "0", the value the quest service
    /// reads as "no tag"; VariableY keeps its text in VariableYString (a value such as "30%" is a
    /// score and leaves VariableY at 0).
    /// </summary>
    public class TaskImporter : CsvImporter
    {
        private IDictionary<string, int> ImportedSlideshow;

        public IDictionary<int, Task> ImportedTasks;

        public TaskImporter(string csvFilename, IDictionary<string, int> importedSlideshow) : base(csvFilename)
        {
            ImportedSlideshow = importedSlideshow;
            ImportedTasks = new Dictionary<int, Task>();
        }

        public override void Import()
        {
            IEnumerable<TaskRecord> records = csvContext.Read<TaskRecord>(CsvFilePath, this.csvFileDescription);
            foreach (TaskRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                string variableY = record.VariableY != null ? record.VariableY : "0";
                Task task = new Task()
                {
                    TaskId = ParseInt(record.TaskId),
                    Code = record.TaskCode,
                    PrereqTaskId = ParseInt(record.PrerequisiteTask),
                    TaskType = record.Type,
                    VariableC = ParseInt(record.VariableC),
                    VariableD = ParseInt(record.VariableD),
                    VariableX = ParseInt(record.VariableX),
                    VariableY = variableY.Contains("%") ? 0 : ParseInt(variableY),
                    VariableYString = variableY,
                    VariableS = record.VariableS != null ? record.VariableS : "0",
                    VariableN = ParseInt(record.VariableN),
                    VariableZ = ParseInt(record.VariableZ),
                    SkipCostGem = ParseInt(record.SkipCostGem),
                    Description = record.TaskDescription
                };

                task.Create();
                ImportedTasks.Add(task.TaskId, task);
            }
        }
    }
}
