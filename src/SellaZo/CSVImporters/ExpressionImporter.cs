/*
 * Creates Expression rows from a CSV and records each one by ExpressionId in ImportedExpressions.
 * Quest events are named in the CSV and resolved to ids through the name-to-id map passed to the
 * constructor.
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
    public class ExpressionImporter : CsvImporter {
        public IDictionary<int, Expression> ImportedExpressions; // Needed for UserExpressionUnlock
        private IDictionary<string, int> ImportedQuestEvent; // Needed for UserUnlockExpression

        public ExpressionImporter(string csvFilename, IDictionary<string, int> importedQuestEvent) : base(csvFilename) {
            ImportedExpressions = new Dictionary<int, Expression>();
            ImportedQuestEvent = importedQuestEvent;
        }

        public override void Import() {
            IEnumerable<ExpressionRecord> expressionRecords = csvContext.Read<ExpressionRecord> (CsvFilePath, csvFileDescription);

            foreach (var record in expressionRecords) {

                if (record.Import == null || record.Import.ToUpper() != "Y") {
                    continue;
                }

                // Blank numeric columns become 0 through ParseInt. IsHidden is true only when the
                // value parses to 1, so 2 also counts as visible.
                var expression = new Expression
                {
                    ExpressionId = ParseInt(record.ExpressionId),
                    FaceAnimationAssetId = ParseInt(record.FaceAnimationAssetId),
                    GemCost = ParseInt(record.GemCost),
                    CoinCost = ParseInt(record.CoinCost),
                    UnlockLevel = ParseInt(record.UnlockLevel),
                    Name = record.Name,
                    IsHidden = ParseInt(record.IsHidden) == 1
                };

                var questEvent = string.IsNullOrEmpty (record.QuestEvent) ? null : record.QuestEvent.Trim();
                if (!string.IsNullOrEmpty (questEvent)) {
                    // An unknown name, or one mapped to 0, leaves QuestEventId at 0 and logs an
                    // exception, but the row is still created. The map must be non-null whenever a
                    // row names a quest event.
                    expression.QuestEventId = !ImportedQuestEvent.ContainsKey (questEvent) ? 0 : ImportedQuestEvent [questEvent];
                    if (expression.QuestEventId == 0) {
                        Debug.LogException (new Exception (string.Format ("Expression id {0}, questEventName: {1} not Found, Please double check!", expression.ExpressionId, questEvent)));
                    }
                } else {
                    expression.QuestEventId = 0;
                }

                expression.Create();
                // A repeated ExpressionId makes Add throw ArgumentException after the duplicate
                // row has already been created.
                ImportedExpressions.Add(expression.ExpressionId, expression);
            }
        }
    }
}
