using System;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    /// <summary>
    /// A dated event text from the event notification sheet. Rows get their id on insert.
    /// </summary>
    [Table("event_notification")]
    public class EventNotification : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement]
        [Column("event_notification_id")]
        public int EventNotificationId { get; set; }

        [Column("event_date")]
        public DateTime EventDate { get; set; }

        [Column("event_text")]
        public string EventText { get; set; }
    }
}
