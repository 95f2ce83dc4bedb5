/*
 * Maps one row of the contest table to an object and adds what the game derives from it. A row
 * reaches the object either through SQLite-net's column attributes or through the IDataSetter
 * calls, which switch on the C# property name and ignore names and value types they do not handle.
 * Read-only properties then build image paths and a top-ten key from the ids. A few others read
 * and write per-contest counters in Preferences under keys suffixed with ContestId. The hour rules
 * are computed from ContestType, and the [Ignore] flags at the end live only in memory, set by
 * callers and never stored in the table.
 */
using UnityEngine;
using SQLite;

using EvdaFen.Data;
using SellaZo.Services;
using System;
using EvdaFen.IO;

namespace SellaZo.Models.DB
{
	/// <summary>
	/// Contest rows are keyed by ContestId, and the indexed ContestType decides which of the hour
	/// rules below apply.
	/// </summary>
	[Table("contest")]
	public class Contest : IDataAccessObject, IDataSetter
	{

		/// <summary>
		/// Values stored in ContestType; the Is...Contest checks compare against these exactly, so
		/// a row with any other type, or a null type, matches none of them.
		/// </summary>
		public const string FashionContest = "sn_fashion";
		public const string BoutiqueContest = "sn_boutique";
		public const string MakeupContest = "sn_makeup";
		public const string DailyContest = "sn_daily";

		// reward types
		public const string RewardItemText = "item";
		public const string RewardCoinText = "coin";
		public const string RewardeGemText = "gem";

		/// <summary>
		/// Cached result of GetRewardItem; stays null until a lookup returns an item.
		/// </summary>
		private Item _RewardItem;
		private bool _FinalRoundStarted;
		/// <summary>
		/// Holds this starting value until a caller assigns AverageVotedCount; it is not read from
		/// the table.
		/// </summary>
		private float _AverageVotedCount = 9.999999e+06f;
		private bool _IsBlackListed;
		private bool _IsContestDownloaded;
		public bool IsContestBGDownloaded;

		public Contest()
		{

		}

