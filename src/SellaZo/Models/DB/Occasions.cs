/*
 * Maps a row of the SQLite "occasions" table onto an object that both data loaders and the unlock
 * system use. Rows arrive either through sqlite-net's column attributes or through the name-keyed
 * Set methods, which write the same properties. As an unlockable element it reports the Occasion
 * unlock type with OccasionId as its id. It takes its hidden state from StartsDeactivated and
 * never asks for a purchase in dressup.
 */
using System;
using SQLite;
using EvdaFen.Data;

namespace SellaZo.Models.DB
{
	[Table("occasions")]
	public class Occasions : IDataAccessObject, IDataSetter, IUnlockableElement
	{
		#region interface implementation
		/// <summary>
		/// Keys are the C# property names, not the snake_case names in the Column attributes, so
		/// "OccasionId" is set but "occasion_id" falls through; any unmatched name is ignored
		/// without error.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName as string)
			{
			case "OccasionId":
				this.OccasionId = value;
				return;
			case "Level":
				this.Level = value;
				return;
			case "BoutiqueId":
				this.BoutiqueId = value;
				return;
			case "Weight":
				this.Weight = value;
				return;
			case "OccasionRewardfactor":
				this.OccasionRewardfactor = value;
				return;
			case "UnlockQuestId":
				this.UnlockQuestId = value;
				return;
			}
		}

		/// <summary>
		/// This and the other empty typed setters have no cases because the class has no properties
		/// of those types, so calls to them change nothing.
		/// </summary>
		public virtual void SetFloat(string columnName, float value)
		{
		}

		public virtual void SetDouble(string columnName, double value)
		{
		}

		public virtual void SetBool(string columnName, bool value)
		{
			switch (columnName as string)
			{
			case "StartsDeactivated":
				this.StartsDeactivated = value;
				return;
			}
		}

		public virtual void SetString(string columnName, string value)
		{
			switch (columnName as string)
			{
			case "OccasionName":
				this.OccasionName = value;
				return;
			case "IconRGB":
				this.IconRGB = value;
				return;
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
		#endregion interface implementation

		[PrimaryKey]
		[Column("occasion_id")]
		/// <summary>
		/// Occasion Id
		/// </summary>
		public int OccasionId { get; set; }

		/// <summary>
		/// Built from the id on each read and not stored, e.g. OccasionId 7 gives
		/// "Occasions/icon/7.png".
		/// </summary>
		public string Thumbnail {
			get {
				return string.Format ("Occasions/icon/{0}.png", OccasionId);
			}
		}

		[Column("occasion_name")]
		/// <summary>
		/// Occasion name
		/// </summary>
		public string OccasionName { get; set; }

		[Column("level")]
		public int Level { get; set; }

		[Column("starts_deactivated")]
		public bool StartsDeactivated { get; set; }

		/// <summary>
		/// Boutique where the occasion is located
		/// </summary>
		[Column("boutiqueId")]
		public int BoutiqueId { get; set; }

		[Column("weight")]
		public int Weight { get; set; }

		/// <summary>
		/// Reward factor of the game for play named this Occasion
		/// </summary>
		[Column("occasion_reward_factor")]
		public int OccasionRewardfactor { get; set; }

		/// <summary>
		/// Thumbnail rgb code
		/// </summary>
		[Column("icon_rgb")]
		public string IconRGB { get; set; }

		
		[Column("unlock_quest_id")]
		[Indexed]
		public int UnlockQuestId { get; set; }
		
		public UnlockTypeEnum UnlockType
		{
			get { return UnlockTypeEnum.Occasion; }
		}

		/// <summary>
		/// The unlock id is the table's primary key, OccasionId.
		/// </summary>
		public int UnlockId
		{
			get { return this.OccasionId; }
		}

		public string OccasionThumbnail
		{
			get { return this.Thumbnail; }
		}

		public bool RequiresPurchaseInDressup
		{
			get
			{
				return false;
            }
        }

        /// <summary>
        /// There is no separate hidden column, so setting StartsDeactivated in the data is what
        /// hides an occasion.
        /// </summary>
        public bool IsHidden
        {
            get { return this.StartsDeactivated; }
        }
		public string GetName()
		{
			return this.OccasionName;
		}

		public int GetUnlockQuestId()
		{
			return this.UnlockQuestId;
		}
	}

    
}
