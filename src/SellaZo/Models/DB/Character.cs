/*
 * Maps one row of the character table onto a Character object and derives its icon paths from
 * CharacterId. Values arrive through typed Set methods keyed by the C# property name, such as
 * "SpawnWeight" rather than "spawn_weight", and unknown names are ignored. SetInt resolves its 22
 * names through a dictionary built on first use and shared by all instances. SetFloat, SetBool and
 * SetString use chains of string comparisons, and the other typed setters discard their input. The
 * five occasion and weight pairs are held as separate numbered properties, and each is filled
 * under its own name.
 */
using System;
using System.Collections.Generic;
using SQLite;

namespace SellaZo.Models.DB
{
	[Table("character")]
	public class Character : EvdaFen.Data.IDataAccessObject, SQLite.IDataSetter
	{
		public const int YouCharacterId = 1;
		/// <summary>
		/// Lookup from property name to switch case for SetInt. It is created on the first SetInt
		/// call and shared by every Character. Each number from 0 to 21 must match a case label
		/// below; otherwise the name is found but nothing is assigned.
		/// </summary>
		private static Dictionary<string, int> CharacterDataSetters;
		[PrimaryKey, Column("character_id")]
		public int CharacterId { get; set; }
		[Indexed, Column("character_type")]
		public string CharacterType { get; set; }
		[Column("name")]
		public string Name { get; set; }
		[Column("display_name")]
		public string DisplayName { get; set; }
		[Indexed, Column("gender")]
		public string Gender { get; set; }
		[Column("unlock_level")]
		public int UnlockLevel { get; set; }
		[Column("examine_bonus")]
		public int ExamineBonus { get; set; }
		[Column("try_bonus")]
		public int TryBonus { get; set; }
		[Column("rank")]
		public int Rank { get; set; }
		/// <summary>
		/// Icon path built from the id alone, so CharacterId 12 gives "Character/icon/12.png". Name
		/// and DisplayName play no part.
		/// </summary>
		public string Thumbnail
		{
			get
			{
				return string.Format("Character/icon/{0}.png", 
					this.CharacterId);
			}
		}
		[Indexed, Column("boutique_id")]
		public int BoutiqueId { get; set; }
		[Column("wait_animation_index")]
		public int WaitAnimationIndex { get; set; }
		[Column("think_animation_index")]
		public int ThinkAnimationIndex { get; set; }
		[Column("spawn_level")]
		public int SpawnLevel { get; set; }
		[Column("spawn_weight")]
		public int SpawnWeight { get; set; }
		[Column("assist_weight")]
		public int AssistWeight { get; set; }
		[Column("start_deactivated")]
		public bool StartDeactivated { get; set; }
		[Column("cash_chance")]
		public float CashChance { get; set; }
		[Column("gem_chance")]
		public float GemChance { get; set; }
		[Column("ticket_chance")]
		public float TicketChance { get; set; }
		[Column("xp_chance")]
		public float XPChance { get; set; }
		[Column("reward_factor")]
		public float RewardFactor { get; set; }
		[Column("preferred_occasion_chance")]
		public float PreferredOccasionChance { get; set; }
		[Column("occasion_1")]
		public int Occasion1 { get; set; }
		[Column("weight_1")]
		public int Weight1 { get; set; }
		[Column("occasion_2")]
		public int Occasion2 { get; set; }
		[Column("weight_2")]
		public int Weight2 { get; set; }
		[Column("occasion_3")]
		public int Occasion3 { get; set; }
		[Column("weight_3")]
		public int Weight3 { get; set; }
		[Column("occasion_4")]
		public int Occasion4 { get; set; }
		[Column("weight_4")]
		public int Weight4 { get; set; }
		[Column("occasion_5")]
		public int Occasion5 { get; set; }
		[Column("weight_5")]
		public int Weight5 { get; set; }
		[Column("unlock_quest_id")]
		public int UnlockQuestId { get; set; }
		/// <summary>
		/// Adds the 2x folder in front of Thumbnail, so id 12 gives
		/// "Images/2x/Character/icon/12.png".
		/// </summary>
		public string CharacterThumbnail
		{
			get 
			{
				return string.Format("Images/2x/{0}", this.Thumbnail);
			}
		}
		/// <summary>
		/// A public field rather than a column property. None of the setters here assign it, so a
		/// row loaded through them leaves it false.
		/// </summary>
		public bool IsCharcterDownloaded; 

