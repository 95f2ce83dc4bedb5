/*
 * Base class for the CSV importers. The constructor stores the file name and builds a LINQtoCSV
 * context and file description. CsvFilePath turns the name into a full path under the project's
 * CSV folder. Subclasses implement Import using these and the protected parse helpers, which
 * either throw FormatException or, when asked, log a warning and return a default.
 */
using System;
using System.IO;
using SQLite;
using UnityEngine;

using LINQtoCSV;
using SellaZo.Models.DB;
using EvdaFen.IO;

namespace SellaZo.CSVImporters
{
	public abstract class CsvImporter
	{
		protected string csvFilename;
		protected CsvContext csvContext;
		protected CsvFileDescription csvFileDescription;

		public abstract void Import();

        public CsvImporter(string csvFilename) {
			this.csvFilename = csvFilename;
			this.csvContext = new CsvContext ();
			// The first line is read as headers matched to properties marked with CsvColumn, and
			// extra fields in a row are ignored.
			this.csvFileDescription = new CsvFileDescription {
				SeparatorChar = ',',
				EnforceCsvColumnAttribute = true,
				FirstLineHasColumnNames = true,
				IgnoreTooManyDataFieldsException = true,
				MaximumNbrExceptions = 1
			};
		}



	    public string CsvFilePath {
		    get {
			    // Rebuilt and logged on each access, so every Read call logs the path it opens.
			    var csvFilePath = StoragePath.Instance.GetApplicationPath ("Assets", "Project", "CSV", csvFilename);
			    Debug.Log ("Reading Path " + csvFilePath);
			    return csvFilePath;
		    }
	    }

	    /// <summary>
	    /// Null or empty gives 0. Other text is parsed with the invariant culture and thousands
	    /// separators, so "1,250" gives 1250. Bad text throws FormatException wrapping the cause,
	    /// or with asWarning logs and returns 0.
	    /// </summary>
	    protected int ParseInt(string s, bool asWarning = false) {
		    if (string.IsNullOrEmpty(s)) {
			    return 0;
		    }

		    try {
			    return int.Parse(s, System.Globalization.NumberStyles.Integer | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture);
		    } catch (Exception e) {
			    var ex = string.Format("ParseInt failed: {0}", s);
			    if (asWarning) {
				    Debug.LogWarning(ex);
			    } else {
				    throw new FormatException(ex, e);
			    }
		    }

		    return 0;
	    }

	    /// <summary>
	    /// There is no empty check: null or empty text fails parsing and is handled the same way,
	    /// throwing or returning 0 with asWarning.
	    /// </summary>
	    protected float ParseFloat(string s, bool asWarning = false) {
		    try {
			    return float.Parse(s, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture);
		    } catch (Exception e) {
			    var ex = string.Format("ParseFloat failed: {0}", s);
			    if (asWarning) {
				    Debug.LogWarning(ex);
			    } else {
				    throw new FormatException(ex, e);
			    }
		    }
		    return 0f;
	    }
	
	    protected Vector3 ParseVector3(string s) {
		    // Needs at least three comma-separated parts: "1.5,0,-2" gives (1.5, 0, -2), and parts
		    // past the third are ignored.
		    var values = s.Split(',');
		    return new Vector3(ParseFloat(values[0]), ParseFloat(values[1]), ParseFloat(values[2]));
	    }

	    /// <summary>
	    /// Joins the first folder after the prefix with the last segment:
	    /// "Project/AssetBundles/room/sofas/sofa01" gives "room.sofa01". Middle folders are
	    /// dropped, and a '/' must remain after the prefix is removed.
	    /// </summary>
	    protected string ParseBundleName(string resourcePath) {
		    var updatedPath = resourcePath.Replace("Project/AssetBundles/", string.Empty);
		    var dirName = updatedPath.Substring(0, updatedPath.IndexOf('/'));
		    var fname = updatedPath.Substring(updatedPath.LastIndexOf('/') + 1);
		    return string.Format("{0}.{1}", dirName, fname);
	    }

	    protected string GetUnlockTypeString (string s) {
		    // "product" and "look" both map to Item; unlisted text stays NotSpecified before going
		    // to UserUnlockItem.GetUnlockType.
		    s = s.ToLower ().Trim ();
		    var unlockType = UnlockTypeEnum.NotSpecified;
		    switch (s) {
		    case "furniture":
			    unlockType = UnlockTypeEnum.Furniture;
			    break;

		    case "product":
		    case "look":
			    unlockType = UnlockTypeEnum.Item;
			    break;

		    case "wallpaper":
			    unlockType = UnlockTypeEnum.Wallpaper;
			    break;

		    case "floortile":
			    unlockType = UnlockTypeEnum.FloorTile;
			    break;

            case "pose":
			    unlockType = UnlockTypeEnum.Pose;
			    break;

            case "expression":
			    unlockType = UnlockTypeEnum.Expression;
			    break;

            default:
			    break;
		    }
		    return UserUnlockItem.GetUnlockType (unlockType);
	    }
    }
}
