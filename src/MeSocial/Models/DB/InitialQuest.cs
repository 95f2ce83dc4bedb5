/*
 * Maps one row of the initial_quest table, keyed by quest_id. It has indexed belong_app,
 * target_app and can_download columns, integer links to a next quest and a client quest id, a
 * sequence number, and several columns of JSON text for buttons, slides, reward, success
 * requirements and trigger.
 */
using UnityEngine;
using System.Linq.Expressions;

using SQLite;

using EvdaFen.Threading;

namespace MeSocial.Models.DB
{
    [Table("initial_quest")]
    public class InitialQuest : IDataAccessObject
    {
        public InitialQuest() {}

        [PrimaryKey][Column("quest_id")]
        public int QuestId { get; set; }
        
        [Indexed][Column("belong_app")]
        public int BelongApp { get; set; }

        [Indexed][Column("target_app")]
        public int TargetApp { get; set; }

        [Column("target_client_quest_id")]
        public int TargetClientQuestId { get; set; }

        /// <summary>
        /// NextQuestId and TargetClientQuestId are plain integer columns; no attribute ties them to
        /// other rows.
        /// </summary>
        [Column("next_quest_id")]
        public int NextQuestId { get; set; }

        [Column("quest_seq")]
        public int QuestSeq { get; set; }

        [Column("button_json")]
        public string ButtonJson { get; set; }

        [Column("opening_slide_json")]
        public string OpeningSlideJson { get; set; }

        [Column("closing_slide_json")]
        public string ClosingSlideJson { get; set; }

        [Column("greeting_slide_json")]
        public string GreetingSlideJson { get; set; }

        [Column("farewell_slide_json")]
        public string FarewellSlideJson { get; set; }

        [Column("reward_json")]
        public string RewardJson { get; set; }

        [Column("success_req_json")]
        public string SuccessReqJson { get; set; }

        [Column("trigger_json")]
        public string TriggerJson { get; set; }

        [Column("last_update")]
        public int LastUpdate { get; set; }

        [Indexed][Column("can_download")]
        public string CanDownload { get; set; }
    }
}
