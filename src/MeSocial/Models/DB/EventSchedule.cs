/*
 * Maps one row of the event_schedule table, keyed by es_id and linked to an event_info row through
 * the indexed e_id; EventObject reads its dates, period fields and reset type.
 */
using UnityEngine;
using System;
using System.Linq.Expressions;

using SQLite;

using EvdaFen.Threading;

namespace MeSocial.Models.DB
{
    [Table("event_schedule")]
    public class EventSchedule : IDataAccessObject
    {
        public EventSchedule() {}

        [PrimaryKey][Column("es_id")]
        public int EsId { get; set; }

        [Indexed][Column("e_id")]
        public int EId { get; set; }

        [Column("start_date")]
        public DateTime StartDate { get; set; }

        [Column("end_date")]
        public DateTime EndDate { get; set; }

        [Indexed][Column("enable")]
        public string Enable { get; set; }

        /// <summary>
        /// EventObject.RemainHour acts on the period types "continue", "continue_in_week" and
        /// "daily_start", and reads start_hour, end_hour, start_week and end_week from the
        /// PeriodInfo JSON.
        /// </summary>
        [Indexed][Column("period_type")]
        public string PeriodType { get; set; }
        
        [Column("period_info")]
        public string PeriodInfo { get; set; }

        [Indexed][Column("reset_type")]
        public string ResetType { get; set; }

        [Column("last_update")]
        public int LastUpdate { get; set; }
    }
}
