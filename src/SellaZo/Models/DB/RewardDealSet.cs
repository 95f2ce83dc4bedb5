/*
 * Describes one reward bundle: key, display name, unlock level, sort order and gem reward, plus
 * three image paths built from the key. Its items are the reward_deal_set_content rows that carry
 * the same reward_deal_set_id. Only SetInt and SetString store values, each chosen by property
 * name.
 */
using System;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("reward_deal_set")]
    public class RewardDealSet : IDataAccessObject
    {

		public RewardDealSet()
		{
		}

        public void SetInt(string columnName, int value)
        {
            // Four int fields share this switch. A name not listed here, such as the snake_case
            // column name, is ignored.
            switch (columnName) {
                case "RewardDealSetId":
				RewardDealSetId = value;
				break;
				case "UnlockLevel":
				UnlockLevel = value;
				break;
				case "RewardDealSetOrder":
				RewardDealSetOrder = value;
				break;
				case "RewardGem":
				RewardGem = value;
				break;
            }
        }

        public void SetFloat(string columnName, float value)
        {
        }

        public void SetDouble(string columnName, double value)
        {
        }

        public void SetBool(string columnName, bool value)
        {
        }

        public void SetString(string columnName, string value)
        {
            switch (columnName) {
                case "DisplayName":
				DisplayName = value;
				break;
            }
        }

        public void SetDateTime(string columnName, DateTime value)
        {
        }

        public void SetByte(string columnName, byte value)
        {
        }

        public void SetSByte(string columnName, sbyte value)
        {
        }

        public void SetInt16(string columnName, short value)
        {
        }

        public void SetUInt16(string columnName, ushort value)
        {
        }

        public void SetUInt32(string columnName, uint value)
        {
        }

        public void SetLong(string columnName, long value)
        {
        }

        public void SetDecimal(string columnName, decimal value)
        {
        }

        public void SetByteArray(string columnName, byte[] value) 
        {
        }
        
        [PrimaryKey]
        [Column("reward_deal_set_id")]
        public int RewardDealSetId { get; set; }

        [Column("display_name")]
        public string DisplayName { get; set; }

        [Column("unlock_level")]
        public int UnlockLevel { get; set; }

        /// <summary>
        /// Sort key among sets. Nothing here makes it unique, so ties are left to whatever query
        /// orders the sets.
        /// </summary>
        [Column("reward_deal_set_order")]
        public int RewardDealSetOrder { get; set; }

        [Column("reward_gem")]
        public int RewardGem { get; set; }

		/// <summary>
		/// All three paths depend only on RewardDealSetId and differ only in folder. For id 12 they
		/// are RewardDealSet/12.png, RewardDealSet/Icon/12.png and RewardDealSet/Colorless/12.png,
		/// so renumbering a set changes which image files it loads.
		/// </summary>
		public string ImagePath {
			get {
				return string.Format("RewardDealSet/{0}.png", RewardDealSetId);
			}
		}

		public string IconPath {
			get {
				return string.Format("RewardDealSet/Icon/{0}.png", RewardDealSetId);
			}
		}

		public string ColorlessIconPath {
			get {
                return string.Format("RewardDealSet/Colorless/{0}.png", RewardDealSetId);
			}
		}
    }
}
