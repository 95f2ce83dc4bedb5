/*
 * Maps one row of the character_item table, which pairs a character id with an item id under a key
 * of its own. Only SetInt does any work, matching the three property names exactly. Every other
 * typed setter discards its input.
 */
using System;
using SQLite;

namespace SellaZo.Models.DB
{
	[Table("character_item")]
	public class CharacterItem : EvdaFen.Data.IDataAccessObject, SQLite.IDataSetter
	{
		[PrimaryKey, Column("character_item_id")]
		public int CharacterItemId { get; set; }
		[Indexed, Column("character_id")]
		public int CharacterId { get; set; }
		[Indexed, Column("item_id")]
		public int ItemId { get; set; }

		/// <summary>
		/// A null name returns at once. Any name other than the three id properties is silently
		/// ignored, so a misspelt name leaves that id at 0.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			if (columnName == null)
				return;
			if (columnName == "CharacterItemId")
				this.CharacterItemId = value;
			else if (columnName == "CharacterId")
				this.CharacterId = value;
			else if (columnName == "ItemId")
				this.ItemId = value;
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
