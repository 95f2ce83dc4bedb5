/*
 * Holds one contest record sample row: the submitting device, vote and win counts, a submitted
 * image path, a reward flag, a last-update value, and platform and brand tags. Six int fields come
 * through SetInt and five strings through SetString, each matched by property name. The platform
 * and brand columns are indexed, so samples can be filtered by either one.
 */
using System;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("server_contest_record_sample")]
    public class ServerContestRecordSample : IDataAccessObject
    {
        public ServerContestRecordSample()
        {
        }

        public void SetInt(string columnName, int value)
        {
            switch (columnName) {
                case "RecordId":
				RecordId = value;
				break;
				case "SelfVotedCount":
				SelfVotedCount = value;
				break;
				case "OtherVotedCount":
				OtherVotedCount = value;
				break;
				case "WinCount":
				WinCount = value;
				break;
				// Rewarded and LastUpdate arrive as ints. This class gives no meaning to their
				// values, so readers and writers must agree on what they mean.
				case "Rewarded":
				Rewarded = value;
				break;
				case "LastUpdate":
				LastUpdate = value;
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
            // SubmittedCount is set here as a string. A count delivered as an integer through
            // SetInt is ignored, and the property stays null.
            switch (columnName) {
                case "UserDeviceId":
				UserDeviceId = value;
				break;
				case "SubmittedImagePath":
				SubmittedImagePath = value;
				break;
				case "SubmittedCount":
				SubmittedCount = value;
				break;
				case "Platform":
				Platform = value;
				break;
				case "Brand":
				Brand = value;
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
        /// AutoIncrement key. A fresh object that has not been loaded holds 0 here.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        [Column("record_id")]
        public int RecordId { get; set; }

        [Column("user_device_id")]
        public string UserDeviceId { get; set; }

        [Column("self_voted_count")]
        public int SelfVotedCount { get; set; }

        [Column("other_voted_count")]
        public int OtherVotedCount { get; set; }

        [Column("win_count")]
        public int WinCount { get; set; }

        [Column("submitted_image_path")]
        public string SubmittedImagePath { get; set; }

        /// <summary>
        /// Stored as text, unlike the other counts. Comparing or summing it needs a parse first,
        /// and a non-numeric string will fail that parse.
        /// </summary>
        [Column("submitted_count")]
        public string SubmittedCount { get; set; }

        [Column("rewarded")]
        public int Rewarded { get; set; }

        [Column("last_update")]
        public int LastUpdate { get; set; }

        [Indexed]
        [Column("platform")]
        public string Platform { get; set; }

        [Indexed]
        [Column("brand")]
        public string Brand { get; set; }
    }
}
