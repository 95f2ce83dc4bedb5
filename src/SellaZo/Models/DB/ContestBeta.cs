/*
 * Maps rows of the contest_beta table, a narrower column set than Contest: it adds LastUpdate but
 * lacks the participant percent, top-tier, bundle and display columns, and has no
 * Preferences-backed or rule properties. Rows arrive through SQLite-net's attributes or through
 * the IDataSetter calls, which match on property names and ignore anything unhandled. Only the two
 * background names are derived, built the same way as in Contest.
 */
using SQLite;

using EvdaFen.Data;

namespace SellaZo.Models.DB
{
	/// <summary>
	/// A separate table from contest, so ids here are independent of Contest ids.
	/// </summary>
	[Table("contest_beta")]
	public class ContestBeta : IDataAccessObject, IDataSetter
	{
		public ContestBeta(){
		}

		/// <summary>
		/// Same property-name matching as Contest.SetInt but with this class's own list:
		/// "LastUpdate" is handled here, while names such as "ParticipantResultPercent" or
		/// "BundleId" are silently dropped, so the two classes cannot share one column list.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			switch(columnName)
			{
				case "ContestId":
					ContestId = value;
					break;
				case "StartTimestamp":
					StartTimestamp = value;
					break;
				case "EndTimestamp":
					EndTimestamp = value;
					break;
				case "MaxVoting":
					MaxVoting = value;
					break;
				case "MaxVotingPerPlayer":
					MaxVotingPerPlayer = value;
					break;
				case "AlreadyVoted":
					AlreadyVoted = value;
					break;
				case "RewardParticipantValue":
					RewardParticipantValue = value;
					break;
				case "RewardGoodValue":
					RewardGoodValue = value;
					break;
				case "RewardGreatValue":
					RewardGreatValue = value;
					break;
				case "GoodResultPercent":
					GoodResultPercent = value;
					break;
				case "GreatResultPercent":
					GreatResultPercent = value;
					break;
				case "BasePercent":
					BasePercent = value;
					break;
				case "LastUpdate":
					LastUpdate = value;
					break;
				case "ReqKey":
					ReqKey = value;
					break;
				case "RewardKey":
					RewardKey = value;
					break;
				case "RewardCoins":
					RewardCoins = value;
					break;
				case "UnlockCoins":
					UnlockCoins = value;
					break;
				case "UnlockGems":
					UnlockGems = value;
					break;
				case "UnlockLevel":
					UnlockLevel = value;
					break;
				case "MoodboardBgId":
					MoodboardBgId = value;
					break;
				case "FashionBgId":
					FashionBgId = value;
					break;
			}
		}

		/// <summary>
		/// No float, double or bool columns exist here, so these calls do nothing.
		/// </summary>
		public virtual void SetFloat(string columnName, float value)
		{
		}

		public virtual void SetDouble(string columnName, double value)
		{
		}

		public virtual void SetBool(string columnName, bool value)
		{
		}

		/// <summary>
		/// String counterpart of SetInt; "Classification", "VoteDescription" and "ImageKeywords"
		/// are not properties here and are ignored.
		/// </summary>
		public virtual void SetString(string columnName, string value)
		{
			switch(columnName)
			{
				case "Title":
					Title = value;
					break;
				case "Detail":
					Detail = value;
					break;
				case "ContestType":
					ContestType = value;
					break;
				case "RewardParticipantType":
					RewardParticipantType = value;
					break;
				case "RewardGoodType":
					RewardGoodType = value;
					break;
				case "RewardGreatType":
					RewardGreatType = value;
					break;
				case "RewardExtra":
					RewardExtra = value;
					break;
				case "TableName":
					TableName = value;
					break;
				case "RewardItemName":
					RewardItemName = value;
					break;
				case "Brand":
					Brand = value;
					break;
			}
		}

		/// <summary>
		/// Only the two DateTime properties are handled; other names are ignored.
		/// </summary>
		public virtual void SetDateTime(string columnName, System.DateTime value)
		{
			switch(columnName)
			{
				case "StartTime":
					StartTime = value;
					break;
				case "EndTime":
					EndTime = value;
					break;
			}
		}

		/// <summary>
		/// No properties of these types exist, so values passed to these setters are dropped.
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

		/// <summary>
		/// With AutoIncrement the database assigns the id on insert and SQLite-net writes it back
		/// to this property; Contest's key has no AutoIncrement, so its id must come with the row.
		/// </summary>
		[PrimaryKey, AutoIncrement, ]
		[Column("contest_id")]
		public int ContestId { get; set; }

		[Column("title")]
		public string Title {get;set;}

		[Column("detail")]
		public string Detail {get;set;}

		[Indexed, Column("contest_type")]
		public string ContestType {get;set;}

		[Column("start_time")]
		public System.DateTime StartTime {get;set;}

		[Column("end_time")]
		public System.DateTime EndTime {get;set;}

		[Column("start_timestamp")]
		public int StartTimestamp {get;set;}

		[Column("end_timestamp")]
		public int EndTimestamp {get;set;}

		[Column("max_voting")]
		public int MaxVoting {get;set;}

		[Column("max_voting_per_player")]
		public int MaxVotingPerPlayer {get;set;}

		[Column("already_voted")]
		public int AlreadyVoted {get;set;}

		[Indexed, Column("reward_participant_type")]
		public string RewardParticipantType {get;set;}

		[Column("reward_participant_value")]
		public int RewardParticipantValue {get;set;}

		[Indexed, Column("reward_good_type")]
		public string RewardGoodType {get;set;}

		[Column("reward_good_value")]
		public int RewardGoodValue {get;set;}

		[Indexed, Column("reward_great_type")]
		public string RewardGreatType {get;set;}

		[Column("reward_great_value")]
		public int RewardGreatValue {get;set;}

		[Column("reward_extra")]
		public string RewardExtra {get;set;}

		[Column("good_result_percent")]
		public int GoodResultPercent {get;set;}

		[Column("great_result_percent")]
		public int GreatResultPercent {get;set;}

		[Column("table_name")]
		public string TableName {get;set;}

		[Column("base_percent")]
		public int BasePercent {get;set;}

		/// <summary>
		/// Plain integer column that this class only stores; nothing here sets or compares it
		/// beyond SetInt.
		/// </summary>
		[Column("last_update")]
		public int LastUpdate {get;set;}

		[Column("req_key")]
		public int ReqKey {get;set;}

		[Column("reward_key")]
		public int RewardKey {get;set;}

		[Column("reward_coins")]
		public int RewardCoins {get;set;}

		[Column("unlock_coins")]
		public int UnlockCoins {get;set;}

		[Column("unlock_gems")]
		public int UnlockGems {get;set;}

		[Column("reward_item_name")]
		public string RewardItemName {get;set;}

		[Column("unlock_level")]
		public int UnlockLevel {get;set;}

		[Indexed, Column("brand")]
		public string Brand {get;set;}

		[Column("moodboard_bg_id")]
		public int MoodboardBgId { get; set; }

		[Column("fashion_bg_id")]
		public int FashionBgId { get; set; }

		/// <summary>
		/// Same naming scheme as Contest.MoodboardBg, e.g. id 3 gives "Contest/moodboard/3.png";
		/// there is no Images/2x path property in this class.
		/// </summary>
		public string MoodboardBg
		{ 
			get{ 
				return string.Format("Contest/moodboard/{0}.png", MoodboardBgId); 
			} 
		}

		public string FashionBg
		{ 
			get{ 
				return string.Format("Contest/fashion/{0}.png", FashionBgId); 
			} 
		}
	}
}
