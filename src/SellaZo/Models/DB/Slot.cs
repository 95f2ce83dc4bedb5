/*
 * Defines sqlite-net row classes for the slot, special_deal, special_deal_content, style_group,
 * style_tag, task and test_asset tables, with each property bound to its column by attributes.
 * Each class also implements IDataSetter, so a caller can fill a row field by field by calling the
 * setter for the value's type with the property name, such as "SlotId" rather than "slot_id".
 * Every setter is a switch with no default branch, so a name it does not handle, or a name sent to
 * the setter of the wrong type, changes nothing and raises no error. A few classes derive values
 * instead of storing them: SpecialDeal builds image paths from its id, SpecialDealContent sets
 * DealContentType while its content type name is being set, and Task maps its text task type to an
 * integer. TestAsset and SpecialDealContent also serve as unlockable elements and return fixed
 * defaults for most of those members.
 */
using System;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    /// <summary>
    /// One row per slot, holding its coin cost, gem cost and level requirement. BoutiqueId is
    /// indexed, so queries that filter slots by boutique do not scan the whole table.
    /// </summary>
    [SQLite.Table("slot")]
	public class Slot: IDataAccessObject, IDataSetter
    {
		[PrimaryKey, Column("slot_id")]
		public int SlotId { get; set; }
		
        [Indexed, Column("boutique_id")]
		public int BoutiqueId { get; set; }
		
		[Column("unlock_coin_cost")]
		public int UnlockCoinCost { get; set; }
		
		[Column("unlock_gem_cost")]
		public int UnlockGemCost { get; set; }

        [Column("unlock_level")]
		public int UnlockLevel  { get; set; }
		
		#region IDataSetter implementation
		
		/// <summary>
		/// Matches on property names, not column names, so SetInt("slot_id", 5) leaves SlotId as it
		/// was. All five columns are integers, which makes this the only setter Slot needs.
		/// </summary>
		public virtual void SetInt (string columnName, int value)
		{
			switch(columnName)
			{
				case "SlotId" : SlotId = value; break;
				case "BoutiqueId" : BoutiqueId = value; break;
				case "UnlockCoinCost" : UnlockCoinCost = value; break;
				case "UnlockGemCost" : UnlockGemCost = value; break;
                case "UnlockLevel": UnlockLevel = value; break;
			}
		}
		
		/// <summary>
		/// Slot has no columns of these types, so these bodies stay empty and exist only to satisfy
		/// IDataSetter.
		/// </summary>
		public virtual void SetFloat (string columnName, float value) {}
		public virtual void SetDouble (string columnName, double value) {}
		public virtual void SetBool (string columnName, bool value) {}
        public virtual void SetString(string columnName, string value) { }
		public virtual void SetDateTime (string columnName, System.DateTime value){}
		public virtual void SetByte (string columnName, byte value){}
		public virtual void SetSByte (string columnName, sbyte value){}	
		public virtual void SetInt16 (string columnName, Int16 value){}	
		public virtual void SetUInt16 (string columnName, UInt16 value){}		
		public virtual void SetUInt32 (string columnName, UInt32 value){}		
		public virtual void SetLong (string columnName, long value){}
		public virtual void SetDecimal (string columnName, decimal value){}	
		public virtual void SetByteArray (string columnName, byte[] value){}

		#endregion
    }

    /// <summary>
    /// Describes one purchasable deal: its type, store SKU, level gates, reward amounts and price.
    /// Image paths are derived from SpecialDealId instead of being read from a column.
    /// </summary>
    [SQLite.Table("special_deal")]
    public class SpecialDeal : IDataAccessObject, IDataSetter
    {
        public const string SeasonalDeal = "seasonal_deal";
        public const string QuestDeal = "quest_deal";

		[PrimaryKey, Column("special_deal_id")]
		public int SpecialDealId { get; set; }

		[Column("deal_name")]
        public string DealName { get; set; }
        
        [Column("deal_type")]
		public string DealType { get; set; }

		[Column("sku")]
		public string Sku { get; set; }

		[Column("min_bundle_level")]
		public int MinBundleLevel { get; set; }

        [Column("trigger_quest_id")]
        public int TriggerQuestId { get; set; }

        /// <summary>
        /// The seasonal window is kept as raw text, and nothing in this class parses or validates
        /// its format.
        /// </summary>
        [Column("seasonal_start_time_str")]
        public string SeasonalStartTimeStr { get; set; }

        [Column("seasonal_end_time_str")]
        public string SeasonalEndTimeStr { get; set; }

        [Column("seasonal_min_level")]
        public int SeasonalMinLevel { get; set; }

        [Column("variable_t")]
		public int VariableT { get; set; }

		[Column("variable_p")]
		public float VariableP { get; set; }

		[Column("variable_n")]
		public int VariableN { get; set; }

		[Column("variable_m")]
		public int VariableM { get; set; }

		[Column("coin_gain")]
		public int CoinGain { get; set; }

		[Column("gem_gain")]
		public int GemGain { get; set; }

		/// <summary>
		/// The price is held as text rather than a number, so it is filled through SetString and
		/// not SetInt.
		/// </summary>
		[Column("USD_cost")]
        public string USDCost { get; set; }
        
        [Column("vip_point")]
        public int VipPoint { get; set; }

        /// <summary>
        /// Built from SpecialDealId alone and has no setter, so it is never filled from a row. For
        /// example, id 42 gives "SpecialDeal/42.png".
        /// </summary>
        public string DealImage
        {
            get
            {
                return string.Format("SpecialDeal/{0}.png", SpecialDealId);
            }
        }

        /// <summary>
        /// Same scheme as DealImage but under an icon folder, so id 42 gives
        /// "SpecialDeal/icon/42.png".
        /// </summary>
        public string Thumbnail
        {
            get
            {
                return string.Format("SpecialDeal/icon/{0}.png", SpecialDealId);
            }
        }

		/// <summary>
		/// Covers only the integer columns. VariableP is a float and the text columns are strings,
		/// so SetInt("VariableP", 3) does nothing; the caller must use the setter that matches the
		/// property's type.
		/// </summary>
		public virtual void SetInt (string columnName, int value)
		{
			switch(columnName)
			{
				case "SpecialDealId" : SpecialDealId = value; break;
				case "MinBundleLevel" : MinBundleLevel = value; break;
                case "TriggerQuestId" : TriggerQuestId = value; break;
				case "SeasonalMinLevel" : SeasonalMinLevel = value; break;
				case "VariableT" : VariableT = value; break;
				case "VariableN" : VariableN = value; break;
				case "VariableM" : VariableM = value; break;
				case "CoinGain" : CoinGain = value; break;
				case "GemGain" : GemGain = value; break;
				case "VipPoint" : VipPoint = value; break;
			}
		}

		/// <summary>
		/// VariableP is the only float column in this class.
		/// </summary>
		public virtual void SetFloat (string columnName, float value)
		{
			switch (columnName) {
			case "VariableP":
				VariableP = value;
				break;
			}
		}

		public virtual void SetDouble (string columnName, double value)
		{
		}

		public virtual void SetBool (string columnName, bool value)
		{
		}

		/// <summary>
		/// Covers every text column, including the seasonal times and USDCost, which are stored as
		/// strings.
		/// </summary>
		public virtual void SetString (string columnName, string value)
		{
			switch (columnName) {
			case "DealName":
				DealName = value;
				break;
			case "DealType":
				DealType = value;
				break;
			case "Sku":
				Sku = value;
				break;
            case "SeasonalStartTimeStr":
                SeasonalStartTimeStr = value;
                break;
            case "SeasonalEndTimeStr":
                SeasonalEndTimeStr = value;
                break;
            case "USDCost":
                USDCost = value;
                break;
			}
		}

		public virtual void SetDateTime (string columnName, System.DateTime value){}
		public virtual void SetByte (string columnName, byte value){}
		public virtual void SetSByte (string columnName, sbyte value){}	
		public virtual void SetInt16 (string columnName, Int16 value){}	
		public virtual void SetUInt16 (string columnName, UInt16 value){}		
		public virtual void SetUInt32 (string columnName, UInt32 value){}		
		public virtual void SetLong (string columnName, long value){}
		public virtual void SetDecimal (string columnName, decimal value){}	
		public virtual void SetByteArray (string columnName, byte[] value){}

        /// <summary>
        /// Adds the resolution folder in front of DealImage, so id 42 gives
        /// "Images/2x/SpecialDeal/42.png".
        /// </summary>
        public string GetDealImage()
        {
            return string.Format("Images/2x/{0}", this.DealImage);
        }

        /// <summary>
        /// Same prefix applied to Thumbnail, giving "Images/2x/SpecialDeal/icon/42.png" for id 42.
        /// </summary>
        public string GetThumbnail()
        {
            return string.Format("Images/2x/{0}", Thumbnail);
        }
    }

    /// <summary>
    /// One row per item inside a deal. ContentDealId links the row to special_deal, and the row
    /// also implements IUnlockableElement, so a deal's contents can be handled as unlockables.
    /// </summary>
    [SQLite.Table("special_deal_content")]
    public class SpecialDealContent : IDataAccessObject, IDataSetter, IUnlockableElement
    {
        
        /// <summary>
        /// Bundle and SpecialDealBundle share the value of SPECIAL_DEAL. All three therefore
        /// compare equal, and turning the value back into a name can yield any one of them.
        /// </summary>
        public enum ContentType
        {
            SPECIAL_DEAL,
            VIP,
            // The names the unlock alerts read for a special deal's (non-VIP) contents.
            Bundle = SPECIAL_DEAL,
            SpecialDealBundle = SPECIAL_DEAL
        }


		/// <summary>
		/// AutoIncrement lets sqlite-net assign the id on insert, so new rows need not set it.
		/// </summary>
		[PrimaryKey, AutoIncrement, Column("special_deal_content_id")]
		public int SpecialDealContentId { get; set; }
		
		/// <summary>
		/// The property name differs from the column special_deal_id, and SetInt expects the
		/// property name "ContentDealId".
		/// </summary>
		[Indexed, Column("special_deal_id")]
        public int ContentDealId { get; set; }

        /// <summary>
        /// This is the raw text from the column, and DealContentType is derived from it in
        /// SetString.
        /// </summary>
        [Column("content_type")]
		public string ContentTypeName { get; set; }

		[Column("unlock_type")]
        public string UnlockType { get; set; }
		
		[Column("unlock_id")]
		public int UnlockId { get; set; }

        [Column("quantity")]
		public int Quantity { get; set; }

		/// <summary>
		/// Not stored. It only changes when SetString receives "ContentTypeName"; a row filled any
		/// other way keeps the enum default of 0, which is SPECIAL_DEAL.
		/// </summary>
		[Ignore]
		public ContentType DealContentType { get; set; }

		/// <summary>
		/// Implemented explicitly because the public UnlockType is the string column. Through the
		/// interface, the same text is converted to UnlockTypeEnum by
		/// UserUnlockItem.GetUnlockTypeEnum.
		/// </summary>
		UnlockTypeEnum IUnlockableElement.UnlockType
		{
			get
			{
				return UserUnlockItem.GetUnlockTypeEnum(UnlockType);
			}
		}

		/// <summary>
		/// Deal contents always report false here and for IsHidden, whatever the row holds.
		/// </summary>
		public bool RequiresPurchaseInDressup
		{
			get
			{
				return false;
			}
		}
		
		public bool IsHidden
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Through the interface this returns the same stored UnlockId column.
		/// </summary>
		int IUnlockableElement.UnlockId
		{
			get
			{
				return UnlockId;
			}
		}

        #region IDataSetter implementation
		
		/// <summary>
		/// Covers the four integer columns. UnlockType and ContentTypeName are text and go through
		/// SetString.
		/// </summary>
		public virtual void SetInt (string columnName, int value)
		{
			switch(columnName)
			{
				case "SpecialDealContentId" : SpecialDealContentId = value; break;
				case "ContentDealId" : ContentDealId = value; break;
				case "UnlockId" : UnlockId = value; break;
                case "Quantity": Quantity = value; break;
			}
		}
		
		public virtual void SetFloat (string columnName, float value) {}
		public virtual void SetDouble (string columnName, double value) {}
		public virtual void SetBool (string columnName, bool value) {}
        /// <summary>
        /// The value must not be null for "ContentTypeName", because Contains is called on it.
        /// </summary>
        public virtual void SetString(string columnName, string value) 
        { 
            switch (columnName)
            {
                case "UnlockType":
                    UnlockType = value;
                    break;
                    
                // Sets the raw name and the derived enum in one step. Contains is case-sensitive,
                // so "vip_pack" gives VIP while "VIP_PACK" gives SPECIAL_DEAL.
                case "ContentTypeName":
                    ContentTypeName = value;
                    if (ContentTypeName.Contains("vip"))
                    {
                        DealContentType = ContentType.VIP;
                    }
                    else 
                    {
                        DealContentType = ContentType.SPECIAL_DEAL;
                    }
                    break;
            }
        }
		public virtual void SetDateTime (string columnName, System.DateTime value){}
		public virtual void SetByte (string columnName, byte value){}
		public virtual void SetSByte (string columnName, sbyte value){}	
		public virtual void SetInt16 (string columnName, Int16 value){}	
		public virtual void SetUInt16 (string columnName, UInt16 value){}		
		public virtual void SetUInt32 (string columnName, UInt32 value){}		
		public virtual void SetLong (string columnName, long value){}
		public virtual void SetDecimal (string columnName, decimal value){}	
		public virtual void SetByteArray (string columnName, byte[] value){}

		#endregion
	}

	/// <summary>
	/// Holds a title, a URL, a browser flag and up to four country strings. The four country
	/// columns are separate properties, each set by name in SetString.
	/// </summary>
	[SQLite.Table("style_group")]
	public class StyleGroup : IDataAccessObject, IDataSetter
	{
		[PrimaryKey, Column("style_group_id")]
		public int StyleGroupId { get; set; }

		[Column("game_browser")]
		public bool GameBrowser { get; set; }

		[Column("title")]
		public string Title { get; set; }

		[Column("url")]
		public string Url { get; set; }
		
		[Column("country1")]
		public string Country1 { get; set; }

		[Column("country2")]
		public string Country2 { get; set; }

		[Column("country3")]
		public string Country3 { get; set; }

		[Column("country4")]
		public string Country4 { get; set; }

		#region IDataSetter implementation

		/// <summary>
		/// StyleGroupId is the only integer column.
		/// </summary>
		public virtual void SetInt (string columnName, int value)
		{
			switch(columnName)
			{
			case "StyleGroupId" : StyleGroupId = value; break;
			}
		}

		public virtual void SetFloat (string columnName, float value) {}
		public virtual void SetDouble (string columnName, double value) {}

		/// <summary>
		/// GameBrowser is the only boolean column, so this is the one class in the file besides
		/// TestAsset whose SetBool does anything.
		/// </summary>
		public virtual void SetBool (string columnName, bool value) {
			switch(columnName)
			{
			case "GameBrowser" : GameBrowser = value; break;
			}
		}
        /// <summary>
        /// Covers the title, the URL and the four country columns, matched by their exact property
        /// names.
        /// </summary>
        public virtual void SetString(string columnName, string value) 
        { 
            switch (columnName)
            {
                case "Title": Title = value; break;
                case "Url": Url = value; break;
                case "Country1": Country1 = value; break;
                case "Country2": Country2 = value; break;
                case "Country3": Country3 = value; break;
                case "Country4": Country4 = value; break;
            }
        }
        public virtual void SetDateTime(string columnName, System.DateTime value) { }
        public virtual void SetByte(string columnName, byte value) { }
        public virtual void SetSByte(string columnName, sbyte value) { }
        public virtual void SetInt16(string columnName, Int16 value) { }
        public virtual void SetUInt16(string columnName, UInt16 value) { }
        public virtual void SetUInt32(string columnName, UInt32 value) { }
        public virtual void SetLong(string columnName, long value) { }
        public virtual void SetDecimal(string columnName, decimal value) { }
        public virtual void SetByteArray(string columnName, byte[] value) { }

		#endregion
	}


	/// <summary>
	/// Attaches a named tag with a score to an object that is identified by the pair ObjectType and
	/// ObjectId. ObjectType and TagName are indexed, so lookups by either one avoid a full scan.
	/// </summary>
	[SQLite.Table("style_tag")]
	public class StyleTag : IDataAccessObject, IDataSetter
	{
		/// <summary>
		/// None is 0 and the rest follow as 1, 2 and 3. ObjectType is stored as text, and this
		/// class does no conversion between it and this enum.
		/// </summary>
		public enum ObjectTypeEnum
		{
			None = 0,
			Character,
			Product,
			Furniture
		}

		[PrimaryKey, Column("style_tag_id")]
		public int StyleTagId { get; set; }

		[Indexed, Column("object_type")]
		public string ObjectType { get; set; }

		[Column("object_id")]
		public int ObjectId { get; set; }

		[Indexed, Column("tag_name")]
		public string TagName { get; set; }

		[Column("score")]
		public int Score { get; set; }

		#region IDataSetter implementation

		/// <summary>
		/// Covers the id, ObjectId and Score. ObjectType and TagName are text and go through
		/// SetString.
		/// </summary>
		public virtual void SetInt (string columnName, int value)
		{
			switch(columnName)
			{
			case "StyleTagId" : StyleTagId = value; break;
			case "ObjectId" : ObjectId = value; break;
			case "Score" : Score = value; break;
			}
		}

		public virtual void SetFloat (string columnName, float value) {}
		public virtual void SetDouble (string columnName, double value) {}
		public virtual void SetBool (string columnName, bool value) {}
        public virtual void SetString(string columnName, string value) 
        { 
            switch (columnName)
            {
                case "ObjectType": ObjectType = value; break;
                case "TagName": TagName = value; break;
            }
        }
        public virtual void SetDateTime(string columnName, System.DateTime value) { }
        public virtual void SetByte(string columnName, byte value) { }
        public virtual void SetSByte(string columnName, sbyte value) { }
        public virtual void SetInt16(string columnName, Int16 value) { }
        public virtual void SetUInt16(string columnName, UInt16 value) { }
        public virtual void SetUInt32(string columnName, UInt32 value) { }
        public virtual void SetLong(string columnName, long value) { }
        public virtual void SetDecimal(string columnName, decimal value) { }
        public virtual void SetByteArray(string columnName, byte[] value) { }

		#endregion
	}

	/// <summary>
	/// A task inside a quest. Its kind is stored as text in TaskType and compared with the string
	/// codes below, and PrereqTaskId links it to another task.
	/// </summary>
	[SQLite.Table("task")]
	public class Task : IDataAccessObject, IDataSetter
	{
		/// <summary>
		/// Each code is the text form of the TaskTypeEnum member with the same name; for example,
		/// CleanUp is "5" and TaskTypeEnum.CleanUp is 5. GetTaskTypeIntValue depends on the two
		/// staying in step.
		/// </summary>
		public const string DressupBrand = "6";
		public const string StockProductBrand = "1";
		public const string DesignProductBrand = "10";
		public const string StockProductCategory = "2";
		public const string DressupCategory = "7";
		public const string DesignProductCategory = "11";
		public const string WearLookItemCategory = "18";
		public const string PlaceFurnitureManufacturer = "3";
		public const string PlaceFurnitureType = "4";
		public const string Text = "9";
		public const string Give = "8";
		public const string EnterContest = "12";
		public const string GetContestReward = "13";
		public const string GetContestTopResult = "14";
		public const string VoteContest = "33";
		public const string AssistShopper = "34";
		public const string Snapshot = "35";
		public const string CleanUp = "5";
		public const string DressMannequin = "15";
		public const string UnlockBoutique = "16";
		public const string WearLookItem = "17";
		public const string DressupTag = "30";
		public const string StockProductTag = "31";
		public const string PlaceFurnitureTag = "32";
		public const string BeatDailySalesRecord = "19";
		public const string ReachLevel = "20";
        public const string ExpandBoutique = "21";

		/// <summary>
		/// Values are set explicitly and are not in numeric order. 22 to 29 are unused, and no
		/// member is 0.
		/// </summary>
		public enum TaskTypeEnum
		{
			StockProductBrand = 1,
			StockProductCategory = 2,
			PlaceFurnitureManufacturer = 3,
			PlaceFurnitureType = 4,
			CleanUp = 5,
			DressupBrand = 6,
			DressupCategory = 7,
			Give = 8,
			Text = 9,
			DesignProductBrand = 10,
			DesignProductCategory = 11,
			EnterContest = 12,
			GetContestReward = 13,
			GetContestTopResult = 14,
			DressMannequin = 15,
			UnlockBoutique = 16,
			WearLookItem = 17,
			WearLookItemCategory = 18,
			DressupTag = 30,
			StockProductTag = 31,
			PlaceFurnitureTag = 32,
			BeatDailySalesRecord = 19,
			ReachLevel = 20,
			VoteContest = 33,
			AssistShopper = 34,
			Snapshot = 35,
            ExpandBoutique = 21
		}

		[PrimaryKey, Column("task_id")]
		public int TaskId { get; set; }

		[Column("code")]
		public string Code { get; set; }

		[Indexed, Column("quest_id")]
		public int QuestId { get; set; }

		[Indexed, Column("prereq_task_id")]
		public int PrereqTaskId { get; set; }

		/// <summary>
		/// Stored as the text codes above, and both GetTaskTypeIntValue and HasBoutiqueFilter work
		/// on this text.
		/// </summary>
		[Indexed, Column("task_type")]
		public string TaskType { get; set; }

		[Column("variable_c")]
		public int VariableC { get; set; }

		[Column("variable_d")]
		public int VariableD { get; set; }

		[Column("variable_x")]
		public int VariableX { get; set; }

		[Column("variable_y")]
		public int VariableY { get; set; }

		[Column("variable_y_string")]
		public string VariableYString { get; set; }

		[Column("variable_s")]
		public string VariableS { get; set; }

		[Column("variable_n")]
		public int VariableN { get; set; }

		[Column("variable_z")]
		public int VariableZ { get; set; }

		[Column("skip_cost_gem")]
		public int SkipCostGem { get; set; }

		[Column("description")]
		public string Description { get; set; }

		/// <summary>
		/// Walks the codes with exact, case-sensitive string equality and returns the matching enum
		/// value as an int. "31" gives 31, while "05", " 5", an unknown code or null fall through
		/// to 0, which no TaskTypeEnum member uses.
		/// </summary>
		public int GetTaskTypeIntValue()
		{
			if (TaskType == StockProductBrand) {
				return (int)TaskTypeEnum.StockProductBrand;
			} 
			else if (TaskType == StockProductCategory) {
				return (int)TaskTypeEnum.StockProductCategory;
			}
			else if (TaskType == PlaceFurnitureManufacturer) {
				return (int)TaskTypeEnum.PlaceFurnitureManufacturer;
			}
			else if (TaskType == PlaceFurnitureType) {
				return (int)TaskTypeEnum.PlaceFurnitureType;
			}
			else if (TaskType == CleanUp) {
				return (int)TaskTypeEnum.CleanUp;
			}
			else if (TaskType == DressupBrand) {
				return (int)TaskTypeEnum.DressupBrand;
			}
			else if (TaskType == DressupCategory) {
				return (int)TaskTypeEnum.DressupCategory;
			}
			else if (TaskType == Give) {
				return (int)TaskTypeEnum.Give;
			}
			else if (TaskType == Text) {
				return (int)TaskTypeEnum.Text;
			}
			else if (TaskType == DesignProductBrand) {
				return (int)TaskTypeEnum.DesignProductBrand;
			}
			else if (TaskType == DesignProductCategory) {
				return (int)TaskTypeEnum.DesignProductCategory;
			}
			else if (TaskType == EnterContest) {
				return (int)TaskTypeEnum.EnterContest;
			}
			else if (TaskType == GetContestReward) {
				return (int)TaskTypeEnum.GetContestReward;
			}
			else if (TaskType == GetContestTopResult) {
				return (int)TaskTypeEnum.GetContestTopResult;
			}
			else if (TaskType == DressMannequin) {
				return (int)TaskTypeEnum.DressMannequin;
			}
			else if (TaskType == UnlockBoutique) {
				return (int)TaskTypeEnum.UnlockBoutique;
			}
			else if (TaskType == WearLookItem) {
				return (int)TaskTypeEnum.WearLookItem;
			}
			else if (TaskType == WearLookItemCategory) {
				return (int)TaskTypeEnum.WearLookItemCategory;
			}
			else if (TaskType == BeatDailySalesRecord) {
				return (int)TaskTypeEnum.BeatDailySalesRecord;
			}
			else if (TaskType == ReachLevel) {
				return (int)TaskTypeEnum.ReachLevel;
			}
            else if (TaskType == ExpandBoutique)
            {
                return (int)TaskTypeEnum.ExpandBoutique;
            }
			else if (TaskType == DressupTag) {
				return (int)TaskTypeEnum.DressupTag;
			}
			else if (TaskType == StockProductTag) {
				return (int)TaskTypeEnum.StockProductTag;
			}
			else if (TaskType == PlaceFurnitureTag) {
				return (int)TaskTypeEnum.PlaceFurnitureTag;
			}
			else if (TaskType == VoteContest) {
				return (int)TaskTypeEnum.VoteContest;
			}
			else if (TaskType == AssistShopper) {
				return (int)TaskTypeEnum.AssistShopper;
			}
			else if (TaskType == Snapshot) {
				return (int)TaskTypeEnum.Snapshot;
			}

			return 0;
		}

        /// <summary>
        /// True for eleven codes: stocking by brand, category or tag, placing furniture by type,
        /// manufacturer or tag, CleanUp, DressMannequin, AssistShopper, Snapshot and
        /// ExpandBoutique. For example, "31" gives true and "30" gives false, and so do unmatched
        /// codes and null, which give false.
        /// </summary>
        public bool HasBoutiqueFilter
        {
            get
            {
                return TaskType == StockProductBrand ||
						TaskType == StockProductCategory ||
						TaskType == PlaceFurnitureType ||
						TaskType == PlaceFurnitureManufacturer ||
						TaskType == CleanUp ||
						TaskType == DressMannequin ||
						TaskType == StockProductTag ||
						TaskType == AssistShopper ||
						TaskType == Snapshot ||
                        TaskType == ExpandBoutique ||
						TaskType == PlaceFurnitureTag;
            }
        }

		/// <summary>
		/// Covers every integer column. TaskType is text, so it is set in SetString and not here.
		/// </summary>
		public virtual void SetInt (string columnName, int value)
		{
			switch(columnName)
			{
			case "TaskId" : TaskId = value; break;
			case "QuestId" : QuestId = value; break;
			case "PrereqTaskId" : PrereqTaskId = value; break;
			case "VariableC" : VariableC = value; break;
			case "VariableD" : VariableD = value; break;
			case "VariableX" : VariableX = value; break;
			case "VariableY" : VariableY = value; break;
			case "VariableN" : VariableN = value; break;
			case "VariableZ" : VariableZ = value; break;
			case "SkipCostGem" : SkipCostGem = value; break;
			}
		}

		public virtual void SetFloat (string columnName, float value) {}
		public virtual void SetDouble (string columnName, double value) {}
		public virtual void SetBool (string columnName, bool value) {}

		/// <summary>
		/// TaskType must be set here before GetTaskTypeIntValue or HasBoutiqueFilter can give a
		/// match.
		/// </summary>
		public virtual void SetString (string columnName, string value)
		{
			switch (columnName) {
			case "Code":
				Code = value;
				break;
			case "TaskType":
				TaskType = value;
				break;
			case "VariableYString":
				VariableYString = value;
				break;
			case "VariableS":
				VariableS = value;
				break;
			case "Description":
				Description = value;
				break;
			}
		}

		/// <summary>
		/// Task has no columns of these types, so the remaining setters leave the row unchanged.
		/// </summary>
		public virtual void SetDateTime (string columnName, System.DateTime value)
		{
		}

		public virtual void SetByte (string columnName, byte value)
		{
		}

		public virtual void SetSByte (string columnName, sbyte value)
		{
		}

		public virtual void SetInt16 (string columnName, Int16 value)
		{
		}

		public virtual void SetUInt16 (string columnName, UInt16 value)
		{
		}

		public virtual void SetUInt32 (string columnName, UInt32 value)
		{
		}

		public virtual void SetLong (string columnName, long value)
		{
		}

		public virtual void SetDecimal (string columnName, decimal value)
		{
		}

		public virtual void SetByteArray (string columnName, byte[] value)
		{
		}
	}

	/// <summary>
	/// Wraps one item id as both a dressup object and an unlockable element. Only the id, the item
	/// id, the asset type and the hidden flag come from the row; most other members return fixed
	/// values.
	/// </summary>
	[SQLite.Table("test_asset")]
	public class TestAsset : IDataAccessObject, IDataSetter, IDressupObject, IUnlockableElement
	{
		/// <summary>
		/// The auto-assigned id also serves as SortId, so ordering follows the order the ids were
		/// assigned.
		/// </summary>
		[PrimaryKey, AutoIncrement, Column("test_asset_id")]
		public int TestAssetId { get; set; }

		[Indexed, Column("item_id")]
		public int ItemId { get; set; }

		[Column("asset_type")]
		public string AssetType { get; set; }

		/// <summary>
		/// Stored in the table here, unlike SpecialDealContent, whose IsHidden is always false.
		/// </summary>
		[Column("is_hidden")]
		public bool IsHidden { get; set; }

		/// <summary>
		/// Ignored by sqlite-net and never set by any setter, so it starts false and only changes
		/// when a caller assigns it.
		/// </summary>
		[Ignore]
		public bool IsShowingInfo { get; set; }

		/// <summary>
		/// Fixed values for members the table has no column for: 0 for ids and levels, and empty
		/// strings for the name and thumbnail.
		/// </summary>
		public int GetQuestEventId()
		{
			return 0;
		}

		public string GetThumbnail()
		{
			return string.Empty;
		}

		public int GetMinVipLevel()
		{
			return 0;
		}

		/// <summary>
		/// Returns 1 rather than 0, so the asset counts as available from the first level.
		/// </summary>
		public int GetUnlockLevel()
		{
			return 1;
		}

		public bool IsProduct()
		{
			return false;
		}

		public string GetName()
		{
			return string.Empty;
		}

		/// <summary>
		/// Always reports true, so a caller will not wait on a download for a test asset.
		/// </summary>
		public bool IsObjectDownloaded
		{
			get
			{
				return true;
			}
		}

		public int GetItemId()
		{
			return ItemId;
		}

		public int GetProductId()
		{
			return 0;
		}

		public int GetUnlockQuestId()
		{
			return 0;
		}

		#region IDataSetter implementation

		/// <summary>
		/// Only the two id columns are integers.
		/// </summary>
		public virtual void SetInt (string columnName, int value)
		{
			switch(columnName)
			{
			case "TestAssetId" : TestAssetId = value; break;
			case "ItemId" : ItemId = value; break;
			}
		}

		public virtual void SetFloat (string columnName, float value) {}
		public virtual void SetDouble (string columnName, double value) {}

		/// <summary>
		/// IsHidden is the only boolean column.
		/// </summary>
		public virtual void SetBool (string columnName, bool value) {
			switch(columnName)
			{
			case "IsHidden" : IsHidden = value; break;
			}
		}
        /// <summary>
        /// AssetType is the only text column.
        /// </summary>
        public virtual void SetString(string columnName, string value) 
        { 
            switch (columnName)
            {
                case "AssetType": AssetType = value; break;
            }
        }
        public virtual void SetDateTime(string columnName, System.DateTime value) { }
        public virtual void SetByte(string columnName, byte value) { }
        public virtual void SetSByte(string columnName, sbyte value) { }
        public virtual void SetInt16(string columnName, Int16 value) { }
        public virtual void SetUInt16(string columnName, UInt16 value) { }
        public virtual void SetUInt32(string columnName, UInt32 value) { }
        public virtual void SetLong(string columnName, long value) { }
        public virtual void SetDecimal(string columnName, decimal value) { }
        public virtual void SetByteArray(string columnName, byte[] value) { }

		#endregion

		/// <summary>
		/// The unlock is always of kind Item, and its id is ItemId, so unlocking a test asset means
		/// unlocking the item it wraps.
		/// </summary>
		public UnlockTypeEnum UnlockType
		{
			get
			{
				return UnlockTypeEnum.Item;
			}
		}

		public int UnlockId
		{
			get
			{
				return ItemId;
			}
		}

		public bool RequiresPurchaseInDressup
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Order follows TestAssetId; see the AutoIncrement key above.
		/// </summary>
		public int SortId
		{
			get
			{
				return TestAssetId;
			}
		}

        /// <summary>
        /// No color or feature tags are kept for test assets, so all nine ids read 0.
        /// </summary>
        public int ColorTagId1 { get { return 0; } }
        public int ColorTagId2 { get { return 0; } }
        public int ColorTagId3 { get { return 0; } }

        public int FeatureTagId1 { get { return 0; } }
        public int FeatureTagId2 { get { return 0; } }
        public int FeatureTagId3 { get { return 0; } }
        public int FeatureTagId4 { get { return 0; } }
        public int FeatureTagId5 { get { return 0; } }
        public int FeatureTagId6 { get { return 0; } }

		/// <summary>
		/// DateTime.MinValue is returned as the daily-limited date, since the table has no such
		/// column.
		/// </summary>
		public DateTime GetDailyLimitedDate ()
		{
			return DateTime.MinValue;
		}
	}
}
