/*
 * Maps one row of the event_rank SQLite table, keyed by event_id, holding win and loss counts,
 * rank and result scores, result picture and rank data text, and a last_update integer; the
 * IDataAccessObject extension methods work on it.
 */
using UnityEngine;
using System.Linq.Expressions;

using SQLite;

using EvdaFen.Threading;

namespace MeSocial.Models.DB
{
    [Table("event_rank")]
    public class EventRank : IDataAccessObject
    {
        public EventRank() {}

        [PrimaryKey][Column("event_id")]
        public int EventId { get; set; }

        [Column("win")]
        public int Win { get; set; }

        [Column("lost")]
        public int Lost { get; set; }

        [Column("rank_score")]
        public int RankScore { get; set; }

        [Column("result_score")]
        public int ResultScore { get; set; }
        
        [Column("result_pic")]
        public string ResultPic { get; set; }

        [Column("rank_data")]
        public string RankData { get; set; }

        [Column("last_update")]
        public int LastUpdate { get; set; }
    }
}
