/*
 * Holds one sample user row: an auto-incremented table id and five strings for the device ids,
 * platform id, name and extra data. Only SetInt, for the key, and SetString, for the five text
 * fields, store anything; the other typed setters ignore their input. Each string stays null until
 * its name is passed to SetString.
 */
using System;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("server_user_sample")]
    public class ServerUserSample : IDataAccessObject
    {

        public ServerUserSample()
        {
        }

        public void SetInt(string columnName, int value)
        {
            switch (columnName) {
                case "TableId":
				TableId = value;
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
            // Picks one of five string properties by property name. A null value is stored as
            // null, and an unmatched name leaves the object unchanged.
            switch (columnName) {
                case "DeviceUniqueId":
				DeviceUniqueId = value;
				break;
				case "DeviceMd5Id":
				DeviceMd5Id = value;
				break;
				case "PlatformId":
				PlatformId = value;
				break;
				case "Name":
				Name = value;
				break;
				case "ExtraData":
				ExtraData = value;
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
        
        /// <summary>
        /// TableId is the only int field and the only key. The device id columns are not indexed,
        /// so looking a row up by them scans the table.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        [Column("table_id")]
        public int TableId { get; set; }

        [Column("device_unique_id")]
        public string DeviceUniqueId { get; set; }

        [Column("device_md5_id")]
        public string DeviceMd5Id { get; set; }

        [Column("platform_id")]
        public string PlatformId { get; set; }

        [Column("name")]
        public string Name { get; set; }

        /// <summary>
        /// Free-form text. Nothing here parses or checks it, so any structure inside is up to the
        /// code that reads it.
        /// </summary>
        [Column("extra_data")]
        public string ExtraData { get; set; }
    }
}
