/*
 * Holds one row of the level_config table, one per user level keyed by UserLevel, with the XP
 * requirement, level-up rewards and per-level tuning values. The SQLite attributes map each
 * property to its column, while the IDataSetter methods let a loader fill an instance by property
 * name and value type. Ints go through SetInt, the multiplier through SetFloat and the message
 * through SetString. Names a method does not recognise are ignored, and every other typed setter
 * does nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

using SQLite;
using EvdaFen.Data;

using SellaZo.Services;
using UnityEngine;


namespace SellaZo.Models.DB
{
	[Table("level_config")]
	public class LevelConfig: IDataAccessObject, IDataSetter
	{
		[PrimaryKey, Column("user_level")]
		public int UserLevel { get; set; }
		[Column("require_xp")]
		public int RequireXp { get; set; }
		[Column("reward_coin")]
		public int RewardCoin { get; set; }
		[Column("reward_gem")]
		public int RewardGem { get; set; }
		[Column("customers_per_minute")]
		public int CustomersPerMinute { get; set; }
	
		[Column("level_up_message")]
		public string LevelUpMessage { get; set; }
		
		[Column("max_views_per_session")]
		public int MaxViewsPerSession { get; set; }
	
		[Column("video_cash_reward")]
		public int VideoCashReward { get; set; }
	
		[Column("video_gem_reward")]
		public int VideoGemReward { get; set; }
	

		[Column("max_assist_cap")]
		public int MaxAssistCap{ get; set; }

		[Column("challenge_cash_multiplier")]
		public float ChallengeCashMultiplier{ get; set; }

		[Column("base_vote_cash")]
		public int BaseVoteCash{ get; set; }


		/// <summary>
		/// Maps the property names of the ten int columns to the case numbers used in SetInt. A
		/// name added here needs a matching case there, and a name missing here is dropped without
		/// notice. The initial capacity of 10 matches the entry count.
		/// </summary>
		static Dictionary<string, int> Lookup = new Dictionary<string, int>(10) {
	
			{"UserLevel", 0 },
			{"RequireXp", 1 },
			{"RewardCoin", 2 },
			{"RewardGem", 3 },
			{"CustomersPerMinute", 4 },
			{"MaxViewsPerSession", 5 },
			{"VideoCashReward", 6 },
			{"VideoGemReward", 7 },
			{"MaxAssistCap", 8 },
			{"BaseVoteCash", 9 },
		};
		
		public virtual void SetInt(string columnName, int value)
		{
			int index;
			// The null check is needed because Dictionary.TryGetValue throws on a null key.
			// Unknown names return with nothing changed: "RewardCoin" resolves to 2 and sets
			// RewardCoin, while the column name "reward_coin" is ignored.
			if (columnName == null || !Lookup.TryGetValue(columnName, out index))
				return;
			
			switch (index) {
				
			case 0:
				UserLevel = value;
				break;
				
			case 1:
				RequireXp = value;
				break;
				
			case 2:
				RewardCoin = value;
				break;
				
			case 3:
				RewardGem = value;
				break;
				
			case 4:
				CustomersPerMinute = value;
				break;
				
			case 5:
				MaxViewsPerSession = value;
				break;
				
			case 6:
				VideoCashReward = value;
				break;
				
			case 7:
				VideoGemReward = value;
				break;

			case 8:
				MaxAssistCap = value;
				break;

			case 9:
				BaseVoteCash = value;
				break;

			}
		}
		
		public virtual void SetFloat(string columnName, float value)
		{
			// A switch on a null string matches no case, so a null name is ignored here without a
			// guard.
			switch (columnName)
			{
			case "ChallengeCashMultiplier":
				ChallengeCashMultiplier = value;
				break; 
			}
		}
		public virtual void SetDouble(string columnName, double value)
		{
			
		}
		
		public virtual void SetBool(string columnName, bool value)
		{
		}
		
		public virtual void SetString(string columnName, string value)
		{
			switch (columnName)
			{
			case "LevelUpMessage":
				LevelUpMessage = value;
				break; 
			}
		}
		
		public virtual void SetDateTime(string columnName, DateTime value)
		{
		}
		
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
	}
}
