/*
 * Maps one row of vip_level_config, the settings attached to a VIP level, keyed by VipLevel. Rows
 * can be filled through the IDataSetter calls, which dispatch on property names to the matching
 * properties. Int, double, bool and string columns are handled, and the other typed setters leave
 * the object unchanged. Most of the numeric settings are stored as doubles, and the two image
 * paths are built from the level number alone.
 */
namespace SellaZo.Models.DB
{
    using UnityEngine;
    using SQLite;

    [Table("vip_level_config")]
    public class VIPLevelConfig : EvdaFen.Data.IDataAccessObject, IDataSetter
    {
        /// <summary>
        /// The parameterless constructor lets the SQLite mapper and the setter-based loader create
        /// an empty row before filling it.
        /// </summary>
        public VIPLevelConfig()
        {
        }
        
        /// <summary>
        /// Names are matched by property name, not by the snake_case column name; unknown names are
        /// skipped without error.
        /// </summary>
        public virtual void SetInt(string columnName, int value)
        {
            switch (columnName)
            {
                case "VipLevel":
                    VipLevel = value;
                    break;
                case "RequirePoints":
                    RequirePoints = value;
                    break;
                case "VipLevelConfigId":
                    VipLevelConfigId = value;
                    break;
                case "BundleLevel":
                    BundleLevel = value;
                    break;
                case "UserExtraMaxKeys":
                    UserExtraMaxKeys = value;
                    break;
                // ExtraGachaPick is stored in the gacha_pick column, so the column name and the
                // property name differ here.
                case "ExtraGachaPick":
                    ExtraGachaPick = value;
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// No float columns are read; the settings that hold fractions arrive through SetDouble.
        /// </summary>
        public virtual void SetFloat(string columnName, float value)
        {
        }
        
        /// <summary>
        /// Twelve double settings are mapped here, and each value is copied as given, with no range
        /// check or conversion.
        /// </summary>
        public virtual void SetDouble(string columnName, double value)
        {
            switch (columnName)
            {
                case "FasterOrderTime":
                    FasterOrderTime = value;
                    break;
                case "IAPCurrencyBought":
                    IAPCurrencyBought = value;
                    break;
                case "CleanupBonus":
                    CleanupBonus = value;
                    break;
                case "DesignPrice":
                    DesignPrice = value;
                    break;
                case "RackTableCapacityPrices":
                    RackTableCapacityPrices = value;
                    break;
                case "LookItemPrices":
                    LookItemPrices = value;
                    break;
                case "SoldBonus":
                    SoldBonus = value;
                    break;
                case "QuestReward_XP":
                    QuestReward_XP = value;
                    break;
                case "TileWallPrices":
                    TileWallPrices = value;
                    break;
                case "FurniturePrices":
                    FurniturePrices = value;
                    break;
                case "FasterAssist":
                    FasterAssist = value;
                    break;
                case "MoreAssist":
                    MoreAssist = value;
                    break;
                default:
                    break;

            }
        }
        
        /// <summary>
        /// Unlocked is the only bool column read; any other name is ignored.
        /// </summary>
        public virtual void SetBool(string columnName, bool value)
        {
            switch (columnName)
            {
                case "Unlocked":
                    Unlocked = value;
                    break;
                default:
                    break;
            }
        }
        
        public virtual void SetString(string columnName, string value)
        {
            switch (columnName)
            {
                case "DealId":
                    DisplayName = value;
                    break;
                case "BundleName":
                    BundleName = value;
                    break;
                case "DisplayName":
                    DisplayName = value;
                    break;
                default:
                    break;
            }
        }
        
        public virtual void SetDateTime(string columnName, System.DateTime value)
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
        
        /// <summary>
        /// Primary key, so there is one config row per VIP level; it is also the number used in
        /// ImagePath.
        /// </summary>
        [PrimaryKey]
        [Column("vip_level")]
        public int VipLevel { get; set; }
        
        [Column("require_points")]
        public int RequirePoints { get; set; }
        
        [Column("display_name")]
        public string DisplayName { get; set; }
        
        [Column("faster_order_time")]
        public double FasterOrderTime { get; set; }
        
        [Column("iap_currency_bought")]
        public double IAPCurrencyBought { get; set; }
        
        [Column("cleanup_bonus")]
        public double CleanupBonus { get; set; }
        
        [Column("design_price")]
        public double DesignPrice { get; set; }
        
        [Column("rack_table_capacity_prices")]
        public double RackTableCapacityPrices { get; set; }
        
        [Column("look_item_prices")]
        public double LookItemPrices { get; set; }
        
        [Column("sold_bonus")]
        public double SoldBonus { get; set; }
        
        [Column("quest_reward_xp")]
        public double QuestReward_XP { get; set; }
        
        [Column("tile_wall_prices")]
        public double TileWallPrices { get; set; }
        
        [Column("furniture_prices")]
        public double FurniturePrices { get; set; }
        
        [Column("user_extra_max_keys")]
        public int UserExtraMaxKeys { get; set; }
        
        [Column("unlocked")]
        public bool Unlocked { get; set; }
        
        [Column("bundle_name")]
        public string BundleName { get; set; }
        
        [Column("bundle_level")]
        public int BundleLevel { get; set; }
        
        /// <summary>
        /// VipLevelConfigId is an id separate from the VipLevel key and is not the primary key.
        /// </summary>
        [Column("vip_level_config_id")]
        public int VipLevelConfigId { get; set; }
        
        [Column("gacha_pick")]
        public int ExtraGachaPick { get; set; }
        
        [Column("faster_assist")]
        public double FasterAssist { get; set; }
        
        [Column("more_assist")]
        public double MoreAssist { get; set; }

        /// <summary>
        /// Built from the level number: VipLevel 3 gives "Vip/3.jpg".
        /// </summary>
        public string ImagePath
        {
            get
            {
                return string.Format("Vip/{0}.jpg", VipLevel);
            }
        }

        /// <summary>
        /// Prefixes ImagePath with the 2x image folder: level 3 gives "Images/2x/Vip/3.jpg".
        /// </summary>
        public string BGPath
        {
            get
            {
                return string.Format ("Images/2x/{0}", ImagePath);
            }
        }
    }
}
