/*
 * Represents one mystery set row: its display name, optional start and end times, duration, level
 * and quest requirements, weight and reward fields. IsLevelUnlocked and IsQuestUnlocked take the
 * user and quest services as arguments. The Is...Set properties report which optional limits the
 * row carries. Path properties build image and icon paths from the set id, and IDataSetter fills
 * the row by property name, with times arriving through SetDateTime and Duration through SetFloat.
 */
using System;
using System.Globalization;
using SQLite;
using EvdaFen.Data;
using SellaZo.Services;
using UnityEngine;

namespace SellaZo.Models.DB
{
	[Table ("mystery_set")]
	public class MysterySet:IDataAccessObject, IDataSetter
	{
		/// <summary>
		/// A plain field with no Column attribute that starts false; none of the IDataSetter
		/// methods writes it.
		/// </summary>
		public bool IsMysterySetDownloaded= false;
		
		[PrimaryKey, Column ("mystery_set_id")]
		public int MysterySetId { get; set; }
		[Column ("display_name")]
		public string DisplayName { get; set; }
		[Column ("start_time")]
		public DateTime StartTime { get; set; }
		[Column ("end_time")]
		public DateTime EndTime { get; set; }
		[Column ("duration")]
		public float Duration { get; set; }
		[Column ("required_quest_id")]
		public int RequiredQuestId { get; set; }
		[Column ("unlock_level")]
		public int UnlockLevel { get; set; }
		[Column ("weight")]
		public int Weight { get; set; }
		[Column ("reward_content_type")]
		public string RewardContentTypeName { get; set; }
		[Column ("reward_content_id")]
		public int RewardContentId { get; set; }
		[Column ("reward_gem")]
		public int RewardGem { get; set; }

		public string ImagePath {
			get {
				return string.Format ("MysterySet/{0}.jpg", MysterySetId);
			}
		}

		public string IconPath {
			get {
				return string.Format ("MysterySet/Icon/{0}.jpg", MysterySetId);
			}
		}

		public bool IsLevelUnlocked (UserDataService uds)
		{
			// The check is inclusive: with UnlockLevel 5, a user at level 5 passes and one at
			// level 4 does not.
			return uds.UserData.UserLevel >= UnlockLevel;
		}

		public bool IsQuestUnlocked (QuestService qs)
		{
			// A RequiredQuestId of 0 means no quest is required. Otherwise the quest must exist in
			// QuestService and be either finished or rewarded.
			if (RequiredQuestId == 0)
				return true;
			
			OmgQuest quest = qs.GetQuest (RequiredQuestId);
			return quest != null && (quest.IsFinished () || quest.IsRewarded ());
		}

		public bool IsDurationSet {
			get {
				return Duration > 0;
			}
		}
		
		public bool IsTimeLimitSet {
			get { 
				DateTime min = DateTime.MinValue;
				// An unset DateTime equals DateTime.MinValue, so comparing the two ToString forms
				// reports false when EndTime was never set. StartTime is checked the same way
				// below.
				return !min.ToString().Equals(EndTime.ToString());
			}
		}
		
		public bool IsTimeTriggeredSet {
			get { 
				DateTime min = DateTime.MinValue;
				return !min.ToString().Equals(StartTime.ToString());
			}
		}
		
		/// <summary>
		/// Duration is read as hours, with the digits after the point as a fraction of an hour. So 2
		/// gives 2 h, and 1.5 splits into "1" and "5", giving 1 h 30 min (0.5 × 60).
		/// </summary>
		public TimeSpan DurationTimeSpan{

			get {
				string[] tokens;
				float doubleCheck = Duration;
				tokens = Duration.ToString (CultureInfo.InvariantCulture).Split (new char[]{ '.' });

                TimeSpan time;
                time = new TimeSpan();

				// Duration 0.25 prints as "0.25", splits into "0" and "25", and yields 0 h 15 min
				// (0.25 × 60). The span stays zero if the split gives any other token count.
				if (tokens.Length == 1) {
					time = new TimeSpan (int.Parse (tokens [0]), 0, 0);
				} else if (tokens.Length == 2) {
					time = new TimeSpan (int.Parse (tokens [0]), (int)Math.Round(double.Parse("0." + tokens [1], CultureInfo.InvariantCulture) * 60), 0);
				}

				return time;
			}

		}

		public string FullImagePath {
			get {
				return string.Format ("Images/2x/{0}", ImagePath);
			}
		}
		
		/// <summary>
		/// Adds the "Images/2x/" prefix, so set 12 gives "Images/2x/MysterySet/Icon/12.jpg".
		/// </summary>
		public string FullIconPath {
			get {
				return string.Format ("Images/2x/{0}", IconPath);
			}
		}

		#region IDataSetter implementation
		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName) {
			case "MysterySetId":
				MysterySetId = value;
				break;
			case "RequiredQuestId":
				RequiredQuestId = value;
				break;
			case "UnlockLevel":
				UnlockLevel = value;
				break;
			case "RewardContentId":
				RewardContentId = value;
				break;
			case "RewardGem":
				RewardGem = value;
				break;
			case "Weight":
				Weight = value;
				break;
			}
		}
		
		public virtual void SetFloat(string columnName, float value)
		{
			switch (columnName) {
			case "Duration":
				Duration = value;
				break;
			}
		}
		
		public virtual void SetDouble(string columnName, double value) {}
		public virtual void SetBool(string columnName, bool value) {}
		
		public virtual void SetString(string columnName, string value)
		{
			switch (columnName) {
			case "RewardContentTypeName":
				RewardContentTypeName = value;
				break;
			case "DisplayName":
				DisplayName = value;
				break;
			}
		}
		
		public virtual void SetDateTime(string columnName, DateTime value)
		{
			switch (columnName) {
			case "StartTime":
				StartTime = value;
				break;
			case "EndTime":
				EndTime = value;
				break;
			}
		}
		
		public virtual void SetByte(string columnName, byte value) { }
		
		public virtual void SetSByte(string columnName, sbyte value) { }
		
		public virtual void SetInt16(string columnName, short value) { }
		
		public virtual void SetUInt16(string columnName, ushort value) { }
		
		public virtual void SetUInt32(string columnName, uint value) { }
		
		public virtual void SetLong(string columnName, long value) { }
		
		public virtual void SetDecimal(string columnName, decimal value) { }
		
		public virtual void SetByteArray(string columnName, byte[] value) { }
		#endregion
	}
}
