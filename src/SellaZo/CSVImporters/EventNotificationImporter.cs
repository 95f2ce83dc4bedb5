/*
 * Creates one EventNotification per CSV row flagged for import, holding the parsed event date and
 * its text.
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

namespace SellaZo.CSVImporters {
    public class EventNotificationImporter : CsvImporter
    {
        public EventNotificationImporter(string csvFilename) : base(csvFilename) {
        }

        public override void Import() {
            IEnumerable<EventNotificationRecord> eventNotificationRecords = csvContext.Read<EventNotificationRecord> (CsvFilePath, csvFileDescription);
            foreach (var record in eventNotificationRecords) {

                if (record.Import == null || record.Import.ToUpper() != "Y") {
                    continue;
                }

                // Parsed with the current culture, so the same text can give a different date on
                // another machine. Null gives DateTime.MinValue, and unparseable text throws
                // FormatException, ending the import.
                DateTime eventDate = System.Convert.ToDateTime(record.EventDate);
                string eventText = record.EventText;

                var eventNotification = new EventNotification
                {
                    EventDate = eventDate,
                    EventText = eventText,
                };
                eventNotification.Create();
            }
        }
    }
}
