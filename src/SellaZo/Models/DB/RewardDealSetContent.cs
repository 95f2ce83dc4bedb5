/*
 * One item inside a reward bundle: the set it belongs to, a content type name, a content id and a
 * quantity. Like the other records, it is filled by property name. It also acts as an unlockable
 * element: its type name becomes the unlock type and its content id the unlock id. Rows are
 * indexed by reward_deal_set_id, so all items of one set can be loaded together.
 */
using System;
using System.ComponentModel;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{

    [Table("reward_deal_set_content")]
	public class RewardDealSetContent : IDataAccessObject, INotifyPropertyChanged, IUnlockableElement
    {

        public RewardDealSetContent()
        {
		}

		public event PropertyChangedEventHandler PropertyChanged;

        public void SetInt(string columnName, int value)
        {
            switch (columnName) {
                case "RewardDealSetContentId":
				RewardDealSetContentId = value;
				break;
				case "RewardDealSetId":
				RewardDealSetId = value;
				break;
				case "ContentId":
				ContentId = value;
				break;
				case "Quantity":
				Quantity = value;
				break;
            }
        }

        public void SetFloat(string columnName, float value)
        {
        }

        public void SetDouble(string columnName, double value)
        {
        }

        public void SetBool(string columnName, bool value)
        {
        }

        public void SetString(string columnName, string value)
        {
            switch (columnName) {
                case "ContentTypeName":
				ContentTypeName = value;
				break;
            }
        }

        public void SetDateTime(string columnName, DateTime value)
        {
        }

        public void SetByte(string columnName, byte value)
        {
        }

        public void SetSByte(string columnName, sbyte value)
        {
        }

        public void SetInt16(string columnName, short value)
        {
        }

        public void SetUInt16(string columnName, ushort value)
        {
        }

        public void SetUInt32(string columnName, uint value)
        {
        }

        public void SetLong(string columnName, long value)
        {
        }

        public void SetDecimal(string columnName, decimal value)
        {
        }

        public void SetByteArray(string columnName, byte[] value) 
        {
        }

        [PrimaryKey, AutoIncrement]
        [Column("reward_deal_set_content_id")]
        public int RewardDealSetContentId { get; set; }

		[Indexed]
        [Column("reward_deal_set_id")]
        public int RewardDealSetId { get; set; }

        /// <summary>
        /// The property name differs from the column name content_type. The loader must pass
        /// "ContentTypeName" to SetString for this to be filled.
        /// </summary>
        [Column("content_type")]
        public string ContentTypeName { get; set; }

        [Column("content_id")]
        public int ContentId { get; set; }

        [Column("quantity")]
        public int Quantity { get; set; }

	    #region IUnlockableElement implementation

	    /// <summary>
	    /// This is an explicit implementation, so it is visible only through an IUnlockableElement
	    /// reference. It is recomputed from ContentTypeName on every read, so changing that string
	    /// changes the unlock type.
	    /// </summary>
	    UnlockTypeEnum IUnlockableElement.UnlockType {
		    get {
			    return UserUnlockItem.GetUnlockTypeEnum(ContentTypeName);
		    }
	    }

	    /// <summary>
	    /// Together with IsHidden below, this returns a constant: a content row never needs a
	    /// purchase in dress-up and always reports itself hidden, whatever its data.
	    /// </summary>
	    public bool RequiresPurchaseInDressup {
		    get {
			    return false;
		    }
	    }

		public bool IsHidden 
		{
			get {
				return true;
			}
		}

	    /// <summary>
	    /// Works together with UnlockType: the type picks the kind of item and ContentId picks
	    /// which one. Both ContentTypeName and ContentId must be set before the element is used for
	    /// unlocking.
	    /// </summary>
	    int IUnlockableElement.UnlockId {
		    get {
			    return ContentId;
		    }
	    }

	    #endregion
    }
}
