/*
 * Maps one row of the furniture_type SQLite table to an object and builds image paths from its
 * Name. Rows can be filled two ways. SQLite-net fills the attributed properties directly. A loader
 * using the IDataSetter interface instead pushes each value through the Set method for its type,
 * keyed by property name. The path properties, the TypeIds enum and the string constants are not
 * columns, and the get-only properties have no setter, so SQLite-net leaves them out of the table
 * mapping.
 */
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("furniture_type")]
    public class FurnitureType : IDataAccessObject, IDataSetter
    {
        #region IDataSetter Members
        
        /// <summary>
        /// Matches the property name, not the column name. "FurnitureTypeId" sets the key, but
        /// "furniture_type_id" matches no case and is silently dropped, as is any other unknown
        /// name. Six int columns are handled here.
        /// </summary>
        public virtual void SetInt(string columnName, int value)
        {
            switch (columnName)
            {
            case "FurnitureTypeId":
                FurnitureTypeId = value;
            break;
            case "Order":
                Order = value;
            break;
            case "ParentFurnitureTypeId":
                ParentFurnitureTypeId = value;
            break;
            case "MetaCategoryId":
                MetaCategoryId = value;
            break;
            case "UITabGroup":
                UITabGroup = value;
            break;
            case "MinUnlockLevel":
                MinUnlockLevel = value;
            break;
            }
        }
        
        
        /// <summary>
        /// Ignores every call because the table has no float columns. The double, date, byte,
        /// short, unsigned, long, decimal and byte-array setters below also ignore every call.
        /// </summary>
        public virtual void SetFloat(string columnName, float value)
        {
        }
        
        
        public virtual void SetDouble(string columnName, double value)
        {
        }
        
        
        /// <summary>
        /// IsStockable is the only boolean column, so any other name leaves the object unchanged.
        /// </summary>
        public virtual void SetBool(string columnName, bool value)
        {
            switch (columnName)
            {
            case "IsStockable":
                IsStockable = value;
            break;
            }
        }
        
        
        /// <summary>
        /// Name drives all three instance image paths, so it has to be set before those properties
        /// are read.
        /// </summary>
        public virtual void SetString(string columnName, string value)
        {
            switch (columnName)
            {
            case "Name":
                Name = value;
            break;
            case "DisplayName":
                DisplayName = value;
            break;
            case "StockSound":
                StockSound = value;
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
        #endregion

        #region Properties

        /// <summary>
        /// Ids come from the data rather than from SQLite, because there is no AutoIncrement
        /// attribute.
        /// </summary>
        [PrimaryKey]
        [Column("furniture_type_id")]
        public int FurnitureTypeId
		{ get; set; }


		[Column("name")]
        public string Name
		{ get; set; }


		[Column("display_name")]
        public string DisplayName
		{ get; set; }


		[Column("order")]
        public int Order
		{ get; set; }


		/// <summary>
		/// Indexed so that queries filtering child types by their parent id avoid a full table
		/// scan.
		/// </summary>
		[Indexed]
        [Column("parent_furniture_type_id")]
        public int ParentFurnitureTypeId
		{ get; set; }


		[Column("meta_category_id")]
        public int MetaCategoryId
		{ get; set; }


		[Column("ui_tab_group")]
        public int UITabGroup
		{ get; set; }


		[Column("is_stockable")]
        public bool IsStockable
		{ get; set; }


		[Column("stock_sound")]
        public string StockSound
		{ get; set; }


		[Column("min_unlock_level")]
        public int MinUnlockLevel
		{ get; set; }

        #endregion

        #region non persisted properties

        /// <summary>
        /// Built fresh from Name on every read. For Name "rack" this gives
        /// "Category/furniture_type_rack.png". A null Name formats as empty and gives
        /// "Category/furniture_type_.png".
        /// </summary>
        public string ImagePath
        {
            get
            {
                return string.Format("Category/furniture_type_{0}.png", Name);
            }
        }

		/// <summary>
		/// Same file name as ImagePath without the folder, for example "furniture_type_rack.png".
		/// </summary>
		public string SpriteName
		{
			get
			{
				return string.Format("furniture_type_{0}.png", Name);
			}
		}


		/// <summary>
		/// Same pattern under the Images/2x folder, for example
		/// "Images/2x/Category/furniture_type_rack.png".
		/// </summary>
		public string FurnitureImagePath
		{
			get
			{
				return string.Format("Images/2x/Category/furniture_type_{0}.png", Name);
			}
		}


		/// <summary>
		/// Static because it does not depend on a row. It always returns
		/// "Images/2x/Category/furniture_type_expand.png".
		/// </summary>
		public static string ExpandImagePath
		{
			get
			{
                return string.Format("Images/2x/Category/furniture_type_{0}.png", "expand");
            }
		}

        /// <summary>
        /// Every member has an explicit value, so reordering members does not change any id.
        /// expand_boutique is -1 and all_furniture is 0, both below the ids that run from 1 to 41.
        /// </summary>
        public enum TypeIds
        {
            expand_boutique = -1,
            all_furniture = 0,
            rack = 1,
            table = 2,
            fitting_room = 3,
            chair = 4,
            mirror = 5,
            register = 6,
            deco = 7,
            rug = 8,
            floor_tile = 9,
            wallpaper = 10,
            mannequin = 11,
            picture_frame = 12,
            wall_picture = 13,
            trophy = 14,
            podium = 15,
            display = 16,
            display_lipstick = 17,
            display_liner = 18,
            display_face = 19,
            display_eyeshadow = 20,
            display_care = 21,
            display_nail = 22,
            display_combo = 23,
            display_necklace = 24,
            display_bracelet = 25,
            display_ring = 26,
            display_glasses = 27,
            display_earring = 28,
            display_anklet = 29,
            display_gloves = 30,
            display_scarves = 31,
            display_shoes = 32,
            display_hosieries = 33,
            display_belt = 34,
            display_brapanties = 35,
            divider = 36,
            wallstickers = 37,
            vanity = 38,
            display_magazine = 39,
            model_show = 40,
            champagne_stand = 41,
            Fitting = fitting_room,
            LoungeSeat = chair,
            MirrorType2 = mirror,
            RegisterCounter = register,
            VanityType1 = vanity
        }
        /// <summary>
        /// String keys kept separately from TypeIds. Nothing here converts between the two, so
        /// changing one leaves the other as it is.
        /// </summary>
        public const string Rack = "rack";
        public const string Table = "table";
        public const string FittingRoom = "fitting_room";
        public const string Chair = "chair";
        public const string Mirror = "mirror";
        public const string Register = "register";
        public const string Decoration = "deco";
        public const string Rug = "rug";
        public const string FloorTile = "floor_tile";
        public const string Wallpaper = "wallpaper";
        public const string Mannequin = "mannequin";
        public const string Picture = "picture_frame";
        public const string WallPicture = "wall_picture";
        public const string Trophy = "trophy";
        public const string Podium = "podium";
        public const string Display = "display";
        public const string DisplayLipstickMascara = "display_lip_mascara";
        public const string DisplayLiners = "display_liners";
        public const string DisplayFace = "display_face";
        public const string DisplayEyeshadows = "display_eyeshadows";
        public const string DisplayCare = "display_care";
        public const string DisplayNail = "display_nail";
        public const string DisplayCombo = "display_combo";
        public const string DisplayNeck = "display_neck";
        public const string DisplayWatchBracelet = "display_watch_bracelet";
        public const string DisplayRings = "display_rings";
        public const string DisplayGlasses = "display_glasses";
        public const string DisplayEarrings = "display_earrings";
        public const string DisplayAnkle = "display_ankle";
        public const string DisplayGloves = "display_gloves";
        public const string DisplayScarves = "display_scarves";
        public const string DisplayShoes = "display_shoes";
        public const string DisplayHosiery = "display_hosiery";
        public const string DisplayBelt = "display_belt";
        public const string DisplayBrasPanties = "display_bras_panties";
        public const string Divider = "divider";
        public const string WallStickers = "wallstickers";
        public const string Vanity = "vanity";
        public const string Magazines = "magazines";
        public const string ExpandBoutique = "expand_boutique";

        #endregion
    }
}
