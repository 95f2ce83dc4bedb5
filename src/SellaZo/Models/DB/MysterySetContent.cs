/*
 * Represents one entry of mystery_set_content: a content type name and id with a quantity and
 * ticket cost, tied to a mystery set by its id. It exposes itself as an IUnlockableElement,
 * deriving the unlock type from ContentTypeName and the unlock id from ContentId. It is filled
 * through IDataSetter by property name.
 */
using System;
using SQLite;
using EvdaFen.Data;
using UnityEngine;
using System.ComponentModel;

namespace SellaZo.Models.DB
{
	[Table("mystery_set_content")]
	public class MysterySetContent: IDataAccessObject, IDataSetter, INotifyPropertyChanged, IUnlockableElement
	{
		[PrimaryKey, AutoIncrement, Column("mystery_set_content_id")]
		public int MysterySetContentId { get; set; }
		/// <summary>
		/// Marked [Indexed], so SQLite builds an index on the mystery_set_id column for queries
		/// that filter by it.
		/// </summary>
		[Indexed, Column("mystery_set_id")]
		public int MysterySetId { get; set; }
		[Column("content_type")]
		public string ContentTypeName { get; set; }
		[Column("content_id")]
		public int ContentId { get; set; }
		[Column("quantity")]
		public int Quantity { get; set; }
		[Column("ticket_cost")]
		public int TicketCost { get; set; }

		#region IUnlockableElement implementation
		/// <summary>
		/// This is an explicit implementation, so UnlockType and UnlockId are reachable only
		/// through an IUnlockableElement reference. The type comes from
		/// UserUnlockItem.GetUnlockTypeEnum applied to ContentTypeName.
		/// </summary>
		UnlockTypeEnum IUnlockableElement.UnlockType
		{
			get {
				return UserUnlockItem.GetUnlockTypeEnum(ContentTypeName);
			}
		}
		
		/// <summary>
		/// Both flags are constant false for every content row, whatever its type or cost.
		/// </summary>
		public bool RequiresPurchaseInDressup
		{
			get {
				return false;
			}
		}
	
		public bool IsHidden
		{
			get {
				return false;
			}
		}
	
		int IUnlockableElement.UnlockId
		{
			get {
				return ContentId;
			}
		}
		#endregion

		#region IDataSetter implementation
		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName) {
			case "MysterySetContentId":
				MysterySetContentId = value;
				break;
			case "MysterySetId":
				MysterySetId = value;
				break;
			case "ContentId":
				ContentId = value;
				break;
			case "Quantity":
				Quantity = value;
				break;
			case "TicketCost":
				TicketCost = value;
				break;
			}
		}
		
		public virtual void SetFloat(string columnName, float value) {}
		public virtual void SetDouble(string columnName, double value) {}
		public virtual void SetBool(string columnName, bool value) {}
		
		/// <summary>
		/// ContentTypeName is the only string column, and so the only name SetString handles.
		/// </summary>
		public virtual void SetString(string columnName, string value)
		{
			switch (columnName) {
			case "ContentTypeName":
				ContentTypeName = value;
				break;
			}
		}
		
		public virtual void SetDateTime(string columnName, DateTime value) {}
		public virtual void SetByte(string columnName, byte value) {}
		public virtual void SetSByte(string columnName, sbyte value) {}
		public virtual void SetInt16(string columnName, short value) {}
		public virtual void SetUInt16(string columnName, ushort value) {}
		public virtual void SetUInt32(string columnName, uint value) {}
		public virtual void SetLong(string columnName, long value) {}
		public virtual void SetDecimal(string columnName, decimal value) {}
		public virtual void SetByteArray(string columnName, byte[] value) {}
		#endregion

		#region INotifyPropertyChanged implementation

		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
}

}
