/*
 * Holds one furniture record as a row of the user_furniture table, with counts, position,
 * rotation, attachment and texture tiling values. Each stored property has a backing field. Its
 * setter returns early when the value is unchanged and otherwise calls RaisePropertyChanged with
 * the property name, except the key setter, which only stores. The Set* methods are a second way
 * in, used to load values by property name. They write the backing fields directly, so loading
 * never reaches RaisePropertyChanged. Furniture, Product and CharacterQueue are marked Ignore, so
 * they are not columns and no Set* method fills them.
 */
namespace SellaZo.Models.DB
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;

	using EvdaFen.Data;

	using SQLite;

	[Table("user_furniture")]
	public class UserFurniture : IDataAccessObject, IDataSetter, INotifyPropertyChanged
	{
		#region Entity Properties

		/// <summary>
		/// Key assigned by SQLite on insert because of AutoIncrement. Unlike the other column
		/// setters, its setter stores the value without calling RaisePropertyChanged.
		/// </summary>
		int _UserFurnitureId;
		[PrimaryKey]
		[AutoIncrement]
		[Column("user_furniture_id")]
		public int UserFurnitureId
		{
			get { return _UserFurnitureId; }
			set
			{
				if (_UserFurnitureId == value)
				{
					return;
				}

				_UserFurnitureId = value;
			}
		}

		int _FurnitureId;
		/// <summary>
		/// Indexed, as are ProductId, FurnitureColorId and UserBoutiqueId, so SQLite keeps an index
		/// for lookups on this column.
		/// </summary>
		[Indexed]
		[Column("furniture_id")]
		public int FurnitureId
		{
			get { return _FurnitureId; }
			set
			{
				if (_FurnitureId == value)
				{
					return;
				}

				_FurnitureId = value;
				// The call comes after the field is written, so a handler that reads FurnitureId
				// sees the new value.
				this.RaisePropertyChanged("FurnitureId", PropertyChanged);
			}
		}

		int _ProductId;
		[Indexed]
		[Column("product_id")]
		public int ProductId
		{
			get { return _ProductId; }
			set
			{
				if (_ProductId == value)
				{
					return;
				}

				_ProductId = value;
				this.RaisePropertyChanged("ProductId", PropertyChanged);
			}
		}

		int _FurnitureColorId;
		[Indexed]
		[Column("furniture_color_id")]
		public int FurnitureColorId
		{
			get { return _FurnitureColorId; }
			set
			{
				if (_FurnitureColorId == value)
				{
					return;
				}

				_FurnitureColorId = value;
				this.RaisePropertyChanged("FurnitureColorId", PropertyChanged);
			}
		}

		/// <summary>
		/// Any int is stored; neither this setter nor SetInt checks a range.
		/// </summary>
		int _Quantity;
		[Column("quantity")]
		public int Quantity
		{
			get { return _Quantity; }
			set
			{
				if (_Quantity == value)
				{
					return;
				}

				_Quantity = value;
				this.RaisePropertyChanged("Quantity", PropertyChanged);
			}
		}

		int _MaxQuantity;
		[Column("max_quantity")]
		public int MaxQuantity
		{
			get { return _MaxQuantity; }
			set
			{
				if (_MaxQuantity == value)
				{
					return;
				}

				_MaxQuantity = value;
				this.RaisePropertyChanged("MaxQuantity", PropertyChanged);
			}
		}

		int _OfflineCoinGain;
		[Column("offline_coin_gain")]
		public int OfflineCoinGain
		{
			get { return _OfflineCoinGain; }
			set
			{
				if (_OfflineCoinGain == value)
				{
					return;
				}

				_OfflineCoinGain = value;
				this.RaisePropertyChanged("OfflineCoinGain", PropertyChanged);
			}
		}

		/// <summary>
		/// The setter compares floats with ==, so even a change of one float step counts as a
		/// change and raises PropertyChanged.
		/// </summary>
		float _NextCleanUpTime;
		[Column("next_clean_up_time")]
		public float NextCleanUpTime
		{
			get { return _NextCleanUpTime; }
			set
			{
				if (_NextCleanUpTime == value)
				{
					return;
				}

				_NextCleanUpTime = value;
				this.RaisePropertyChanged("NextCleanUpTime", PropertyChanged);
			}
		}

		float _PositionX;
		[Column("position_x")]
		public float PositionX
		{
			get { return _PositionX; }
			set
			{
				if (_PositionX == value)
				{
					return;
				}

				_PositionX = value;
				this.RaisePropertyChanged("PositionX", PropertyChanged);
			}
		}

		float _PositionY;
		[Column("position_y")]
		public float PositionY
		{
			get { return _PositionY; }
			set
			{
				if (_PositionY == value)
				{
					return;
				}

				_PositionY = value;
				this.RaisePropertyChanged("PositionY", PropertyChanged);
			}
		}

		float _PositionZ;
		[Column("position_z")]
		public float PositionZ
		{
			get { return _PositionZ; }
			set
			{
				if (_PositionZ == value)
				{
					return;
				}

				_PositionZ = value;
				this.RaisePropertyChanged("PositionZ", PropertyChanged);
			}
		}

		/// <summary>
		/// Stored as an int, unlike the float positions, so it loads through SetInt and not
		/// SetFloat.
		/// </summary>
		int _RotationY;
		[Column("rotation_y")]
		public int RotationY
		{
			get { return _RotationY; }
			set
			{
				if (_RotationY == value)
				{
					return;
				}

				_RotationY = value;
				this.RaisePropertyChanged("RotationY", PropertyChanged);
			}
		}

		/// <summary>
		/// Loaded through SetInt, while IsWallAttachedTo below is loaded through SetBool.
		/// </summary>
		int _AttachedToId;
		[Column("attached_to_id")]
		public int AttachedToId
		{
			get { return _AttachedToId; }
			set
			{
				if (_AttachedToId == value)
				{
					return;
				}

				_AttachedToId = value;
				this.RaisePropertyChanged("AttachedToId", PropertyChanged);
			}
		}

		bool _IsWallAttachedTo;
		[Column("is_wall_attached_to")]
		public bool IsWallAttachedTo
		{
			get { return _IsWallAttachedTo; }
			set
			{
				if (_IsWallAttachedTo == value)
				{
					return;
				}

				_IsWallAttachedTo = value;
				this.RaisePropertyChanged("IsWallAttachedTo", PropertyChanged);
			}
		}

		/// <summary>
		/// The four tiling and offset values are stored as separate float columns and load through
		/// SetFloat with map numbers 4 to 7.
		/// </summary>
		float _TextureTilingAndOffsetX;
		[Column("texture_tiling_and_offset_x")]
		public float TextureTilingAndOffsetX
		{
			get { return _TextureTilingAndOffsetX; }
			set
			{
				if (_TextureTilingAndOffsetX == value)
				{
					return;
				}

				_TextureTilingAndOffsetX = value;
				this.RaisePropertyChanged("TextureTilingAndOffsetX", PropertyChanged);
			}
		}

		float _TextureTilingAndOffsetY;
		[Column("texture_tiling_and_offset_y")]
		public float TextureTilingAndOffsetY
		{
			get { return _TextureTilingAndOffsetY; }
			set
			{
				if (_TextureTilingAndOffsetY == value)
				{
					return;
				}

				_TextureTilingAndOffsetY = value;
				this.RaisePropertyChanged("TextureTilingAndOffsetY", PropertyChanged);
			}
		}

		float _TextureTilingAndOffsetZ;
		[Column("texture_tiling_and_offset_z")]
		public float TextureTilingAndOffsetZ
		{
			get { return _TextureTilingAndOffsetZ; }
			set
			{
				if (_TextureTilingAndOffsetZ == value)
				{
					return;
				}

				_TextureTilingAndOffsetZ = value;
				this.RaisePropertyChanged("TextureTilingAndOffsetZ", PropertyChanged);
			}
		}

		float _TextureTilingAndOffsetW;
		[Column("texture_tiling_and_offset_w")]
		public float TextureTilingAndOffsetW
		{
			get { return _TextureTilingAndOffsetW; }
			set
			{
				if (_TextureTilingAndOffsetW == value)
				{
					return;
				}

				_TextureTilingAndOffsetW = value;
				this.RaisePropertyChanged("TextureTilingAndOffsetW", PropertyChanged);
			}
		}

		int _UserBoutiqueId;
		[Indexed]
		[Column("user_boutique_id")]
		public int UserBoutiqueId
		{
			get { return _UserBoutiqueId; }
			set
			{
				if (_UserBoutiqueId == value)
				{
					return;
				}

				_UserBoutiqueId = value;
				this.RaisePropertyChanged("UserBoutiqueId", PropertyChanged);
			}
		}

		/// <summary>
		/// Not a column. Neither the table mapping nor any Set* method fills it, so it stays null
		/// until other code assigns it.
		/// </summary>
		[Ignore]
		public Furniture Furniture { get; set; }

		[Ignore]
		public Product Product { get; set; }

		/// <summary>
		/// Created on first read and kept for the life of this object. It has no setter and is
		/// never stored, so every read on one instance returns the same queue.
		/// </summary>
		private CharacterQueue<CharacterAIModel> _characterQueue;
		[Ignore]
		public CharacterQueue<CharacterAIModel> CharacterQueue
		{
			get
			{
				if (_characterQueue == null)
				{
					_characterQueue = new CharacterQueue<CharacterAIModel>();
				}
				return _characterQueue;
			}
		}
	    #endregion

		#region Raises Event
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region Column Maps

		/// <summary>
		/// Static, so each map is built once and shared by every UserFurniture. Each maps a
		/// property name to the case number used in the matching switch.
		/// </summary>
		private static Dictionary<string, int> _intColumns;
		private static Dictionary<string, int> _floatColumns;

		public UserFurniture()
		{
		}

		/// <summary>
		/// Loads an int by property name, not by the snake_case column name. For example,
		/// SetInt("Quantity", 3) finds 4 in the map and sets _Quantity to 3, while
		/// SetInt("quantity", 3) matches no key and does nothing. Writing the field directly skips
		/// both the unchanged-value check and RaisePropertyChanged.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			if (columnName == null)
			{
				return;
			}

			// Built on the first call with a non-null name. Each number here must match a case
			// label below, or a name would set the wrong field.
			if (_intColumns == null)
			{
				_intColumns = new Dictionary<string, int>(10);
				_intColumns.Add("UserFurnitureId", 0);
				_intColumns.Add("FurnitureId", 1);
				_intColumns.Add("ProductId", 2);
				_intColumns.Add("FurnitureColorId", 3);
				_intColumns.Add("Quantity", 4);
				_intColumns.Add("MaxQuantity", 5);
				_intColumns.Add("OfflineCoinGain", 6);
				_intColumns.Add("RotationY", 7);
				_intColumns.Add("AttachedToId", 8);
				_intColumns.Add("UserBoutiqueId", 9);
			}

			int column;
			// An unknown name finds no entry, and the call ends with no change.
			if (_intColumns.TryGetValue(columnName, out column))
			{
				switch (column)
				{
					case 0:
						_UserFurnitureId = value;
						break;
					case 1:
						_FurnitureId = value;
						break;
					case 2:
						_ProductId = value;
						break;
					case 3:
						_FurnitureColorId = value;
						break;
					case 4:
						_Quantity = value;
						break;
					case 5:
						_MaxQuantity = value;
						break;
					case 6:
						_OfflineCoinGain = value;
						break;
					case 7:
						_RotationY = value;
						break;
					case 8:
						_AttachedToId = value;
						break;
					case 9:
						_UserBoutiqueId = value;
						break;
				}
			}
		}

		/// <summary>
		/// Works like SetInt over the eight float columns. For example, SetFloat("PositionY", 1.5f)
		/// maps to 2 and sets _PositionY to 1.5, with no notification.
		/// </summary>
		public virtual void SetFloat(string columnName, float value)
		{
			if (columnName == null)
			{
				return;
			}

			if (_floatColumns == null)
			{
				_floatColumns = new Dictionary<string, int>(8);
				_floatColumns.Add("NextCleanUpTime", 0);
				_floatColumns.Add("PositionX", 1);
				_floatColumns.Add("PositionY", 2);
				_floatColumns.Add("PositionZ", 3);
				_floatColumns.Add("TextureTilingAndOffsetX", 4);
				_floatColumns.Add("TextureTilingAndOffsetY", 5);
				_floatColumns.Add("TextureTilingAndOffsetZ", 6);
				_floatColumns.Add("TextureTilingAndOffsetW", 7);
			}

			int column;
			if (_floatColumns.TryGetValue(columnName, out column))
			{
				switch (column)
				{
					case 0:
						_NextCleanUpTime = value;
						break;
					case 1:
						_PositionX = value;
						break;
					case 2:
						_PositionY = value;
						break;
					case 3:
						_PositionZ = value;
						break;
					case 4:
						_TextureTilingAndOffsetX = value;
						break;
					case 5:
						_TextureTilingAndOffsetY = value;
						break;
					case 6:
						_TextureTilingAndOffsetZ = value;
						break;
					case 7:
						_TextureTilingAndOffsetW = value;
						break;
				}
			}
		}

		/// <summary>
		/// No column of this table is a double, so the call is ignored. The same holds for every
		/// empty Set* method after SetBool.
		/// </summary>
		public virtual void SetDouble(string columnName, double value)
		{
		}

		/// <summary>
		/// IsWallAttachedTo is the only bool column, so a plain switch stands in for a map. Other
		/// names are ignored, and the field is written without notification.
		/// </summary>
		public virtual void SetBool(string columnName, bool value)
		{
			if (columnName == null)
			{
				return;
			}

			switch (columnName)
			{
				case "IsWallAttachedTo":
					_IsWallAttachedTo = value;
					break;
			}
		}

		public virtual void SetString(string columnName, string value)
		{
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
	}
}
