/*
 * Holds one row of the user_boutique table for the SQLite layer. The SQLite attributes map each
 * property to a snake_case column. The IDataSetter methods let a loader fill fields by property
 * name without going through the property setters. Values written through SetInt or SetString
 * therefore raise no PropertyChanged. The public setters raise it only when the value actually
 * differs, and the primary key setter never raises it.
 */
using System;
using System.ComponentModel;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
	[global::SQLite.Table("user_boutique")]
	public class UserBoutique : IDataAccessObject, global::SQLite.IDataSetter, INotifyPropertyChanged
	{
		public UserBoutique()
		{
		}

		/// <summary>
		/// Cases match the property name, not the column name. "UserBoutiqueId" lands in the field,
		/// but "user_boutique_id" is ignored. A null or unknown name changes nothing. Writing the
		/// field directly skips both the equality check and the change notification.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			if (columnName != null)
			{
				switch (columnName)
				{
					case "UserBoutiqueId":
					{
						this._UserBoutiqueId = value;
						break;
					}
					case "BoutiqueId":
					{
						this._BoutiqueId = value;
						break;
					}
					case "RackCapacity":
					{
						this._RackCapacity = value;
						break;
					}
					case "TableCapacity":
					{
						this._TableCapacity = value;
						break;
					}
					case "BoutiqueLevel":
					{
						this._BoutiqueLevel = value;
						break;
					}
				}
			}
		}

		/// <summary>
		/// No property of this row is a float. This setter and the other empty ones below drop
		/// whatever they receive.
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
		/// Only the two grid strings are filled here, and a null value is stored as null.
		/// </summary>
		public virtual void SetString(string columnName, string value)
		{
			if (columnName != null)
			{
				switch (columnName)
				{
					case "WallpaperIdGrid":
					{
						this._WallpaperIdGrid = value;
						break;
					}
					case "FloorTileIdGrid":
					{
						this._FloorTileIdGrid = value;
						break;
					}
				}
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

		/// <summary>
		/// AutoIncrement has SQLite assign the key on insert. The setter stores a new value
		/// silently and raises no PropertyChanged.
		/// </summary>
		[global::SQLite.PrimaryKey, global::SQLite.AutoIncrement, global::SQLite.Column("user_boutique_id")]
		public int UserBoutiqueId
		{
			get
			{
				return this._UserBoutiqueId;
			}
			set
			{
				if (this._UserBoutiqueId == value)
				{
					return;
				}

				this._UserBoutiqueId = value;
			}
		}

		/// <summary>
		/// Indexed asks the SQLite layer to create an index on boutique_id along with the table.
		/// </summary>
		[global::SQLite.Indexed, global::SQLite.Column("boutique_id")]
		public int BoutiqueId
		{
			get
			{
				return this._BoutiqueId;
			}
			set
			{
				if (this._BoutiqueId == value)
				{
					return;
				}

				this._BoutiqueId = value;
				this.RaisePropertyChanged("BoutiqueId", this.PropertyChanged);
			}
		}

		[global::SQLite.Column("wallpaper_id_grid")]
		public string WallpaperIdGrid
		{
			get
			{
				return this._WallpaperIdGrid;
			}
			set
			{
				// String == compares text ordinally, so an equal string, or null over null,
				// returns early without a notification.
				if (this._WallpaperIdGrid == value)
				{
					return;
				}

				this._WallpaperIdGrid = value;
				this.RaisePropertyChanged("WallpaperIdGrid", this.PropertyChanged);
			}
		}

		[global::SQLite.Column("floor_tile_id_grid")]
		public string FloorTileIdGrid
		{
			get
			{
				return this._FloorTileIdGrid;
			}
			set
			{
				if (this._FloorTileIdGrid == value)
				{
					return;
				}

				this._FloorTileIdGrid = value;
				this.RaisePropertyChanged("FloorTileIdGrid", this.PropertyChanged);
			}
		}

		[global::SQLite.Column("rack_capacity")]
		public int RackCapacity
		{
			get
			{
				return this._RackCapacity;
			}
			set
			{
				if (this._RackCapacity == value)
				{
					return;
				}

				this._RackCapacity = value;
				this.RaisePropertyChanged("RackCapacity", this.PropertyChanged);
			}
		}

		[global::SQLite.Column("table_capacity")]
		public int TableCapacity
		{
			get
			{
				return this._TableCapacity;
			}
			set
			{
				if (this._TableCapacity == value)
				{
					return;
				}

				this._TableCapacity = value;
				this.RaisePropertyChanged("TableCapacity", this.PropertyChanged);
			}
		}

		[global::SQLite.Column("boutique_level")]
		public int BoutiqueLevel
		{
			get
			{
				return this._BoutiqueLevel;
			}
			set
			{
				if (this._BoutiqueLevel == value)
				{
					return;
				}

				this._BoutiqueLevel = value;
				this.RaisePropertyChanged("BoutiqueLevel", this.PropertyChanged);
			}
		}

		private int _UserBoutiqueId;
		private int _BoutiqueId;
		private string _WallpaperIdGrid;
		private string _FloorTileIdGrid;
		private int _RackCapacity;
		private int _TableCapacity;
		private int _BoutiqueLevel;
		/// <summary>
		/// Raised only by the property setters, never by the Set methods used while loading.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
	}
}
