/*
 * Holds one slideshow row: an integer key and a code string. Its key matches the indexed
 * slideshow_id on Slide rows, which carry the order and sub-order of each step. SlideshowId is
 * filled through SetInt and Code through SetString, each by property name; every other typed
 * setter discards its value.
 */
using System;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("slideshow")]
    public class Slideshow : IDataAccessObject
    {
        public Slideshow()
        {
        }

        public void SetInt(string columnName, int value)
        {
            switch (columnName) {
                case "SlideshowId":
				SlideshowId = value;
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
                case "Code":
				Code = value;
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
        
        [PrimaryKey]
        [Column("slideshow_id")]
        public int SlideshowId { get; set; }

        /// <summary>
        /// Not indexed or marked unique, so lookups by code scan the table and duplicate codes are
        /// not rejected here.
        /// </summary>
        [Column("code")]
        public string Code { get; set; }
    }
}