		/// <summary>
		/// Sets the int property whose name equals columnName, e.g. SetInt("MaxVoting", 30) assigns
		/// MaxVoting = 30. Names are the property names, not the snake_case column names, and an
		/// unknown name is ignored without error, so a property with no case here stays at 0 when
		/// filled this way.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName)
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
				case "ParticipantResultPercent":
					ParticipantResultPercent = value;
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
				case "BundleId":
					BundleId = value;
					break;
				case "OptionalZoomLevel":
					OptionalZoomLevel = value;
					break;
				case "OptionalRotateAngle":
					OptionalRotateAngle = value;
					break;
				case "MaxLevel":
					MaxLevel = value;
					break;
				case "TopLowValue":
					TopLowValue = value;
					break;
				case "TopMidValue":
					TopMidValue = value;
					break;
				case "TopHighValue":
					TopHighValue = value;
					break;
				case "TopLowGems":
					TopLowGems = value;
					break;
				case "TopMidGems":
					TopMidGems = value;
					break;
				case "TopHighGems":
					TopHighGems = value;
					break;
				case "MaxVoteLevel":
					MaxVoteLevel = value;
					break;
			}
		}

		/// <summary>
		/// Contest has no float, double or bool columns, so these setters drop their values.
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
		/// Same name matching as SetInt for the string properties; unmatched names leave the object
		/// unchanged.
		/// </summary>
		public virtual void SetString(string columnName, string value)
		{
			switch (columnName)
			{
				case "Classification":
					Classification = value;
					break;
				case "Title":
					Title = value;
					break;
				case "Detail":
					Detail = value;
					break;
				case "VoteDescription":
					VoteDescription = value;
					break;
				case "ImageKeywords":
					ImageKeywords = value;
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
				case "RewardItemBg":
					RewardItemBg = value;
					break;
			}
		}

		/// <summary>
		/// Only StartTime and EndTime are DateTime properties; other names are ignored.
		/// </summary>
		public virtual void SetDateTime(string columnName, DateTime value)
		{
			switch (columnName)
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
		/// No columns of these types exist, so each setter does nothing; a value sent here under an
		/// int column name is lost rather than converted.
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
		/// Besides being the primary key, the id forms the Preferences keys, the tip image name and
		/// ContestTopTenKey, so changing an id detaches a contest from its saved view and tip
		/// counters.
		/// </summary>
		[PrimaryKey, Column("contest_id")]
		public int ContestId { get; set; }

		[Column("title")]
		public string Title { get; set; }

		[Column("detail")]
		public string Detail { get; set; }

		[Column("vote_description")]
		public string VoteDescription { get; set; }

		[Column("image_keywords")]
		public string ImageKeywords { get; set; }

		[Indexed, Column("contest_type")]
		public string ContestType { get; set; }

		[Column("classification")]
		public string Classification { get; set; }

		[Column("start_time")]
		public DateTime StartTime { get; set; }

		[Column("end_time")]
		public DateTime EndTime { get; set; }

		/// <summary>
		/// Integer timestamps kept next to StartTime and EndTime; this class does not keep the two
		/// forms in step.
		/// </summary>
		[Column("start_timestamp")]
		public int StartTimestamp { get; set; }

		[Column("end_timestamp")]
		public int EndTimestamp { get; set; }

		[Column("max_voting")]
		public int MaxVoting { get; set; }

		[Column("max_voting_per_player")]
		public int MaxVotingPerPlayer { get; set; }
		
		[Column("already_voted")]
		public int AlreadyVoted { get; set; }

		[Indexed, Column("reward_participant_type")]
		public string RewardParticipantType { get; set; }

		[Column("reward_participant_value")]
		public int RewardParticipantValue { get; set; }

		[Indexed, Column("reward_good_type")]
		public string RewardGoodType { get; set; }

		[Column("reward_good_value")]
		public int RewardGoodValue { get; set; }

		[Indexed, Column("reward_great_type")]
		public string RewardGreatType { get; set; }

		/// <summary>
		/// GetRewardItem treats this value as an item id and passes it to UserDataService.GetItem,
		/// whatever RewardGreatType holds.
		/// </summary>
		[Column("reward_great_value")]
		public int RewardGreatValue { get; set; }

		[Column("reward_extra")]
		public string RewardExtra { get; set; }

		[Column("participant_result_percent")]
		public int ParticipantResultPercent { get; set; }

		[Column("good_result_percent")]
		public int GoodResultPercent { get; set; }

		[Column("great_result_percent")]
		public int GreatResultPercent { get; set; }

		[Column("top_low_value")]
		public int TopLowValue { get; set; }

		[Column("top_mid_value")]
		public int TopMidValue { get; set; }
	
		[Column("top_high_value")]
		public int TopHighValue { get; set; }

		[Column("top_low_gems")]
		public int TopLowGems { get; set; }

		[Column("top_mid_gems")]
		public int TopMidGems { get; set; }

		[Column("top_high_gems")]
		public int TopHighGems { get; set; }

		[Column("table_name")]
		public string TableName { get; set; }

		[Column("base_percent")]
		public int BasePercent { get; set; }

		[Column("req_key")]
		public int ReqKey { get; set; }

		[Column("reward_key")]
		public int RewardKey { get; set; }

		[Column("reward_coins")]
		public int RewardCoins { get; set; }

		[Column("unlock_coins")]
		public int UnlockCoins { get; set; }

		[Column("unlock_gems")]
		public int UnlockGems { get; set; }

		[Column("reward_item_name")]
		public string RewardItemName { get; set; }
		
		[Column("unlock_level")]
		public int UnlockLevel { get; set; }

		[Indexed, Column("brand")]
		public string Brand {get;set;}

		[Column("moodboard_bg_id")]
		public int MoodboardBgId { get; set; }

		[Column("fashion_bg_id")]
		public int FashionBgId { get; set; }

		[Column("reward_item_bg")]
		public string RewardItemBg { get; set; }

		[Column("optional_zoom_level")]
		public int OptionalZoomLevel { get; set; }

		[Column("optional_rotate_angle")]
		public int OptionalRotateAngle { get; set; }

		[Column("max_vote_level")]       
		public int MaxVoteLevel{ get; set; }

		[Column("max_level")]       
		public int MaxLevel{ get; set; }

		[Column("enable_onboarding")]
		public int EnableOnboarding { get; set; }

		/// <summary>
		/// Builds a relative image name from MoodboardBgId, e.g. id 7 gives
		/// "Contest/moodboard/7.png"; MoodboardPath and MoodboardIcon reuse the same id.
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

		[Column("bundle_id")]
		public int BundleId { get; set; }

		/// <summary>
		/// The icon shares MoodboardBgId with the full board, so id 7 gives
		/// "Contest/moodboard/icon/7.png".
		/// </summary>
		public string MoodboardIcon
		{
			get{
				return string.Format("Contest/moodboard/icon/{0}.png", MoodboardBgId); 
			}
		}

		/// <summary>
		/// Named by ContestId rather than a background id, so each contest has its own tip image.
		/// </summary>
		public string TipImage
		{
			get{
				return string.Format("Contest/tip/{0}.png", ContestId); 
			}
		}
		
		public bool IsFashionContest
		{
			get {
				return  (ContestType == FashionContest);
			}
		}
		
		public bool IsBoutiqueContest
		{
			get {
				return  (ContestType == BoutiqueContest);
			}
		}
		
		public bool IsMakeupContest
		{
			get {
				return (ContestType == MakeupContest);
			}
		}

		public bool IsDailyContest
		{
			get {
				return (ContestType == DailyContest);
			}
		}
		
		/// <summary>
		/// Prefixes the relative name with the Images/2x folder, e.g. MoodboardBgId 7 yields
		/// "Images/2x/Contest/moodboard/7.png".
		/// </summary>
		public string MoodboardPath 
		{ 
			get { return string.Format("Images/2x/{0}", MoodboardBg); } 
		}
		
		public string MoodboardIconPath 
		{ 
			get { 
				return string.Format("Images/2x/{0}", MoodboardIcon); 
			} 
		}

		public string FashionPath 
		{ 
			get { return string.Format("Images/2x/{0}", FashionBg); } 
		}		

		/// <summary>
		/// ContestId 12 gives "contest_12_top_ten".
		/// </summary>
		public string ContestTopTenKey 
		{ 
			get { return string.Format("contest_{0}_top_ten", ContestId); } 
		}

		/// <summary>
		/// Unlike the other paths this uses the RewardItemBg string as stored, so a null value
		/// yields "ExtraTextures/".
		/// </summary>
		public string RewardItemBgPath 
		{ 
			get { return string.Format("ExtraTextures/{0}", RewardItemBg); } 
		}

		public string TipImagePath 
		{ 
			get { return string.Format("Images/2x/{0}", TipImage); }
		}

		/// <summary>
		/// Stored in Preferences under "contest_viewed_" plus ContestId, not in the table. The
		/// getter logs any exception and returns 0, and the setter saves Preferences at once.
		/// </summary>
		[Ignore]
		public int FirstViewGameTime
		{
			get
			{
				try
				{
					return Preferences.Instance.GetInt("contest_viewed_" + ContestId);
				}
				catch (Exception ex)
				{
					Debug.LogException (ex);
					return 0;
				}
			} 
			set
			{ 
				Preferences.Instance.SetInt ("contest_viewed_" + ContestId, value);
				Preferences.Instance.Save();
			}
		}
		
		/// <summary>
		/// True once a nonzero value sits under the same key as FirstViewGameTime; unlike that
		/// getter it does not catch exceptions, and writing 0 marks the contest unviewed again.
		/// </summary>
		public bool IsViewed
		{
			get
			{
				return !(Preferences.Instance.GetInt ("contest_viewed_" + ContestId) == 0);
			}
		}
		
		/// <summary>
		/// Reading this changes state: each read increments the "contest_entered_" counter, so only
		/// the first read returns true. Trace: no key gives count 0, raised to 1, stored, returns
		/// true; the next read gets 2 and returns false. Read it once per entry; no Save is called
		/// here.
		/// </summary>
		public bool CanShowEnterTip
		{
			get
			{
				int count = 0;
				if( Preferences.Instance.HasKey( "contest_entered_" + ContestId ) )
				{
					count =Preferences.Instance.GetInt ("contest_entered_" + ContestId);
				}
				
				count++;
				
				Preferences.Instance.SetInt( "contest_entered_" + ContestId , count );
				return ( count <= 1 );
			}
		}


		/// <summary>
		/// Same one-time counter as CanShowEnterTip, under a separate "contest_entered_vote_" key
		/// so the two tips are tracked apart.
		/// </summary>
		public bool CanShowVoteTip
		{
			get
			{
				int count = 0;
				if( Preferences.Instance.HasKey( "contest_entered_vote_" + ContestId ) )
				{
					count =Preferences.Instance.GetInt ("contest_entered_vote_" + ContestId);
				}
				
				count++;
				
				Preferences.Instance.SetInt( "contest_entered_vote_" + ContestId , count );
				return ( count <= 1 );
			}
		}
		
		/// <summary>
		/// Looks up the item once and caches it; a null result is not cached, so the next call asks
		/// uds again. A cached item is kept even if RewardGreatValue changes later.
		/// </summary>
		public Item GetRewardItem(UserDataService uds)
		{
			if( _RewardItem != null )
				return _RewardItem;

			_RewardItem = uds.GetItem(RewardGreatValue);
			
			return _RewardItem;
		}

		// ---------- Contest Rules --------------- //

		[Ignore]
		public int MaxVotingHours
		{
			// Daily contests allow 18 hours of voting, every other type 48; MinVotingHours is 12
			// for all, so the maximum stays above the minimum for each type.
			get
			{

				if(IsDailyContest)
					return 18;

				return 48;
			}
		}

		[Ignore]
		public int MinVotingHours
		{
			get
			{
				return 12;
			}
		}

		[Ignore]
		public int EarlyRoundHours
		{
			// Early-round length is 2 hours for daily contests and 8 otherwise.
			get
			{
				if(IsDailyContest)
					return 2;
					
				return 8;
			}
		}

		[Ignore]
		public int FinalRoundHours
		{
			// Final-round length is 6 hours daily and 12 otherwise; FinalRoundStarted below only
			// records a flag and is not compared against these hours here.
			get
			{
				if(IsDailyContest)
					return 6;

				return 12;
			}
		}

		/// <summary>
		/// This flag and the three after it live only in memory; [Ignore] keeps them out of the
		/// table, so a freshly loaded row starts with their initial values.
		/// </summary>
		[Ignore]
		public bool FinalRoundStarted
		{
			get
			{
				return _FinalRoundStarted;
			}
			set
			{
				_FinalRoundStarted = value;
			}
		}

		[Ignore]
		public float AverageVotedCount
		{
			get
			{
				return _AverageVotedCount;
			}
			set{
				_AverageVotedCount = value;
			}
		}

		[Ignore]
		public bool IsBlackListed
		{
			get
			{
				return _IsBlackListed;
			}
			set
			{
				_IsBlackListed = value;
			}
		}

		/// <summary>
		/// Backed by _IsContestDownloaded, separate from the public IsContestBGDownloaded field.
		/// </summary>
		[Ignore]
		public bool IsContestRewardDownloaded
		{
			get
			{
				return _IsContestDownloaded;
			}
			set
			{
				_IsContestDownloaded = value;
			}
		}
	}
}
