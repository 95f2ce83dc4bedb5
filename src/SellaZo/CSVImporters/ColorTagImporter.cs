/*
 * Reads color tag rows from a CSV file, converts each six-digit hex RGB code into float color
 * channels, and stores the result as a ColorTag record. Every imported tag is also kept in a map
 * keyed by display name. Any malformed code or repeated display name throws, which stops the
 * import at that row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using EvdaFen.Data;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// This portion contains the color code importer
    /// </summary>
	public class ColorTagImporter : CsvImporter
	{
		private IDictionary<string, ColorTag> _ImporterColorTag = new Dictionary<string, ColorTag>();
        public ColorTagImporter(string csvFilename) : base(csvFilename) {}
		
		public override void Import()
		{
			var records = csvContext.Read<ColorTagRecord>(CsvFilePath, csvFileDescription);
			foreach (ColorTagRecord record in records)
			{
                if (record.Import == null || record.Import.ToUpper() != "Y")
                {
                    continue;
                }
                // These checks run before the conversion, so the prefix stripping and alpha
                // handling in hexToColor never come into play for codes from this import.
                if (record.RGBCode == null)
                {
                    throw new System.Exception("RGB Code format error: null ->" + record.DisplayName);
                }
                if (record.RGBCode.Length != 6)
                {
                    throw new System.Exception("RGB Code format error: not 6 characters ->" + record.DisplayName);
                }
				
                Color color = hexToColor(record.RGBCode);
				
				var colorTag = new ColorTag{
					ColorTagId = record.ColorID,
					DisplayName = record.DisplayName,
					Red = color.r,
					Green  = color.g,
					Blue = color.b
				};
				
				colorTag.Create();
				
				// Dictionary.Add throws on a duplicate key, so two imported rows with the same
				// display name abort the import after the first one has already been stored.
				_ImporterColorTag.Add(record.DisplayName, colorTag);
			}


		}
        
		#region RGB Encode/decode
		/// <summary>
		/// Removes any "0x" or "#" prefix, then parses three two-digit hex pairs as red, green and
		/// blue. A fourth pair, when present, sets alpha, which otherwise defaults to 255. Color32
		/// converts to Color by dividing each channel by 255: for example, "FF8000" gives r = 1, g
		/// ≈ 0.502 and b = 0. Input shorter than six characters makes Substring throw.
		/// </summary>
		public static Color hexToColor(string hex)
		{
		        hex = hex.Replace ("0x", string.Empty);
		        hex = hex.Replace ("#", string.Empty);
		        byte a = 255;
		        byte r = byte.Parse(hex.Substring(0,2), NumberStyles.HexNumber);
		        byte g = byte.Parse(hex.Substring(2,2), NumberStyles.HexNumber);
		        byte b = byte.Parse(hex.Substring(4,2), NumberStyles.HexNumber);
		    if (hex.Length == 8){
		            a = byte.Parse(hex.Substring(6,2), NumberStyles.HexNumber);
		    }
		        return new Color32(r,g,b,a);
		    
		}
		#endregion
	}
}
