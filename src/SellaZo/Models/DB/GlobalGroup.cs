/*
 * Holds one row of the global_group table: a title and link, up to four country strings and a
 * game-browser flag. SQLite-net maps the attributed properties. The IDataSetter methods offer a
 * second way to fill them by property name and ignore any name they do not match.
 */
using System;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("global_group")]
    public class GlobalGroup : IDataAccessObject, IDataSetter
    {
        #region IDataSetter Members
        
        public virtual void SetInt(string columnName, int value)
        {
            switch (columnName)
            {
            case "GlobalGroupId":
                GlobalGroupId = value;
            break;
            }
        }
        
        
        public virtual void SetFloat(string columnName, float value)
        {
        }
        
        
        public virtual void SetDouble(string columnName, double value)
        {
        }
        
        
        /// <summary>
        /// GameBrowser is the only boolean column. The flag is stored as given, and nothing in this
        /// class reads it.
        /// </summary>
        public virtual void SetBool(string columnName, bool value)
        {
            switch (columnName)
            {
            case "GameBrowser":
                GameBrowser = value;
            break;
            }
        }
        
        
        /// <summary>
        /// Handles six string columns by property name. "Country1" through "Country4" each fill
        /// their own slot, and there is no slot for a fifth country.
        /// </summary>
        public virtual void SetString(string columnName, string value)
        {
            switch (columnName)
            {
            case "Title":
                Title = value;
            break;
            case "Url":
                Url = value;
            break;
            case "Country1":
                Country1 = value;
            break;
            case "Country2":
                Country2 = value;
            break;
            case "Country3":
                Country3 = value;
            break;
            case "Country4":
                Country4 = value;
            break;
            }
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

        #region Properties

        /// <summary>
        /// There is no AutoIncrement, so the group id has to come with the data.
        /// </summary>
        [PrimaryKey]
        [Column("global_group_id")]
        public int GlobalGroupId
		{ get; set; }


		[Column("game_browser")]
        public bool GameBrowser
		{ get; set; }


		[Column("title")]
        public string Title
		{ get; set; }


		[Column("url")]
        public string Url
		{ get; set; }


		/// <summary>
		/// The four country columns are separate fixed slots rather than a list, so an unused slot
		/// stays null.
		/// </summary>
		[Column("country1")]
        public string Country1
		{ get; set; }


		[Column("country2")]
        public string Country2
		{ get; set; }


		[Column("country3")]
        public string Country3
		{ get; set; }


		[Column("country4")]
        public string Country4
		{ get; set; }

        #endregion
    }
}
