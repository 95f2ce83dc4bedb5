/*
 * Maps a row of user_floor_tile_inventory, a floor tile id paired with a quantity, using the same
 * two write paths as UserData. SetInt writes fields directly and silently, while the Quantity
 * property raises PropertyChanged only on a real change.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace SellaZo.Models.DB
{
	using EvdaFen.Data;
	using SQLite;

	[Table("user_floor_tile_inventory")]
	public class UserFloorTileInventory : IDataAccessObject, IDataSetter, INotifyPropertyChanged
	{
		private int _FloorTileId;
		private int _Quantity;

		public UserFloorTileInventory() {}

		/// <summary>
		/// Only "FloorTileId" and "Quantity" are recognised, matched by property name. Any other
		/// name, or a call to one of the other typed setters below, changes nothing.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			switch(columnName)
			{
				case "FloorTileId":
					_FloorTileId = value; 
					break;
				case "Quantity":
					_Quantity = value; 
					break;
			}
		}

		public virtual void SetFloat(string columnName, float value)
		{
			switch(columnName)
			{
			}
		}

		public virtual void SetDouble(string columnName, double value)
		{
			switch(columnName)
			{
			}
		}

		public virtual void SetBool(string columnName, bool value)
		{
			switch(columnName)
			{
			}
		}

		public virtual void SetString(string columnName, string value)
		{
			switch(columnName)
			{
			}
		}

		public virtual void SetDateTime(string columnName, DateTime value)
		{
			switch(columnName)
			{
			}
		}

		public virtual void SetByte(string columnName, byte value)
		{
			switch(columnName)
			{
			}
		}

		public virtual void SetSByte(string columnName, sbyte value)
		{
			switch(columnName)
			{
			}
		}

		public virtual void SetInt16(string columnName, short value)
		{
			switch(columnName)
			{
			}
		}

		public virtual void SetUInt16(string columnName, ushort value)
		{
			switch(columnName)
			{
			}
		}

		public virtual void SetUInt32(string columnName, uint value)
		{
			switch(columnName)
			{
			}
		}

		public virtual void SetLong(string columnName, long value)
		{
			switch(columnName)
			{
			}
		}

		public virtual void SetDecimal(string columnName, decimal value)
		{
			switch(columnName)
			{
			}
		}

		public virtual void SetByteArray(string columnName, byte[] value)
		{
			switch(columnName)
			{
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// This primary key has no AutoIncrement, so callers supply the id and inserting a
		/// duplicate id conflicts with the existing row. Its setter raises no event.
		/// </summary>
		[PrimaryKey, Column("floor_tile_id")]
		public int FloorTileId
		{
			get { return _FloorTileId; }
			set
			{
				if (_FloorTileId != value)
				{
					_FloorTileId = value;
				}
			}
		}

		[Column("quantity")]
		public int Quantity
		{
			get { return _Quantity; }
			set
			{
				if (_Quantity != value)
				{
					_Quantity = value;
					// Going from 3 to 5 raises one "Quantity" notification; writing 5 again raises
					// none.
					this.RaisePropertyChanged("Quantity", this.PropertyChanged);
				}
			}
		}
	}
}
