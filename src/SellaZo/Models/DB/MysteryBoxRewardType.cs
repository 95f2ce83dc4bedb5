/*
 * Represents a row of mystery_box_reward_type, a named reward kind with a weight, and converts
 * between its stored name and MysteryBoxTypeEnum. GetRewardTypeName turns an enum value into one
 * of the lowercase string constants, and RewardType reads Name back into the enum, so the fourteen
 * listed values round-trip. Rows are filled through IDataSetter by property name: the id and
 * Weight via SetInt, and Name via SetString.
 */
using System;
using System.Linq;
using SQLite;
using EvdaFen.Data;
using System.ComponentModel;
using SellaZo.Services;

namespace SellaZo.Models.DB
{
	[Table("mystery_box_reward_type")]
	public class MysteryBoxRewardType : IDataAccessObject, IDataSetter, INotifyPropertyChanged
	{
		int _MysteryBoxRewardTypeId;
		
		/// <summary>
		/// The names are lowercase because RewardType lowercases Name before matching, so a stored
		/// "LowCash" and "lowcash" both map to MysteryBoxTypeEnum.LowCash.
		/// </summary>
		public const string NotSpecified = "none"; 
		public const string Item = "item"; 
		public const string Furniture = "furniture"; 
		public const string LowCash = "lowcash"; 
		public const string MediumCash = "mediumcash"; 
		public const string HighCash = "highcash"; 
		public const string LowGem = "lowgem"; 
		public const string HighGem = "highgem"; 
		public const string Ticket = "ticket"; 
		public const string XP = "xp";
		public const string Wallpaper = "wallpaper";
		public const string FloorTile = "floor_tile";
		public const string Pose = "pose";
		public const string Expression = "expression";
		
		[PrimaryKey, AutoIncrement, Column("mystery_box_reward_type_id")]
		public int MysteryBoxRewardTypeId 
		{ 
			get
			{
				return _MysteryBoxRewardTypeId;
			}
			set
			{
				// Assigning the same id returns early; a different value simply replaces the
				// backing field.
				if (_MysteryBoxRewardTypeId == value)
					return;
				
				_MysteryBoxRewardTypeId = value;
			}
			
		}
		[Column("name")]
		public string Name { get; set; }
		[Column("weight")]
		public int Weight { get; set; }
		
		public static string GetRewardTypeName(MysteryBoxTypeEnum rewardType)
		{
			// Enum values without a case here fall to default and come back as "none". That is the
			// same string MysteryBoxTypeEnum.None gives, so the two cannot be told apart
			// afterwards.
			switch (rewardType) 
			{
			
				case MysteryBoxTypeEnum.None :
					return NotSpecified;
				case MysteryBoxTypeEnum.Item :
					return Item;
				case MysteryBoxTypeEnum.Furniture :
					return Furniture;
				case MysteryBoxTypeEnum.Wallpaper :
					return Wallpaper;
				case MysteryBoxTypeEnum.FloorTile :
					return FloorTile;
				case MysteryBoxTypeEnum.Pose :
					return Pose;
				case MysteryBoxTypeEnum.LowCash :
					return LowCash;
				case MysteryBoxTypeEnum.MediumCash :
					return MediumCash;
				case MysteryBoxTypeEnum.HighCash :
					return HighCash;
				case MysteryBoxTypeEnum.LowGem :
					return LowGem;
				case MysteryBoxTypeEnum.HighGem :
					return HighGem;
				case MysteryBoxTypeEnum.Ticket :
					return Ticket;
				case MysteryBoxTypeEnum.XP :
					return XP;
				case MysteryBoxTypeEnum.Expression :
					return Expression;
				default :
					return NotSpecified;
			}
		}
		
		public MysteryBoxTypeEnum RewardType 
		{
			get 
			{
				// Name must be set before this is read, because ToLower on a null Name throws
				// NullReferenceException.
				switch(Name.ToLower())
				{
					case NotSpecified : 
						return MysteryBoxTypeEnum.None; 
					case Item : 
						return MysteryBoxTypeEnum.Item; 
					case Furniture : 
						return MysteryBoxTypeEnum.Furniture; 
					case Wallpaper : 
						return MysteryBoxTypeEnum.Wallpaper; 
					case FloorTile : 
						return MysteryBoxTypeEnum.FloorTile; 
					case Pose : 
						return MysteryBoxTypeEnum.Pose; 
					case LowCash : 
						return MysteryBoxTypeEnum.LowCash; 
					case MediumCash : 
						return MysteryBoxTypeEnum.MediumCash; 
					case HighCash : 
						return MysteryBoxTypeEnum.HighCash; 
					case LowGem : 
						return MysteryBoxTypeEnum.LowGem; 
					case HighGem : 
						return MysteryBoxTypeEnum.HighGem; 
					case Ticket : 
						return MysteryBoxTypeEnum.Ticket; 
					case XP :
						return MysteryBoxTypeEnum.XP;
					case Expression :
						return MysteryBoxTypeEnum.Expression;
				
				}
				
				// Reached only when the lowercased name matches no constant. It logs the row id
				// and falls back to None, while a name of "none" returns None without a warning.
				UnityEngine.Debug.LogWarning("Cannot specify type from MysteryBox: " + MysteryBoxRewardTypeId);
				return MysteryBoxTypeEnum.None;
			}
		}
		
		#region IDataSetter Implementation
		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName) {
			case "MysteryBoxRewardTypeId":
				// Writes the backing field directly rather than going through the property setter.
				_MysteryBoxRewardTypeId = value;
				break; 
			case "Weight":
				Weight = value;
				break;
			}
		}
		
		public virtual void SetFloat(string columnName, float value) { }
		
		public virtual void SetDouble(string columnName, double value) { }
		public virtual void SetBool(string columnName, bool value) { }
		
		public virtual void SetString(string columnName, string value)
		{
			switch (columnName) {
			case "Name":
				Name = value;
				break; 
			}
		}
		
		public virtual void SetDateTime(string columnName, DateTime value) { }
		
		public virtual void SetByte(string columnName, byte value) { }
		
		public virtual void SetSByte(string columnName, sbyte value) { }
		
		public virtual void SetInt16(string columnName, short value) { }
		
		public virtual void SetUInt16(string columnName, ushort value) { }
		
		public virtual void SetUInt32(string columnName, uint value) { }
		
		public virtual void SetLong(string columnName, long value) { }
		
		public virtual void SetDecimal(string columnName, decimal value) { }
		
		public virtual void SetByteArray(string columnName, byte[] value) { }		
		#endregion

		#region INotifyPropertyChanged implementation

		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
	}   
}
