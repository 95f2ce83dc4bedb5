/*
 * Holds one row of the quest table: entry requirements (level, VIP range, day range), rewards,
 * what it unlocks, dialogs, owner and boutique ids, a shopper task, and timing given as start and
 * end times, a duration in hours, or a link to a quest event. The IDataSetter methods fill it by
 * property name. The computed properties classify the quest from those fields: a positive Duration
 * or QuestEventId, or a StartTime or EndTime other than DateTime.MinValue, turns on the matching
 * flag. Two TimeSpan properties convert hour counts, the second fetching the event's duration
 * through the MvvmCross service locator.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Cirrious.CrossCore;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("quest")]
    public class Quest : IDataAccessObject, IDataSetter
    { 
        /// <summary>
        /// Lower-case string values exposed for other code; nothing in this class reads them, and
        /// UnlockType is never checked against them.
        /// </summary>
        public const string None = "none";
        public const string Product = "product";
        public const string Furniture = "furniture";
        public const string Staff = "staff";
        public const string Wallpaper = "wallpaper";
        public const string FloorTile = "floor_tile";
        public const string YouCustomization = "you_customization";
        public const string Pose = "pose";
        public const string Occasion = "occasion";


        #region IDataSetter

        /// <summary>
        /// Keys are property names, which can differ from the column: RewardTickets is stored in
        /// column reward_ticket. Unknown keys are ignored without error, so a misspelled key leaves
        /// the field at 0.
        /// </summary>
        public virtual void SetInt(string columnName, int value)
        {
            switch (columnName)
            {
                case "QuestId":
                    this.QuestId = value;
                    break;
                case "QuestEventId":
                    this.QuestEventId = value;
                    break;
                case "RequiredLevel":
                    this.RequiredLevel = value;
                    break;
                case "MinVipLevel":
                    this.MinVipLevel = value;
                    break;
                case "MaxVipLevel":
                    this.MaxVipLevel = value;
                    break;
                case "MinDays":
                    this.MinDays = value;
                    break;
                case "MaxDays":
                    this.MaxDays = value;
                    break;
                case "RewardGem":
                    this.RewardGem = value;
                    break;
                case "RewardCoin":
                    this.RewardCoin = value;
                    break;
                case "RewardTickets":
                    this.RewardTickets = value;
                    break;
                case "RewardXp":
                    this.RewardXp = value;
                    break;
                case "UnlockId":
                    this.UnlockId = value;
                    break;
                case "OpenDialogId":
                    this.OpenDialogId = value;
                    break;
                case "CloseDialogId":
                    this.CloseDialogId = value;
                    break;
                case "QuestOwnerId":
                    this.QuestOwnerId = value;
                    break;
                case "BoutiqueId":
                    this.BoutiqueId = value;
                    break;
                case "ShopperAction":
                    this.ShopperAction = value;
                    break;
                case "ShopperId":
                    this.ShopperId = value;
                    break;
                case "ShopperBoutiqueId":
                    this.ShopperBoutiqueId = value;
                    break;
                
            }
        }
        /// <summary>
        /// A Duration that is never set stays 0, which makes IsDurationQuest false.
        /// </summary>
        public virtual void SetFloat(string columnName, float value)
        {
            switch (columnName)
            {
                case "Duration":
                    this.Duration = value;
                    break;
                case "ShopperDuration":
                    this.ShopperDuration = value;
                    break;
                
            }
        }
        public virtual void SetDouble(string columnName, double value)
        {
        }
        /// <summary>
        /// Only ShowRewardItem is settable; other bool keys are ignored.
        /// </summary>
        public virtual void SetBool(string columnName, bool value)
        {
            switch (columnName)
            {
                case "ShowRewardItem":
                    this.ShowRewardItem = value;
                    break;
                
            }
        }
        /// <summary>
        /// Sets the five text fields; UnlockType is stored exactly as given, with no case folding.
        /// </summary>
        public virtual void SetString(string columnName, string value)
        {
            switch (columnName)
            {
                case "Code":
                    this.Code = value;
                    break;
                case "UnlockType":
                    this.UnlockType = value;
                    break;
                case "Title":
                    this.Title = value;
                    break;
                case "Description":
                    this.Description = value;
                    break;
                case "Hashtags":
                    this.Hashtags = value;
                    break;
                
            }
        }
        /// <summary>
        /// A time that is never passed here stays at DateTime.MinValue, the default for DateTime,
        /// which IsTimeTriggeredQuest and IsTimeLimitQuest read as no start or no end.
        /// </summary>
        public virtual void SetDateTime(string columnName, DateTime value)
        {
            switch (columnName)
            {
                case "StartTime":
                    this.StartTime = value;
                    break;
                case "EndTime":
                    this.EndTime = value;
                    break;
                case "ShopperEndDate":
                    this.ShopperEndDate = value;
                    break;
                
            }
        }
        /// <summary>
        /// Setters from here on have empty bodies and drop values of these types.
        /// </summary>
        public virtual void SetByte(string columnName, byte value)
        {
        }
        public virtual void SetSByte(string columnName, sbyte value)
        {
        }
        public virtual void SetInt16(string columnName, short value)
        {
        }
        public virtual void SetUInt16(string columnName, ushort value)
        {
        }
        public virtual void SetUInt32(string columnName, uint value)
        {
        }
        public virtual void SetLong(string columnName, long value)
        {
        }
        public virtual void SetDecimal(string columnName, decimal value)
        {
        }
        public virtual void SetByteArray(string columnName, byte[] value)
        {
        }

        #endregion


        [PrimaryKey]
        [Column("quest_id")]
        public int QuestId { get; set; }

        [Column("code")]
        public string Code { get; set; }

        /// <summary>
        /// The VIP level and day bounds are stored as given; this class does not check that a
        /// minimum is at most its maximum.
        /// </summary>
        [Column("required_level")]
        public int RequiredLevel { get; set; }

        [Column("min_vip_level")]
        public int MinVipLevel { get; set; }

        [Column("max_vip_level")]
        public int MaxVipLevel { get; set; }

        [Column("min_days")]
        public int MinDays { get; set; }

        [Column("max_days")]
        public int MaxDays { get; set; }

        [Column("reward_gem")]
        public int RewardGem { get; set; }

        [Column("reward_coin")]
        public int RewardCoin { get; set; }

        [Column("reward_ticket")]
        public int RewardTickets { get; set; }

        [Column("reward_xp")]
        public int RewardXp { get; set; }

        /// <summary>
        /// Indexed so quests can be queried by unlock type; UnlockId, the id paired with it, has no
        /// index.
        /// </summary>
        [Column("unlock_type")]
        [Indexed]
        public string UnlockType { get; set; }

        [Column("unlock_id")]
        public int UnlockId { get; set; }

        [Column("title")]
        public string Title { get; set; }

        [Column("description")]
        public string Description { get; set; }

        [Column("hashtags")]
        public string Hashtags { get; set; }

        [Column("open_dialog_id")]
        public int OpenDialogId { get; set; }

        [Column("close_dialog_id")]
        public int CloseDialogId { get; set; }

        /// <summary>
        /// Owner and boutique ids are indexed; the shopper ids below are not.
        /// </summary>
        [Column("quest_owner_id")]
        [Indexed]
        public int QuestOwnerId { get; set; }

        [Column("boutique_id")]
        [Indexed]
        public int BoutiqueId { get; set; }

        [Column("start_time")]
        public DateTime StartTime { get; set; }

        [Column("end_time")]
        public DateTime EndTime { get; set; }

        /// <summary>
        /// In hours: DurationTimeSpan multiplies it by 3600 to get seconds.
        /// </summary>
        [Column("duration")]
        public float Duration { get; set; }			
        
        [Column("show_reward_item")]
        public bool ShowRewardItem { get; set; }

        /// <summary>
        /// The shopper task fields are plain data; none of the computed properties below read them,
        /// ShopperEndDate included.
        /// </summary>
        [Column("shopper_action")]
        public int ShopperAction { get; set; }
        [Column("shopper_id")]
        public int ShopperId { get; set; }
        [Column("shopper_boutique_id")]
        public int ShopperBoutiqueId { get; set; }
        [Column("shopper_duration")]
        public float ShopperDuration { get; set; }
        [Column("shopper_end_date")]
        public DateTime ShopperEndDate { get; set; }
        [Column("quest_event_id")]
        public int QuestEventId {get; set;}
        /// <summary>
        /// True only for a strictly positive Duration; a negative value counts as no duration.
        /// </summary>
        public bool IsDurationQuest
        {
            get
            {
                return Duration > 0f;
            }
        }
        /// <summary>
        /// A zero or negative id means the quest is not tied to an event.
        /// </summary>
        public bool IsQuestEvent
        {
            get
            {
                return QuestEventId > 0;
            }
        }
        /// <summary>
        /// Compares the string forms of EndTime and DateTime.MinValue in the current culture, so
        /// the test ignores fractions of a second: an unset EndTime gives false, and any end time
        /// that differs from DateTime.MinValue at whole-second precision gives true.
        /// </summary>
        public bool IsTimeLimitQuest
        {
            get
            {
                return !(DateTime.MinValue.ToString().Equals(EndTime.ToString()));
            }
        }
        /// <summary>
        /// Same test applied to StartTime.
        /// </summary>
        public bool IsTimeTriggeredQuest
        {
            get
            {
                return !(DateTime.MinValue.ToString().Equals(StartTime.ToString()));
            }           
        }
        /// <summary>
        /// Converts Duration hours to whole seconds; the int cast drops any fraction of a second.
        /// </summary>
        public TimeSpan DurationTimeSpan
        {
            get {
                TimeSpan duration = new TimeSpan (); 
                // Example: Duration 1.5 gives 5400 seconds, which is 1 h 30 min; Duration 0.0004
                // gives 1.44, cut to 1 second.
                duration = new TimeSpan(0, 0, (int)(this.Duration * 3600));
                return duration;
            }
        }

        public TimeSpan QuestEventTimeSpan
        {
            get {
                // Resolves UserDataService on every read, so the MvvmCross container must already
                // have it registered before this property is used.
                UserDataService udService = Mvx.Resolve<UserDataService>();
                float duration = udService.GetQuestEvent(QuestEventId).Duration;
                TimeSpan span = new TimeSpan();
                // The float is printed with the invariant culture so the separator is always '.',
                // then split into the whole hours and the fraction.
                string[] splits = duration.ToString(CultureInfo.InvariantCulture).Split('.');
                if (splits.Length == 1)
                {
                    // Whole number: hours only, so 3 gives 3 h.
                    span = new TimeSpan(Int32.Parse(splits[0], CultureInfo.InvariantCulture), 0, 0);                    
                }
                else if (splits.Length == 2)
                {
                    // The fraction times 60 becomes minutes, truncated: 2.5 gives 2 h 30 min and
                    // 1.25 gives 1 h 15 min. Seconds are always 0 here, unlike in
                    // DurationTimeSpan.
                    span = new TimeSpan(Int32.Parse(splits[0], CultureInfo.InvariantCulture), (int)(float.Parse("0." + splits[1], CultureInfo.InvariantCulture) * 60), 0);                    
                }
                return span;
            }
        }
    }
}
