/*
 * Maps one row of user_wallpaper_inventory, the quantity held for each wallpaper id. A row can be
 * filled column by column through the IDataSetter calls. Values set that way go straight to the
 * backing fields and raise no change events; only assigning Quantity through its property notifies
 * listeners. Listeners are added and removed through an event whose accessors update the handler
 * field without a lock.
 */
namespace SellaZo.Models.DB
{
    using System;
    using System.ComponentModel;
    using EvdaFen.Data;
    using SQLite;

    [Table("user_wallpaper_inventory")]
    public class UserWallpaperInventory : EvdaFen.Data.IDataAccessObject, IDataSetter, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Handler list shared by the event accessors and the Quantity setter; null until the first
        /// listener is added.
        /// </summary>
        PropertyChangedEventHandler propertyChanged;
        int _WallpaperId;
        int _Quantity;


        public UserWallpaperInventory()
        {
        }
        
        /// <summary>
        /// Matches property names, not the snake_case column names. Any other name, and any call to
        /// the other typed setters below, leaves the object unchanged.
        /// </summary>
        public virtual void SetInt(string columnName, int value)
        {
            switch (columnName)
            {
                case "WallpaperId":
                    _WallpaperId = value;
                    break;
                case "Quantity":
                    _Quantity = value;
                    break;
                default:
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
        
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Compare-and-swap loop: combine the current list with the new handler and store
                // the result only if the field still holds the list that was read. If another
                // thread changed the field in the meantime, CompareExchange returns that newer
                // list and the loop retries with it.
                PropertyChangedEventHandler handler = propertyChanged;
                PropertyChangedEventHandler propertyChangedEventHandler;
                do
                {
                    propertyChangedEventHandler = handler;
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler, value), handler);
                } while (handler != propertyChangedEventHandler);
            }
            remove
            {
                // Same loop as add, but removing the handler; removing a handler that was never
                // added leaves the list as it was.
                PropertyChangedEventHandler handler = propertyChanged;
                PropertyChangedEventHandler propertyChangedEventHandler;
                do
                {
                    propertyChangedEventHandler = handler;
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler, value), handler);
                } while (handler != propertyChangedEventHandler);
            }
        }
        
        [PrimaryKey]
        [Column("wallpaper_id")]
        public int WallpaperId
        {
            get
            {
                return _WallpaperId;
            }
            set
            {
                // Unlike Quantity, a change to WallpaperId raises no PropertyChanged event.
                if (_WallpaperId == value)
                {
                    return;
                }
                _WallpaperId = value;
            }
        }
        
        [Column("quantity")]
        public int Quantity
        {
            get
            {
                return _Quantity;
            }
            set
            {
                // Assigning the current value returns early and raises nothing. For example,
                // setting 3 and then 3 again notifies at most once.
                if (_Quantity == value)
                {
                    return;
                }
                _Quantity = value;
                this.RaisePropertyChanged("Quantity", propertyChanged);
            }
        }
    }
}
