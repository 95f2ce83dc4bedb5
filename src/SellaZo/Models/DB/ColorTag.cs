/*
 * Maps one row of the color_tag table to a display name and three float colour channels. Each
 * typed setter receives a property name, assigns the matching property and ignores unknown names.
 * The integer, float and string setters each handle their own names, and the rest discard their
 * input.
 */
using System;
using SQLite;

namespace SellaZo.Models.DB
{
	[Table("color_tag")]
	public class ColorTag : EvdaFen.Data.IDataAccessObject, SQLite.IDataSetter
	{
		[PrimaryKey, Column("color_tag_id")]
		public int ColorTagId { get; set; }
		[Column("display_name")]
		public string DisplayName { get; set; }
		[Column("red")]
		public float Red { get; set; }
		[Column("green")]
		public float Green { get; set; }
		[Column("blue")]
		public float Blue { get; set; }

		/// <summary>
		/// ColorTagId is the only integer property, so any other name leaves the object unchanged.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			if (columnName == null)
				return;
			if (!(columnName == "ColorTagId"))
				return;
			this.ColorTagId = value;
		}

		public virtual void SetFloat(string columnName, float value)
		{
			// Red, Green and Blue are stored exactly as passed, with no clamping or scaling, so
			// whatever range the table uses is kept.
			if (columnName == null)
				return;
			if (columnName == "Red")
			{
				this.Red = value;
			}
			else if (columnName == "Green")
			{
				this.Green = value;
			}
			else
			{
				if (!(columnName == "Blue"))
					return;
				this.Blue = value;
			}
		}

		/// <summary>
		/// No property uses doubles or any of the types below, so these setters ignore every call.
		/// </summary>
		public virtual void SetDouble(string columnName, double value)
		{
		}

		public virtual void SetBool(string columnName, bool value)
		{
		}

		public virtual void SetString(string columnName, string value)
		{
			if (columnName == null)
				return;
			if (!(columnName == "DisplayName"))
				return;
			this.DisplayName = value;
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

		public virtual void SetDecimal(string columnName, Decimal value)
		{
		}

		public virtual void SetByteArray(string columnName, byte[] value)
		{
		}
	}
}