		/// <summary>
		/// A null name returns before the lookup because Dictionary.TryGetValue throws on a null
		/// key. A name missing from the dictionary is skipped without error.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			if (columnName == null)
				return;
			int num;
			// Adding an integer column needs both a dictionary entry here and a case with the same
			// number in the switch below.
			if ((CharacterDataSetters ?? (CharacterDataSetters = new Dictionary<string, int>(22) {
				{
					"CharacterId",
					0
				},
				{
					"UnlockLevel",
					1
				},
				{
					"ExamineBonus",
					2
				},
				{
					"TryBonus",
					3
				},
				{
					"Rank",
					4
				},
				{
					"BoutiqueId",
					5
				},
				{
					"WaitAnimationIndex",
					6
				},
				{
					"ThinkAnimationIndex",
					7
				},
				{
					"SpawnLevel",
					8
				},
				{
					"SpawnWeight",
					9
				},
				{
					"AssistWeight",
					10
				},
				{
					"Occasion1",
					11
				},
				{
					"Weight1",
					12
				},
				{
					"Occasion2",
					13
				},
				{
					"Weight2",
					14
				},
				{
					"Occasion3",
					15
				},
				{
					"Weight3",
					16
				},
				{
					"Occasion4",
					17
				},
				{
					"Weight4",
					18
				},
				{
					"Occasion5",
					19
				},
				{
					"Weight5",
					20
				},
				{
					"UnlockQuestId",
					21
				}
			})).TryGetValue(columnName, out num))
				switch (num)
				{
				case 0:
					this.CharacterId = value;
					break;
				case 1:
					this.UnlockLevel = value;
					break;
				case 2:
					this.ExamineBonus = value;
					break;
				case 3:
					this.TryBonus = value;
					break;
				case 4:
					this.Rank = value;
					break;
				case 5:
					this.BoutiqueId = value;
					break;
				case 6:
					this.WaitAnimationIndex = value;
					break;
				case 7:
					this.ThinkAnimationIndex = value;
					break;
				case 8:
					this.SpawnLevel = value;
					break;
				case 9:
					this.SpawnWeight = value;
					break;
				case 10:
					this.AssistWeight = value;
					break;
				case 11:
					this.Occasion1 = value;
					break;
				case 12:
					this.Weight1 = value;
					break;
				case 13:
					this.Occasion2 = value;
					break;
				case 14:
					this.Weight2 = value;
					break;
				case 15:
					this.Occasion3 = value;
					break;
				case 16:
					this.Weight3 = value;
					break;
				case 17:
					this.Occasion4 = value;
					break;
				case 18:
					this.Weight4 = value;
					break;
				case 19:
					this.Occasion5 = value;
					break;
				case 20:
					this.Weight5 = value;
					break;
				case 21:
					this.UnlockQuestId = value;
					break;
				}
		}

		/// <summary>
		/// Sets the six float properties by exact, case-sensitive name. No range is checked, so
		/// each chance or factor is stored as given.
		/// </summary>
		public virtual void SetFloat(string columnName, float value)
		{
			if (columnName == null)
				return;
			if (columnName == "CashChance")
			{
				this.CashChance = value;
			}
			else if (columnName == "GemChance")
			{
				this.GemChance = value;
			}
			else if (columnName == "TicketChance")
			{
				this.TicketChance = value;
			}
			else if (columnName == "XPChance")
			{
				this.XPChance = value;
			}
			else if (columnName == "RewardFactor")
			{
				this.RewardFactor = value;
			}
			else
			{
				if (!(columnName == "PreferredOccasionChance"))
					return;
				this.PreferredOccasionChance = value;
			}
		}

		/// <summary>
		/// Character has no double property, so this setter and the empty setters after SetString
		/// ignore every value.
		/// </summary>
		public virtual void SetDouble(string columnName, double value)
		{
		}

		/// <summary>
		/// StartDeactivated is the only bool property, so every other name is ignored.
		/// </summary>
		public virtual void SetBool(string columnName, bool value)
		{
			if (columnName == null)
				return;
			if (!(columnName == "StartDeactivated"))
				return;
			this.StartDeactivated = value;
		}

		/// <summary>
		/// CharacterType and Gender are indexed columns, but here they are plain strings stored as
		/// passed, null included.
		/// </summary>
		public virtual void SetString(string columnName, string value)
		{
			if (columnName == null)
				return;
			if ((columnName == "CharacterType"))
			{ 
				this.CharacterType = value;
			}
			else if(columnName == "Name")
			{ 
				this.Name = value;
			}
			else if (columnName == "DisplayName")
			{
				this.DisplayName = value;
			}
			else
			{
				if (!(columnName == "Gender"))
					return;
				this.Gender = value;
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

		public virtual void SetDecimal(string columnName, Decimal value)
		{
		}

		public virtual void SetByteArray(string columnName, byte[] value)
		{
		}
	}
}
