/*
 * Maps one row of user_furniture_inventory, which holds a quantity for each furniture id.
 * FurnitureId is the primary key without AutoIncrement, so the caller supplies it, and each id can
 * have only one row. Its setter only stores, while the Quantity setter raises PropertyChanged on a
 * change. SetInt loads either field straight into its backing field without notification. The
 * other Set* methods ignore their calls because the table has no columns of those types.
 */
namespace SellaZo.Models.DB
{
	using System;
	using System.ComponentModel;
	using SQLite;
	using EvdaFen.Data;

	[Table("user_furniture_inventory")]
	public class UserFurnitureInventory : IDataAccessObject, IDataSetter, INotifyPropertyChanged
	{
		#region Entity Properties

		int _FurnitureId;
		[PrimaryKey]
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
			}
		}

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
        #endregion

		#region Raises Event
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region Column Maps

		public UserFurnitureInventory()
		{
		}

		/// <summary>
		/// Matching is by property name and is case-sensitive. SetInt("Quantity", 2) sets _Quantity
		/// to 2, while "quantity" or a null name changes nothing.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			if (columnName == null)
			{
				return;
			}

			switch (columnName)
			{
				case "FurnitureId":
					_FurnitureId = value;
					break;
				case "Quantity":
					_Quantity = value;
					break;
			}
		}

		public virtual void SetFloat(string columnName, float value)
		{
		}

		public virtual void SetDouble(string columnName, double value)
		{
		}

		public virtual void SetBool(string columnName, bool value)
		{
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
