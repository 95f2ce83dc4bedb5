/*
 * Reads game content tables from a SQLite database and does two jobs with them: it dumps tables as
 * SQL text files, and it builds BundleDownloadInfo records that pair each downloadable asset file
 * with an asset-type label, a player unlock level and, in some cases, a brand tag or bundle id.
 * GenerateBundlingTable stores the connection and the expiry maps, builds the item, props and
 * animation lookups that the _setup methods read, and then writes the two SQL files. The _setup
 * methods share state. _setupBoutique fills the seasonal and expired boutique lists that
 * _setupWallpaper and _setupFloorTile read, so it must run first for those tags to appear.
 * _setupFurniture and _setupBoutiqueDefaultFurniture share one filename map, so whichever runs
 * first claims a given bundle file.
 */
using UnityEngine;
using System;
using SQLite;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq;
 
using SellaZo.Models.DB;
using EvdaFen.Data;
using Animation = SellaZo.Models.DB.Animation;
 
/// <summary>
/// Keeps state across one run. The furniture and wallpaper maps and the two boutique lists are
/// filled during a run and never cleared, so reusing an instance keeps earlier entries and skips
/// files it has already seen.
/// </summary>
public class BalancingExporter
{		
    /// <summary>
    /// Item rows keyed by ItemId, null until GenerateBundlingTable runs. The _setup methods resolve
    /// item ids here and log and skip any id that is absent.
    /// </summary>
    private Dictionary<int, Item> itemDictionary;
    /// <summary>
    /// Props rows keyed by PropsId; only _setupProducts reads them.
    /// </summary>
    private Dictionary<int, Props> propsDictionary;
    /// <summary>
    /// Animation rows keyed by AssetLibraryAnimationId, so pose, expression and slide animation ids
    /// are looked up as asset-library ids.
    /// </summary>
    private Dictionary<int, Animation> animationDictionary;
    /// <summary>
    /// Keyed by StreamingBundleFilename, so one bundle file yields furniture records at most once
    /// across _setupFurniture and _setupBoutiqueDefaultFurniture.
    /// </summary>
    private Dictionary<string, Furniture> furnitureDictionary = new Dictionary<string, Furniture>();
    /// <summary>
    /// Keyed by ResourcePath; a second wallpaper with a path already seen is logged and skipped.
    /// </summary>
    private Dictionary<string, Wallpaper> wallpaperDictionary = new Dictionary<string, Wallpaper>();
 
    /// <summary>
    /// Set by GenerateBundlingTable; every query and both SQL dumps go through it.
    /// </summary>
    private SQLite.SQLiteConnection connection; 
 
    /// <summary>
    /// Replaced by the caller's dictionary in GenerateBundlingTable, so it then refers to that same
    /// object; _setupProducts checks item ids against its keys.
    /// </summary>
    private Dictionary<int, DateTime> _ExpiryProduct = new Dictionary<int, DateTime>();
    private Dictionary<int, DateTime> _ExpiryLook = new Dictionary<int, DateTime>();
 
    /// <summary>
    /// Ids of boutiques whose EndTime is still in the future, filled by _setupBoutique. The list is
    /// appended to and never cleared, so a second run adds duplicates, which the Contains checks
    /// tolerate.
    /// </summary>
    private List<int> _seasonalBoutique = new List<int>();
    /// <summary>
    /// Ids of boutiques whose EndTime is set but not later than the clock at run time, filled by
    /// _setupBoutique.
    /// </summary>
    private List<int> _expiredBoutique = new List<int>();
 
    /// <summary>
    /// Written into the Brand column of boutique, wallpaper and floor tile records to mark their
    /// expiry status.
    /// </summary>
    private const string expiredTag = "expired";
    private const string seasonalTag = "seasonal";
 
    /// <summary>
    /// Start value in _setupDialogAnimations. An entry still at exactly this level when records are
    /// written is skipped, whether it was never lowered or a level of 1000 was read.
    /// </summary>
    private const int NO_UNLOCK_LEVEL = 1000;
	
	/// <summary>
	/// Leaves the connection and the three lookups null, so GenerateBundlingTable must run before
	/// DumpSQLFile or any _setup method.
	/// </summary>
	public BalancingExporter()
	{
	}
 
    /// <summary>
    /// Entry point for a run. It stores the connection and expiry maps, builds the lookups, then
    /// dumps SQL; contestBrandList is handed to DumpSQLFile as received.
    /// </summary>
    public void GenerateBundlingTable(SQLiteConnection _connection, List<SellaZo.CSVImporters.ContestBrand> contestBrandList, Dictionary<int, DateTime> ExpiryProduct, Dictionary<int, DateTime> ExpiryLook)
    {
            connection = _connection;
            // Both fields now share the caller's dictionaries, so anything the caller adds later
            // is seen here too.
            _ExpiryProduct = ExpiryProduct;
            _ExpiryLook = ExpiryLook;
 
            // Makes sure the BundleDownloadInfo table exists in this database before any record is
            // built.
            connection.CreateTable<BundleDownloadInfo>();
            // ToDictionary throws ArgumentException on a repeated key, so two rows with the same
            // id stop the run here.
            itemDictionary = connection.Table<Item>().ToDictionary(x => x.ItemId);
            propsDictionary = connection.Table<Props>().ToDictionary(x => x.PropsId);
            animationDictionary = connection.Table<Animation>().ToDictionary(x => x.AssetLibraryAnimationId);
 
            // The dump queries each table itself and does not use the lookups built above.
            DumpSQLFile(contestBrandList);
    }
    
    #region SQL Export
 
    /* Methods for export content as SQL */    
    public void DumpSQLFile(List<SellaZo.CSVImporters.ContestBrand> contestBrandList) {
        // Concatenates one REPLACE block per table, in the order listed. A table with no rows adds
        // nothing.
        StringBuilder finalString = new StringBuilder();
        finalString.Append(_exportQuery(connection.GetMapping<Product>()));
        finalString.Append(_exportQuery(connection.GetMapping<Furniture>()));
        finalString.Append(_exportQuery(connection.GetMapping<YouCustomization>()));
        finalString.Append(_exportQuery(connection.GetMapping<FloorTile>()));
        finalString.Append(_exportQuery(connection.GetMapping<Wallpaper>()));
        finalString.Append(_exportQuery(connection.GetMapping<Pose>()));
        finalString.Append(_exportQuery(connection.GetMapping<Boutique>()));
        finalString.Append(_exportQuery(connection.GetMapping<FeatureTag>()));
        finalString.Append(_exportQuery(connection.GetMapping<SpecialDeal>()));
        finalString.Append(_exportQuery(connection.GetMapping<VIPLevelConfig>()));
        finalString.Append(_exportQuery(connection.GetMapping<MysterySet>()));
        finalString.Append(_exportQuery(connection.GetMapping<MysterySet>()));
        finalString.Append(_exportQuery(connection.GetMapping<Props>()));
        finalString.Append(_exportQuery(connection.GetMapping<SlideBG>()));
        finalString.Append(_exportQuery(connection.GetMapping<Category>()));
        finalString.Append(_exportQuery(connection.GetMapping<Brand>()));
        finalString.Append(_exportQuery(connection.GetMapping<FurnitureType>()));
        finalString.Append(_exportQuery(connection.GetMapping<Expression>()));
        finalString.Append(_exportQuery(connection.GetMapping<MetaCategory>()));
        finalString.Append(_exportQuery(connection.GetMapping<ColorTag>()));
        finalString.Append(_exportQuery(connection.GetMapping<RewardDealSet>()));
 
        // WriteAllText overwrites any existing file, and the relative name resolves against the
        // process working directory.
        File.WriteAllText("sql_update.sql", finalString.ToString());
 
        //contests
        StringBuilder finalContestString = new StringBuilder();
        // Only these columns are selected and exported, in this order. Each name must be a column
        // of the contest table, or SQLite rejects the SELECT.
        List<string> headerList = new List<string>();
        headerList.Add("contest_id");
        headerList.Add("detail");
        headerList.Add("vote_description");
        headerList.Add("contest_type");
        headerList.Add("reward_participant_type");
        headerList.Add("reward_good_type");
        headerList.Add("reward_great_type");
        headerList.Add("brand");
        headerList.Add("title");
        headerList.Add("classification");
        headerList.Add("start_time");
        headerList.Add("end_time");
        headerList.Add("start_timestamp");
        headerList.Add("end_timestamp");
        headerList.Add("max_voting");
        headerList.Add("max_voting_per_player");
        headerList.Add("reward_participant_value");
        headerList.Add("reward_good_value");
        headerList.Add("reward_great_value");
        headerList.Add("reward_item_name");
        headerList.Add("unlock_level");
        headerList.Add("max_level");
        headerList.Add("moodboard_bg_id");
        headerList.Add("fashion_bg_id");
 
        // Contest rows become one INSERT ... ON DUPLICATE KEY UPDATE statement each, a MySQL form,
        // instead of sharing a REPLACE block.
        finalContestString.Append(_exportContestQuery(connection.GetMapping<Contest>(), headerList));
 
        File.WriteAllText("sql_contest_update.sql", finalContestString.ToString());
    }
 
    /// <summary>
    /// Builds one upsert statement per row. With specificHeaders, those names are used as given,
    /// without backtick quoting, in both the SELECT and the output. Without it, every mapped column
    /// is used and a column named order is quoted. specificHeaders[i] names the i-th value of each
    /// row, so the header list and row length must match.
    /// </summary>
    string _exportContestQuery(TableMapping mapping, List<string> specificHeaders = null)
    {                
        var actualHeader = string.Empty;
        var finalString = new StringBuilder("");
 
        //Export only specified Headers
        if (specificHeaders != null)
        {
            foreach (var h in specificHeaders)
            {
                actualHeader += h;
                // Compares by value with the last header so no comma follows it, joining the list
                // as a,b,c.
                if (h != specificHeaders[specificHeaders.Count - 1]) actualHeader += ",";
            }
        }
        else
        {
            specificHeaders = new List<string>();
            foreach (var c in mapping.Columns)
            {
                // order is an SQL keyword, and backticks let it be used as a column name in the
                // statement.
                var header = !c.Name.Equals("order") ? c.Name : string.Format("`{0}`", c.Name);
                actualHeader += header;
                specificHeaders.Add(header);
                if (c != mapping.Columns[mapping.Columns.Length - 1]) actualHeader += ",";
            }
        }
        
        // Reads from the local SQLite table; each row comes back as an array of values in header
        // order.
        var result = connection.Query(string.Format("SELECT {0} from {1} ", actualHeader, mapping.TableName));
        foreach (var row in result)
        {
            var rowString = "(";
            var oddEvenString = string.Empty;
 
            var partStringBuilder = new StringBuilder();
            partStringBuilder.AppendFormat("INSERT INTO {0} ({1}) VALUES \n", mapping.TableName, actualHeader);
 
            for(int i = 0; i < row.Length; i++)
            {
                var data = row[i];
                string stringData = string.Empty;
                // Null and empty values both become '' in the output, never NULL, and numbers are
                // quoted like text.
                if (data == null || data.ToString().Length == 0)
                    stringData = string.Empty;
                else
                {
                    // First breaks any backslash-quote pair by inserting a space, then doubles
                    // every single quote, so \' becomes \ '' and a'b becomes a''b.
                    stringData = data.ToString().Replace("\\'", "\\ '");
                    stringData = stringData.Replace("'", "''");
                    // Counts trailing backslashes. An odd count would escape the closing quote, so
                    // one more is added: ab\ becomes ab\\, while ab\\ stays as it is.
                    if ((stringData.Length - stringData.TrimEnd('\\').Length) % 2 == 1) stringData += "\\";
                }
                rowString += "'" + stringData + "'";
                // Builds the col = 'value' list for the update clause alongside the values tuple,
                // using the same escaped text.
                oddEvenString += String.Format("{0} = {1} ", specificHeaders[i], "'" + stringData + "'");                
                if (i != row.Length - 1) rowString += ",";
                if (i != row.Length - 1) oddEvenString += ",";
            }
            // With headers a,b and values 1 and x, this gives INSERT INTO t (a,b) VALUES, a
            // newline, then ('1','x') ON DUPLICATE KEY UPDATE a = '1' ,b = 'x' ;
            partStringBuilder.Append(rowString + ") ON DUPLICATE KEY UPDATE " + oddEvenString + ";\n");
            finalString.Append(partStringBuilder.ToString());
        }
        
        return finalString.ToString();
    }
 
    /// <summary>
    /// Dumps a whole table as REPLACE INTO statements, quoting and escaping every value exactly as
    /// _exportContestQuery does. An empty table returns an empty string.
    /// </summary>
    string _exportQuery(TableMapping mapping)
    {
        // get columns
        string header = string.Empty;
        foreach (var c in mapping.Columns)
        {
            // Quotes the order column with backticks, as in _exportContestQuery.
            var h = !c.Name.Equals("order") ? c.Name : string.Format("`{0}`", c.Name);
 
            header += h;
            if (c != mapping.Columns[mapping.Columns.Length - 1]) header += ",";
        }
 
        // rows
        var limit = 500;
        // Counts the rows written into the current statement. Once it passes limit, the statement
        // is closed and a new one is started, which keeps each statement bounded in size.
        var counter = 0;
        // compose query 
        var finalString = new StringBuilder();
        // The header is written before the row count is known; the empty-table return below
        // discards it.
        finalString.AppendFormat("REPLACE INTO {0} ({1}) VALUES \n", mapping.TableName, header);
        // SELECT * must return columns in the same order as mapping.Columns, because values are
        // written by position under the header built above.
        var result = connection.Query(string.Format("SELECT * from {0}", mapping.TableName));
        if (result.Count == 0) return string.Empty;
        foreach (var row in result)
        {
            var rowString = new StringBuilder();
            for (int i = 0; i < row.Length; i++)
            {
                var data = row[i];
                string stringData = string.Empty;
                if (data == null || data.ToString().Length == 0)
                    stringData = string.Empty;
                else
                {
                    stringData = data.ToString().Replace("\\'", "\\ '");
                    stringData = stringData.Replace("'", "''");
                    if ((stringData.Length - stringData.TrimEnd('\\').Length) % 2 == 1) stringData += "\\";
                }
                rowString = rowString.Append("'" + stringData + "'");
                if (i != row.Length - 1) rowString.Append(",");
            }
 
            // Max count: Warn memory consumption
            if (counter > limit)
            {
                // Trace: counter climbs from 0 to 501 over the first 501 rows, so row 502 sees 501
                // > 500 and closes the statement. Each statement therefore holds 502 rows, and
                // counter then restarts at 0.
                counter = 0;
                // Closing rows end in ; plus a blank line, so each statement is followed by an
                // empty line.
                finalString.AppendFormat("({0}){1}\n", rowString.ToString(), ";\n");
                // No new header is written after the table's final row, so the output never ends
                // on an empty REPLACE.
                if (row != result[result.Count - 1])
                    finalString.AppendFormat("REPLACE INTO {0} ({1}) VALUES \n", mapping.TableName, header);
            }
            else
            {
                counter++;
                // Other rows end with a comma, except the table's last row, which closes the
                // statement.
                finalString.AppendFormat("({0}){1}\n", rowString.ToString(), (row == result[result.Count - 1]) ? ";\n" : ",");
            }
        }
 
        return finalString.ToString();
    }    
    #endregion
    #region Populate Bundle Download Table
 
    /// <summary>
    /// Writes the props records and the item record for each product. A product whose props and
    /// item ids both resolve yields both groups.
    /// </summary>
    void _setupProducts()
    {
        var products = connection.Table<Product>().ToList();
        var charItems = connection.Table<CharacterItem>().ToList();
 
        List<int> CharacterItemIds = new List<int>();

        foreach (var product in products)
        {
            // Products whose PropsId is 0 or below, or not in propsDictionary, get no props
            // records and no log line.
            if (product.PropsId > 0 && propsDictionary.ContainsKey(product.PropsId))
            {
                var props = propsDictionary[product.PropsId];

                // Each of the four bundle name slots adds a record only when it is filled, and all
                // of them take the product's unlock level.
                if (!String.IsNullOrEmpty(props.PropsBundleName1))
				{
					BundleDownloadInfo i = new BundleDownloadInfo()
					                            {
						AssetType = AssetType.props_asset_bundle.ToString(), 
						UnlockLevel = product.UnlockLevel,
						FileName = props.PropsBundleName1
					};
                    i.Create();
				}
                if (!String.IsNullOrEmpty(props.PropsBundleName2))
				{
					BundleDownloadInfo i = new BundleDownloadInfo()
					                            {
                        AssetType = AssetType.props_asset_bundle.ToString(), 
						UnlockLevel = product.UnlockLevel,
						FileName = props.PropsBundleName2
					};
                    i.Create();
				}
                if (!String.IsNullOrEmpty(props.PropsBundleName3))
				{
					BundleDownloadInfo i = new BundleDownloadInfo()
					                            {
                        AssetType = AssetType.props_asset_bundle.ToString(), 
						UnlockLevel = product.UnlockLevel,
						FileName = props.PropsBundleName3
					};
                    i.Create();
				}
                if (!String.IsNullOrEmpty(props.PropsBundleName4))
				{
					BundleDownloadInfo i = new BundleDownloadInfo()
					                            {
                        AssetType = AssetType.props_asset_bundle.ToString(), 
						UnlockLevel = product.UnlockLevel,
						FileName = props.PropsBundleName4
					};
                    i.Create();
				}
                // The display graphic gets its own asset type but follows the same filled-only
                // rule.
                if (!String.IsNullOrEmpty(props.DisplayGraphicsBundleName)) //DisplayGraphic
				{
					BundleDownloadInfo i = new BundleDownloadInfo()
					                            {
                        AssetType = AssetType.displaygraphic_asset_bundle.ToString(), 
						UnlockLevel = product.UnlockLevel,
						FileName = props.DisplayGraphicsBundleName
					};
                    i.Create();
				}

				// The thumbnail record is added for every resolved props, with a path built from
				// the id: PropsId 42 gives Props/icon/42.png.
				BundleDownloadInfo bundleDownloadInfo = new BundleDownloadInfo()
				{
					AssetType = AssetType.props_thumbnail.ToString(),
					UnlockLevel = product.UnlockLevel,
                    FileName = string.Format("Props/icon/{0}.png", props.PropsId)
				};
				bundleDownloadInfo.Create();
            }            
            
            if (product.ItemId > 0)
            {
                if (itemDictionary.ContainsKey(product.ItemId))
                {
                    var item = itemDictionary[product.ItemId];
 
                    var isFoundInCharacter = false;
                    var isFoundInDailySpecial = false;

                    // Scans the full CharacterItem list once per product. A character-owned item
                    // never gets the daily tag below.
                    if (charItems.Where(x => x.ItemId == product.ItemId).Count() > 0)
                        isFoundInCharacter = true;
                    else if(_ExpiryProduct.ContainsKey(product.ItemId))
                        isFoundInDailySpecial = true;

                    var bdf = new BundleDownloadInfo() { UnlockLevel = product.UnlockLevel };
                    // A DailyLimitedDate above MinValue means a date is set. Such items become
                    // daily_item with the date as an eight-digit yyyyMMdd string in Brand, unless
                    // a character owns the item, in which case it stays a plain item.
                    if (product.DailyLimitedDate > DateTime.MinValue && !isFoundInCharacter)
                    {
                        bdf.AssetType = AssetType.daily_item.ToString();
                        bdf.Brand = product.DailyLimitedDate.ToString("yyyyMMdd");
                    }
                    else
                    {
                        bdf.AssetType = AssetType.item.ToString();
                    }
                    // FileName takes the item's AssetType and BundleId the item id, the same
                    // pairing the other item records use.
                    bdf.FileName = item.AssetType;
                    bdf.BundleId = item.ItemId;
                    bdf.Create();
                }
                else
                {
                    // A missing item is only logged. Any props records for the product have
                    // already been written.
                    Debug.Log(" Item Not Found : ID: " + product.ItemId + " Product: " + product.ProductId);
                }
            }
            
        }
    }
 
    /// <summary>
    /// Uses the same daily-or-plain choice as products, without the character-ownership check. A
    /// missing item is logged as an error and skipped.
    /// </summary>
    void _setupYouCustomization()
    {
        var yc = connection.Table<YouCustomization>().ToList();
        foreach (var i in yc)
        {
            if (!itemDictionary.ContainsKey(i.ItemId)) {
                Debug.LogError("Item Not Found : ID: " + i.ItemId + " YouCustomization: " + i.YouCustomizationId);
                continue;
            }
            var item = itemDictionary[i.ItemId];
 
            var bundle = new BundleDownloadInfo();
            // A set DailyLimitedDate tags the item as daily_item with the date in yyyyMMdd form;
            // otherwise it stays a plain item.
            if (i.DailyLimitedDate > DateTime.MinValue)
            {
                bundle.AssetType = AssetType.daily_item.ToString();
                bundle.Brand = i.DailyLimitedDate.ToString("yyyyMMdd");
            }
            else
            {
                bundle.AssetType = AssetType.item.ToString();
            }
            bundle.UnlockLevel = i.UnlockLevel;
            bundle.FileName = item.AssetType;
            bundle.BundleId = item.ItemId;
            bundle.Create();
        }
    }
 
    /// <summary>
    /// Makes two passes over the same poses. The first adds an animation record for each body
    /// animation; the second adds a pose_thumbnail record. A pose with an unknown animation id is
    /// skipped in both passes, so it is logged twice: once as an error and once as a plain log.
    /// </summary>
    void _setupPose()
    {
        var poses = connection.Table<Pose>().ToList();
        foreach (var i in poses)
        {
            if (!animationDictionary.ContainsKey(i.BodyAnimationAssetId)) {
                Debug.LogError("Body Animation Not Found : ID: " + i.BodyAnimationAssetId + " Pose: " + i.PoseId);
                continue;
            }
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.animation.ToString();
            bundle.UnlockLevel = i.UnlockLevel;
            bundle.FileName = animationDictionary[i.BodyAnimationAssetId].FileName;
            bundle.BundleId = animationDictionary[i.BodyAnimationAssetId].AssetLibraryAnimationId;
            bundle.Create();
        }
 
        foreach (var i in poses)
        {
            if (!animationDictionary.ContainsKey(i.BodyAnimationAssetId))
            {
                Debug.Log("Body Animation Not Found : ID: " + i.BodyAnimationAssetId + " Pose: " + i.PoseId);
                continue;
            }
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.pose_thumbnail.ToString();
            bundle.UnlockLevel = i.UnlockLevel;
            // Thumbnail records carry only the file name, with no BundleId.
            bundle.FileName = i.Thumbnail;
            bundle.Create();
        }
    }
 
    /// <summary>
    /// Mirrors _setupPose for face animations. Thumbnails are also labelled pose_thumbnail, so
    /// expressions and poses share that asset type.
    /// </summary>
    void _setupExpression()
    {
        var expressions = connection.Table<Expression>().ToList();
        foreach (var i in expressions)
        {
            if (!animationDictionary.ContainsKey(i.FaceAnimationAssetId)) {
                Debug.Log("Face Animation Not Found : ID: " + i.FaceAnimationAssetId + " Expression: " + i.ExpressionId );
                continue;
            }
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.animation.ToString();
            bundle.UnlockLevel = i.UnlockLevel;
            bundle.FileName = animationDictionary[i.FaceAnimationAssetId].FileName;
            bundle.BundleId = animationDictionary[i.FaceAnimationAssetId].AssetLibraryAnimationId;
            bundle.Create();
        }
 
        foreach (var i in expressions)
        {
            if (!animationDictionary.ContainsKey(i.FaceAnimationAssetId))
            {
                Debug.Log("Face Animation Not Found : ID: " + i.FaceAnimationAssetId + " Expression: " + i.ExpressionId);
                continue;
            }
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.pose_thumbnail.ToString();
            bundle.UnlockLevel = i.UnlockLevel;
            bundle.FileName = i.Thumbnail;
            bundle.Create();
        }
    }
 
    /// <summary>
    /// Adds two records per furniture, the thumbnail then the bundle. Only the first furniture
    /// using a given StreamingBundleFilename gets records; later ones are logged as duplicates and
    /// their thumbnails are not recorded.
    /// </summary>
    void _setupFurniture()
    {
        var furnitures = connection.Table<Furniture>().ToList();
        foreach (var i in furnitures)
        {
            if (furnitureDictionary.ContainsKey(i.StreamingBundleFilename)) 
            {
                Debug.LogError(" duplicated furniture id : " + i.FurnitureId + " , boutique id:"+i.BoutiqueId + " ,unlock level:"+i.UnlockLevel + " ,StreamingBundleFilename:"+i.StreamingBundleFilename);
                continue;
            }
            // Registering the filename here also makes _setupBoutiqueDefaultFurniture skip that
            // file if it runs afterwards.
            furnitureDictionary.Add(i.StreamingBundleFilename,i);
 
            var p = i.UnlockLevel;
 
            var bundleTh = new BundleDownloadInfo();
            bundleTh.AssetType = AssetType.furniture_thumbnail.ToString();
            bundleTh.UnlockLevel = i.UnlockLevel;
            bundleTh.FileName = i.Thumbnail;
            bundleTh.Create();
 
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.furniture_asset_bundle.ToString();
            bundle.UnlockLevel = i.UnlockLevel;
            bundle.FileName = i.StreamingBundleFilename;
            bundle.Create();
        }
    }
 
    /// <summary>
    /// Adds furniture placed in boutiques by default, at the lower of the furniture's and the
    /// boutique's unlock levels. For example, furniture at 12 in a boutique at 5 gives 5. Each
    /// default row costs two extra table queries.
    /// </summary>
    void _setupBoutiqueDefaultFurniture()
    {
        var defitems = connection.Table<BoutiqueDefaultFurniture>().ToList();
        foreach (var df in defitems) {
            // First throws when no row matches, so a default row pointing at a missing furniture
            // or boutique stops the whole method.
            var currentfurn = connection.Table<Furniture>().Where(x => x.FurnitureId == df.FurnitureId).First();
            // Unlike _setupFurniture, this skips an already seen filename without logging. If
            // _setupFurniture ran first, every file it recorded keeps the furniture's own level
            // rather than the boutique minimum.
            if (furnitureDictionary.ContainsKey(currentfurn.StreamingBundleFilename)) continue;
            furnitureDictionary.Add(currentfurn.StreamingBundleFilename,currentfurn);
 
            var currentbout = connection.Table<Boutique>().Where(x => x.BoutiqueId == df.BoutiqueId).First();
 
            // Keeps the smaller level; when the two are equal, the boutique's level is used, which
            // is the same number.
            int unlockLevel = currentfurn.UnlockLevel >= currentbout.UnlockLevel ? currentbout.UnlockLevel : currentfurn.UnlockLevel;   
 
            var bundleTh = new BundleDownloadInfo();
            bundleTh.AssetType = AssetType.furniture_thumbnail.ToString();
            bundleTh.UnlockLevel = unlockLevel;
            bundleTh.FileName = currentfurn.Thumbnail;
            bundleTh.Create();
 
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.furniture_asset_bundle.ToString();
            bundle.UnlockLevel = unlockLevel;
            bundle.FileName = currentfurn.StreamingBundleFilename;
            bundle.Create();
        }
    }
    
    /// <summary>
    /// The unlock level is the lowest of the wallpaper's own level and the levels of every boutique
    /// that uses it as the default wallpaper. Wallpaper 10 used by boutiques at 6 and 3 gives 3.
    /// </summary>
    void _setupWallpaper()
    {
        var wallpapers = connection.Table<Wallpaper>().ToList();
        foreach (var w in wallpapers)
        {
            string expiryTag = string.Empty;
            if (wallpaperDictionary.ContainsKey(w.ResourcePath)) 
            {
                Debug.LogError(" duplicated wallpaper id ! " + w.WallpaperId);
                continue;
            }
            wallpaperDictionary.Add(w.ResourcePath,w);
 
            // Runs one boutique query per wallpaper.
            var currentbouts = connection.Table<Boutique>().Where(x => x.DefaultWallpaperId == w.WallpaperId).ToList();
            int unlockLevel = w.UnlockLevel;
            foreach(var currentbout in currentbouts) {                
 
                if (currentbout.UnlockLevel < unlockLevel) unlockLevel = currentbout.UnlockLevel;
 
                    // The tag comes from the last listed boutique that is seasonal or expired.
                    // With boutique A expired followed by B seasonal, the result is seasonal; in
                    // the reverse order it is expired. If _setupBoutique has not run, both lists
                    // are empty and the tag stays empty.
                    if (_expiredBoutique.Contains(currentbout.BoutiqueId))
                        expiryTag = expiredTag;
                    if (_seasonalBoutique.Contains(currentbout.BoutiqueId))
                        expiryTag = seasonalTag;
            }
            
            var bundleTh = new BundleDownloadInfo();
            bundleTh.AssetType = AssetType.wallpaper_thumbnail.ToString();
            bundleTh.UnlockLevel = unlockLevel;
            bundleTh.FileName = w.Thumbnail;
            // The thumbnail and the bundle record get the same tag.
            bundleTh.Brand = expiryTag;
            bundleTh.Create();
 
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.wallpaper_asset_bundle.ToString();
            bundle.UnlockLevel = unlockLevel;
            bundle.FileName = w.StreamingBundleFilename;
            bundle.Brand = expiryTag;
            bundle.Create();
        }
    }
 
    /// <summary>
    /// Adds only a thumbnail record per tile, tagged by its own boutique's status. _setupBoutique
    /// puts a boutique in at most one list, so at most one of the two checks matches.
    /// </summary>
    void _setupFloorTile()
    {
        var floortiles = connection.Table<FloorTile>().ToList();
        foreach (var i in floortiles)
        {
            string expiryTag = string.Empty;
            if (_seasonalBoutique.Contains(i.BoutiqueId)) 
                expiryTag = seasonalTag;
            if (_expiredBoutique.Contains(i.BoutiqueId))
                expiryTag = expiredTag;
 
            var bundleTh = new BundleDownloadInfo();
            bundleTh.AssetType = AssetType.floor_tile_thumbnail.ToString();
            bundleTh.UnlockLevel = i.UnlockLevel;
            bundleTh.FileName = i.Thumbnail;
            bundleTh.Brand = expiryTag;
            bundleTh.Create();
        }
    }
 
    /// <summary>
    /// Makes five passes over the contests, each adding one kind of record with the contest's
    /// level, brand and bundle id. The first two passes need the item named by RewardGreatValue and
    /// skip, logging each time, contests whose item is missing. The image passes do not, so such
    /// contests still get moodboard and tip records.
    /// </summary>
    void _setupContest()
    {
        var result = connection.Table<Contest>().ToList();
 
        foreach (var i in result)
        {
            var rewardGreatValue = i.RewardGreatValue;
            if (!itemDictionary.ContainsKey(rewardGreatValue)) {
                Debug.Log("Item Not Found : ID: " + rewardGreatValue + " Contest: " + i.ContestId);
                continue;
            }
            var item = itemDictionary[rewardGreatValue];
            //efa file is another step            
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.contest_item_thumbnail.ToString();
            bundle.UnlockLevel = i.UnlockLevel;
            // An item whose AssetType is efa uses its efa thumbnail; any other item uses its JSON
            // thumbnail.
            bundle.FileName = (item.AssetType == "efa") ? item.EfaThumbnailFileName : item.JsonThumbnailFileName;
            bundle.Brand = i.Brand;
            bundle.BundleId = i.BundleId;
            bundle.Create();
        }
 
        foreach (var i in result)
        {
            var rewardGreatValue = i.RewardGreatValue;
            if (!itemDictionary.ContainsKey(rewardGreatValue)) {
                Debug.Log("Item Not Found : ID: " + rewardGreatValue + " Contest: " + i.ContestId);
                continue;
            }
            var item = itemDictionary[rewardGreatValue];
 
            // Only efa items get a record for the item file itself.
            if (item.AssetType == "efa") {
                //instead of loading animationId, loading efa directly
                var bundle = new BundleDownloadInfo();
                bundle.AssetType = AssetType.contest_item_efa.ToString();
                bundle.UnlockLevel = i.UnlockLevel;
                bundle.FileName = item.EfaFileName;
                bundle.Brand = i.Brand;
                bundle.BundleId = i.BundleId;
                bundle.Create();
            }
        }
 
        foreach(var i in result) {
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.contest_image_moodboard.ToString();
            bundle.UnlockLevel = i.UnlockLevel;
            bundle.FileName = i.MoodboardBg;
            bundle.Brand = i.Brand;
            bundle.BundleId = i.BundleId;
            bundle.Create();
        }
 
        foreach (var i in result) {
            // Only fashion contests get a fashion background record; the moodboard and tip passes
            // cover every contest.
            if (i.IsFashionContest) {
                var bundle = new BundleDownloadInfo();
                bundle.AssetType = AssetType.contest_image_fashion_bg.ToString();
                bundle.UnlockLevel = i.UnlockLevel;
                bundle.FileName = i.FashionBg;
                bundle.Brand = i.Brand;
                bundle.BundleId = i.BundleId;
                bundle.Create();
            }
        }
 
        foreach (var i in result) {
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.contest_image_tip.ToString();
            bundle.UnlockLevel = i.UnlockLevel;
            bundle.FileName = i.TipImage;
            bundle.Brand = i.Brand;
            bundle.BundleId = i.BundleId;
            bundle.Create();
        }
    }
 
    /// <summary>
    /// Adds four records per boutique and also sorts boutiques into the seasonal and expired lists
    /// that _setupWallpaper and _setupFloorTile read.
    /// </summary>
    void _setupBoutique()
    {
        var result = connection.Table<Boutique>().ToList();
        
        foreach (var i in result)
        {
            string expiryTag = string.Empty;
            // An EndTime equal to MinValue means no end, which leaves the tag empty. Otherwise
            // EndTime is compared to the local clock at run time: a future time means seasonal,
            // and now or earlier means expired. The same data exported on different days can
            // therefore be tagged differently.
            if (i.EndTime > DateTime.MinValue)
            {
                if (i.EndTime > DateTime.Now) 
                { 
                    expiryTag = seasonalTag; 
                    _seasonalBoutique.Add(i.BoutiqueId); 
                }
                else 
                { 
                    expiryTag = expiredTag; 
                    _expiredBoutique.Add(i.BoutiqueId); 
                }
            }
            
            // All four records share the level, boutique id and tag, and differ only in asset type
            // and file.
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.boutique_asset_bundle.ToString();
            bundle.UnlockLevel = i.UnlockLevel;
            bundle.FileName = i.ShopPrefab;
            bundle.BundleId = i.BoutiqueId;
            bundle.Brand = expiryTag;
            bundle.Create();
 
            bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.boutique_floor_tile_asset_bundle.ToString();
            bundle.UnlockLevel = i.UnlockLevel;
            bundle.FileName = i.StreamingBundleFilename;
            bundle.BundleId = i.BoutiqueId;
            bundle.Brand = expiryTag;
            bundle.Create();
 
            bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.boutique_shop_loading_screen.ToString();
            bundle.UnlockLevel = i.UnlockLevel;
            bundle.FileName = i.LoadingScreenFileName;
            bundle.BundleId = i.BoutiqueId;
            bundle.Brand = expiryTag;
            bundle.Create();
 
            bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.boutique_shop_dressup_screen.ToString();
            bundle.UnlockLevel = i.UnlockLevel;
            bundle.FileName = i.DressupScreenFileName;
            bundle.BundleId = i.BoutiqueId;
            bundle.Brand = expiryTag;
            bundle.Create();
        }
    }
 
    /// <summary>
    /// Raises level 0 to 1, for both the thumbnail and every item the character owns.
    /// </summary>
    void _setupCharacters()
    {
        var characters = connection.Table<Character>().ToList();
 
        var bundle = new BundleDownloadInfo();
        foreach (var c in characters)
        {
            bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.character_thumbnail.ToString();
            bundle.UnlockLevel = c.UnlockLevel == 0 ? 1 : c.UnlockLevel;
            bundle.FileName = c.Thumbnail;
            bundle.Create();
        }
        
        foreach(var c in characters) {
            // Runs one CharacterItem query per character.
            var charitems = connection.Table<CharacterItem>().Where(x => x.CharacterId == c.CharacterId).ToList();
 
            foreach (var ci in charitems) {
  
                var itemFirst = ci.ItemId;
                if (!itemDictionary.ContainsKey(itemFirst))
                {
                    // An item id missing from itemDictionary is logged and skipped; the
                    // character's other items still get records.
                    Debug.Log("Item Not Found : ID: " + itemFirst + " CharacterItem: " + ci.CharacterItemId + " Character: " + c.CharacterId);
                    continue;
                }
                var itemSecond = itemDictionary[itemFirst];
 
                bundle = new BundleDownloadInfo();
                bundle.AssetType = AssetType.item.ToString();
                bundle.UnlockLevel = c.UnlockLevel == 0 ? 1 : c.UnlockLevel;
                bundle.FileName = itemSecond.AssetType;
                bundle.BundleId = itemSecond.ItemId;
                bundle.Create();
            }
        }
    }
 
    /// <summary>
    /// Raises level 0 to 1, as _setupCharacters does.
    /// </summary>
    void _setupOccasions()
    {
        var occasions = connection.Table<Occasions>().ToList();
        foreach (var i in occasions)
        {
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.occasions_thumbnail.ToString();
            bundle.UnlockLevel = i.Level == 0 ? 1 : i.Level;
            bundle.FileName = i.Thumbnail;
            bundle.Create();
        }
    }
 
    /// <summary>
    /// Adds four fixed background files from DailySpecialPanelViewModel, always at level 1 with no
    /// id or tag.
    /// </summary>
    void _setupDailySpecial()
    {
        var bundle = new BundleDownloadInfo();
        bundle.AssetType = AssetType.daily_special.ToString();
        bundle.UnlockLevel = 1;
        bundle.FileName = DailySpecialPanelViewModel.DAILY_SPECIAL_BG;
        bundle.Create();
 
        bundle = new BundleDownloadInfo();
        bundle.AssetType = AssetType.daily_special.ToString();
        bundle.UnlockLevel = 1;
        bundle.FileName = DailySpecialPanelViewModel.ON_SALE_BG;
        bundle.Create();
 
        bundle = new BundleDownloadInfo();
        bundle.AssetType = AssetType.daily_special.ToString();
        bundle.UnlockLevel = 1;
        bundle.FileName = DailySpecialPanelViewModel.DAILY_SPECIAL_DRESSUP_BG;
        bundle.Create();
 
        bundle = new BundleDownloadInfo();
        bundle.AssetType = AssetType.daily_special.ToString();
        bundle.UnlockLevel = 1;
        bundle.FileName = DailySpecialPanelViewModel.ON_SALE_DRESSUP_BG;
        bundle.Create();
    }
 
    /// <summary>
    /// Records each dialog animation at the lowest level at which a dialog using it can appear.
    /// Fixed ids are added first at level 1. Slides of the two configured slideshows and of quest
    /// dialogs then lower each animation's level in animationIdDictionary, and only lowered entries
    /// are written.
    /// </summary>
    void _setupDialogAnimations()
    {
        //hard coded animation Id because they have different readable content
        //may need to take time to search it
        var srAnimationIds = new int[]{337,633,611,610,639,640,689, 7,8,9,10}; //service agent action include 0 as idle, and non-loopable anims
        foreach (var i in srAnimationIds) {
            // The indexer throws KeyNotFoundException if any listed id is absent from the
            // animation table.
            var anim = animationDictionary[i];
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.animation.ToString();
            bundle.UnlockLevel = 1;
            bundle.FileName = anim.FileName;
            bundle.BundleId = anim.AssetLibraryAnimationId;
            bundle.Create();
        }
        
        var key1 = "VideoRequestLevel";
        var key2 = "VideoRequestOpenDialogCode";
        var key3 = "VideoRequestCloseDialogCode";
 
        // Reads up to three general_config rows by key; any key that is absent leaves the default
        // set below.
        var generalConfigList = connection.Query<GeneralConfig>(string.Format("select * from general_config where key = \"{0}\" or key = \"{1}\" or key = \"{2}\" ", key1, key2, key3));
 
        string openDialogCode = string.Empty;
        string closeDialogCode = string.Empty;
        int playAnimOtherDialogLevel = 0;
        foreach (var g in generalConfigList) {
            // int.Parse throws on a non-numeric value. If the level key is absent, the level stays
            // 0 and the slideshow animations are recorded at level 0.
            if (g.Key == key1)
                playAnimOtherDialogLevel = int.Parse(g.Value);            
            if (g.Key == key2)
                openDialogCode = g.Value;
            if (g.Key == key3)
                closeDialogCode = g.Value;
        }
 
        var slides = connection.Table<Slide>().ToList();        
        var slideshows = connection.Table<Slideshow>().ToDictionary(x => x.SlideshowId);
 
        //Choose slideshow version, by default the tutorial, but hard coded, can be improved
        List<int> slideshowVersionIds = new List<int>();
        // Slideshow ids are collected only when both codes are set. If either is missing, only the
        // quest pass below lowers levels.
        if (!String.IsNullOrEmpty(openDialogCode)
            && !String.IsNullOrEmpty(closeDialogCode))
        {
            var openDialogCodeSlideShows = connection.Query<Slideshow>("select * from slideshow where code = ? or code = ? ", openDialogCode, closeDialogCode);
            foreach (var s in openDialogCodeSlideShows)
            {
                slideshowVersionIds.Add(s.SlideshowId);
            }
        }
        
        // An entry only ever moves down: its first value is a start value, and later slides
        // replace it only with a smaller level.
        Dictionary<int, int> animationIdDictionary = new Dictionary<int, int>(); //key animationId, value unlockLevel
        foreach (var s in slides) {
            if (slideshowVersionIds.Contains(s.SlideshowId))
            {
                // Face animations start directly at the configured level, while body animations
                // start at NO_UNLOCK_LEVEL and drop to it. Both end at the configured level
                // whenever it is below 1000.
                if (!animationIdDictionary.ContainsKey(s.FaceAnimationAssetId))
                        animationIdDictionary.Add(s.FaceAnimationAssetId,playAnimOtherDialogLevel);
                if (playAnimOtherDialogLevel < animationIdDictionary[s.FaceAnimationAssetId])
                    animationIdDictionary[s.FaceAnimationAssetId] = playAnimOtherDialogLevel;
                
                if (!animationIdDictionary.ContainsKey(s.BodyAnimationAssetId))
                        animationIdDictionary.Add(s.BodyAnimationAssetId,NO_UNLOCK_LEVEL);
                if (playAnimOtherDialogLevel < animationIdDictionary[s.BodyAnimationAssetId])
                    animationIdDictionary[s.BodyAnimationAssetId] = playAnimOtherDialogLevel;
            }
            
            //check whether current dialog somewhere open in the level, will need parse special level || >
            var relatedQuest = connection.Query<Quest>("select * from quest where open_dialog_id = ? or close_dialog_id = ? ", s.SlideshowId, s.SlideshowId).FirstOrDefault();
            
            if (relatedQuest != null) {
                
                // An id of 0 is logged but still entered, so it reaches the not-found check below.
                if (s.FaceAnimationAssetId == 0) Debug.LogError("face animation is 0 !? , content " + s.Content);
                if (s.BodyAnimationAssetId == 0) Debug.LogError("body animation is 0 !? , content " + s.Content);
 
                
                // Trace: a body animation first seen here starts at 1000. A quest with
                // RequiredLevel 7 lowers it to 7, and a later quest slide at 4 lowers it to 4.
                if (!animationIdDictionary.ContainsKey(s.FaceAnimationAssetId))
                        animationIdDictionary.Add(s.FaceAnimationAssetId,NO_UNLOCK_LEVEL);
                if (relatedQuest.RequiredLevel < animationIdDictionary[s.FaceAnimationAssetId])
                    animationIdDictionary[s.FaceAnimationAssetId] = relatedQuest.RequiredLevel;
                
                if (!animationIdDictionary.ContainsKey(s.BodyAnimationAssetId))
                        animationIdDictionary.Add(s.BodyAnimationAssetId,NO_UNLOCK_LEVEL);
                if (relatedQuest.RequiredLevel < animationIdDictionary[s.BodyAnimationAssetId])
                    animationIdDictionary[s.BodyAnimationAssetId] = relatedQuest.RequiredLevel;
            }
            
        }
        
        foreach(var iFirst in animationIdDictionary.Keys) {
            var unlockLevel = animationIdDictionary[iFirst];
            // Entries never lowered below the start value produce no record.
            if (unlockLevel == NO_UNLOCK_LEVEL) continue;
            if (!animationDictionary.ContainsKey(iFirst)) {
                // An id absent from the animation table is logged, with an extra note when it is
                // 0, and skipped.
                Debug.LogError("Animation not found, ID: " + iFirst + " " + ((iFirst == 0)?" - must not be 0":""));
                continue;
            }
            
            var anim = animationDictionary[iFirst];
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.animation.ToString();
            bundle.UnlockLevel = unlockLevel;
            bundle.FileName = anim.FileName;
            bundle.BundleId = anim.AssetLibraryAnimationId;
            bundle.Create();
        }
        
    }
 
    /// <summary>
    /// Matches test assets through itemDictionary; ids not found there only produce a warning.
    /// </summary>
    void _setupTestAssets()
    {
        //asset that never need to sought under boutique asset, or any looping assets.
        //will ALWAYS put in 2000.
 
        var testAssets = connection.Table<TestAsset>().ToList();
        foreach (var asset in testAssets) {
            Item currentAsset = null;
            if (itemDictionary.ContainsKey(asset.ItemId))
            {
                currentAsset = itemDictionary[asset.ItemId];
                var bundle = new BundleDownloadInfo();
                bundle.AssetType = AssetType.item.ToString();
                bundle.UnlockLevel = 2000;
                bundle.FileName = currentAsset.AssetType;
                bundle.BundleId = currentAsset.ItemId;
                bundle.Create();
            }
            else
            {
                Debug.LogWarning("ItemId not found in test asset, ItemId: " + asset.ItemId);
            }
        }
    }
 
    /// <summary>
    /// Records vip deal contents that cannot already be had from a character: a content whose
    /// UnlockId equals any CharacterItem's ItemId is skipped. UnlockLevel is not set here, so the
    /// record keeps whatever default BundleDownloadInfo gives it.
    /// </summary>
    void _setupVipItem() 
    {
        var specialDealContents = connection.Table<SpecialDealContent>().ToList();
        specialDealContents = specialDealContents.Where(x => x.ContentTypeName == "vip").ToList();
        var characterItems = connection.Table<CharacterItem>().ToList();
        
        foreach (var content in specialDealContents) {
            if (characterItems.Where(x => x.ItemId == content.UnlockId).Count() > 0) continue;
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.vip_item.ToString();
            bundle.BundleId = content.ContentDealId;
            // FileName holds the unlock id as text and Brand holds the unlock type, not a file
            // path.
            bundle.FileName = content.UnlockId.ToString();
            bundle.Brand = content.UnlockType;
            bundle.Create();
        }
    }
 
    /// <summary>
    /// Adds an image and an icon for every deal at its MinBundleLevel. Contents are added only for
    /// deals at level 4 or above.
    /// </summary>
    void _setupSpecialDeals() 
    {
        
        var specialDeals = connection.Table<SpecialDeal>().ToList();
        var contentSpecialDeal = connection.Table<SpecialDealContent>().ToList();
        var characterItems = connection.Table<CharacterItem>().ToList();
        
        foreach (var deal in specialDeals) {
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.special_deal_image.ToString();
            bundle.UnlockLevel = deal.MinBundleLevel;
            bundle.FileName = deal.DealImage;
            bundle.BundleId = deal.SpecialDealId;
            bundle.Create();
            
            bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.special_deal_icon.ToString();
            bundle.UnlockLevel = deal.MinBundleLevel;
            bundle.FileName = deal.Thumbnail;
            bundle.BundleId = deal.SpecialDealId;
            bundle.Create();
            
            // Deals below level 4 stop after their two images.
            if (deal.MinBundleLevel < 4) continue;
            // Takes only this deal's SPECIAL_DEAL contents. Character-owned unlocks are skipped,
            // as in _setupVipItem.
            var dealContent = contentSpecialDeal.Where(x => x.ContentDealId == deal.SpecialDealId
                && x.DealContentType == SpecialDealContent.ContentType.SPECIAL_DEAL).ToList();
            
            if (dealContent.Count > 0) {
                foreach (var content in dealContent) {
                    if (characterItems.Where(x => x.ItemId == content.UnlockId).Count() > 0) continue;
                    bundle = new BundleDownloadInfo();
                    bundle.AssetType = AssetType.special_deal_content.ToString();
                    bundle.UnlockLevel = deal.MinBundleLevel;
                    bundle.BundleId = deal.SpecialDealId;
                    bundle.FileName = content.UnlockId.ToString();
                    bundle.Brand = content.UnlockType;
                    bundle.Create();
                }
            }
        }    
    }
 
    /// <summary>
    /// Adds one thumbnail per tag, always at level 1.
    /// </summary>
    void _setupFeatureTags()
    {
        var features = connection.Table<FeatureTag>().ToList();
        foreach (var i in features)
        {
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.feature_tag_thumbnail.ToString();
            bundle.UnlockLevel = 1;
            bundle.FileName = i.Thumbnail;
            bundle.Create();
        }
    }
 
    /// <summary>
    /// Adds one image per VIP level row, always at level 1.
    /// </summary>
    void _setupVipLevelConfig()
    {
        var vips = connection.Table<VIPLevelConfig>().ToList();
        foreach (var i in vips)
        {
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.vip_level.ToString();
            bundle.UnlockLevel = 1;
            bundle.FileName = i.ImagePath;
            bundle.Create();
        }
    }
 
    /// <summary>
    /// Adds an image and an icon for every set. From level 4 up, it also adds the reward and each
    /// content entry, skipping any that a character owns.
    /// </summary>
    void _setupMysterySetConfig()
    {
        var mysterySets = connection.Table<MysterySet>().ToList();
        var mysterySetsContents = connection.Table<MysterySetContent>().ToList();
        var characterItems = connection.Table<CharacterItem>().ToList();
 
        foreach (var mystery in mysterySets)
        {
            var level = mystery.UnlockLevel;
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.mystery_set.ToString();
            bundle.UnlockLevel = level;
            bundle.FileName = mystery.ImagePath;
            bundle.Create();
            
            bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.mystery_set.ToString();
            bundle.UnlockLevel = level;
            bundle.FileName = mystery.IconPath;
            bundle.Create();
            
            if (mystery.UnlockLevel < 4) continue;
 
            var currentCharItem = characterItems.Where(x => x.ItemId == mystery.RewardContentId).Count();
            // When the reward is character-owned, the continue also skips the set's contents, not
            // only the reward record.
            if (currentCharItem > 0) continue;
            
            bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.mystery_set_content.ToString();
            bundle.UnlockLevel = mystery.UnlockLevel;
            bundle.BundleId = mystery.MysterySetId;
            bundle.FileName = mystery.RewardContentId.ToString();
            bundle.Brand = mystery.RewardContentTypeName;
            bundle.Create();
            
            var setContents = mysterySetsContents.Where(x => x.MysterySetId == mystery.MysterySetId).ToList();
            if (setContents.Count > 0) {
                foreach (var content in setContents) {
                    
                    if (characterItems.Where(x => x.ItemId == content.ContentId).Count() > 0) continue;
 
                    bundle = new BundleDownloadInfo();
                    bundle.AssetType = AssetType.mystery_set_content.ToString();
                    bundle.UnlockLevel = mystery.UnlockLevel;
                    bundle.BundleId = mystery.MysterySetId;
                    bundle.FileName = content.ContentId.ToString();
                    bundle.Brand = content.ContentTypeName;
                    bundle.Create();
                }
            }
        }
    }
 
    /// <summary>
    /// Copies Level as it is, unlike characters and occasions, so 0 stays 0.
    /// </summary>
    void _setupSlideBGConfig()
    {
        var backgrounds = connection.Table<SlideBG>().ToList();
        foreach (var bg in backgrounds)
        {
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.slide_bg.ToString();
            bundle.UnlockLevel = bg.Level;
            bundle.FileName = bg.ImagePathName;
            bundle.Create();
        }
    }
 
    /// <summary>
    /// Adds one image per category, always at level 1.
    /// </summary>
    void _setupCategoryConfig()
    {
        var cats = connection.Table<Category>().ToList();
        foreach (var cat in cats)
        {
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.category.ToString();
            bundle.UnlockLevel = 1;
            bundle.FileName = cat.ImagePath;
            bundle.Create();
        }
    }
 
    /// <summary>
    /// Adds one image per meta category, always at level 1.
    /// </summary>
    void _setupMetaCategoryConfig()
    {
        var metas = connection.Table<MetaCategory>().ToList();
        foreach (var meta in metas)
        {
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.meta_category.ToString();
            bundle.UnlockLevel = 1;
            bundle.FileName = meta.ImagePath;
            bundle.Create();
        }
    }
 
    /// <summary>
    /// Adds one record per type image, plus one fixed expand image after the loop, even when the
    /// table is empty.
    /// </summary>
    void _setupFurnitureTypeConfig()
    {
        var furnitureTypes = connection.Table<FurnitureType>().ToList();
        foreach (var furnitureType in furnitureTypes)
        {
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.furnitureType.ToString();
            bundle.UnlockLevel = 1;
            bundle.FileName = furnitureType.ImagePath;
            bundle.Create();
        }
        {
            var bundle = new BundleDownloadInfo ();
            bundle.AssetType = AssetType.furnitureType.ToString ();
            bundle.UnlockLevel = 1;
            bundle.FileName = "Category/furniture_type_expand.png";
            bundle.Create ();
        }
    }
 
    /// <summary>
    /// Adds large and small images for every brand, plus the same pair for manufacturers whose id
    /// is 5 or 6 only, all at level 1.
    /// </summary>
    void _setupBrandConfig()
    {
        var brands = connection.Table<Brand>().ToList();
        foreach (var brand in brands)
        {
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.brand.ToString();
            bundle.UnlockLevel = 1;
            bundle.FileName = brand.ImagePath;
            bundle.Create();
 
            bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.brand.ToString();
            bundle.UnlockLevel = 1;
            bundle.FileName = brand.SmallImagePath;
            bundle.Create();
        }
        {
            var manus = connection.Table<Manufacturer>().ToList();
            foreach (var manu in manus) {
                if (manu.ManufacturerId == 5 || manu.ManufacturerId == 6) {
                    var bundle = new BundleDownloadInfo();
                    bundle.AssetType = AssetType.brand.ToString();
                    bundle.UnlockLevel = 1;
                    bundle.FileName = manu.ImagePath;
                    bundle.Create();
 
                    bundle = new BundleDownloadInfo();
                    bundle.AssetType = AssetType.brand.ToString();
                    bundle.UnlockLevel = 1;
                    bundle.FileName = manu.SmallImagePath;
                    bundle.Create();
                }
            }
        }
    }
 
    /// <summary>
    /// Adds three images per reward deal set (image, icon and colourless icon) at the set's unlock
    /// level.
    /// </summary>
    void _setupRewardDealSetConfig()
    {
        var rewardDealSets = connection.Table<RewardDealSet>().ToList();
        foreach(var rd in rewardDealSets)
        {
            var bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.reward_deal_set.ToString();
            bundle.UnlockLevel = rd.UnlockLevel;
            bundle.FileName = rd.ImagePath;
            bundle.Create();
 
            bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.reward_deal_set.ToString();
            bundle.UnlockLevel = rd.UnlockLevel;
            bundle.FileName = rd.IconPath;
            bundle.Create();
 
            bundle = new BundleDownloadInfo();
            bundle.AssetType = AssetType.reward_deal_set.ToString();
            bundle.UnlockLevel = rd.UnlockLevel;
            bundle.FileName = rd.ColorlessIconPath;
            bundle.Create();
        }
    }
 
    #endregion      
 
    /// <summary>
    /// Records store these values by name through ToString, so renaming a member changes the text
    /// written, while reordering members changes nothing.
    /// </summary>
    public enum AssetType {
        pose_thumbnail,
        wallpaper_thumbnail,
        wallpaper_asset_bundle, 
        floor_tile_thumbnail,
        contest_item_thumbnail,
        contest_item_efa,
        contest_image_moodboard,
        contest_image_fashion_bg,
        contest_image_tip,
        animation,
        furniture_thumbnail,
        furniture_asset_bundle,
        props_asset_bundle,
        props_thumbnail,
        displaygraphic_asset_bundle,
        boutique_asset_bundle,
        boutique_floor_tile_asset_bundle,
        boutique_shop_loading_screen,
        boutique_shop_dressup_screen,
        character_thumbnail, 
        slide_animation,
        item,
        special_deal_icon,
        special_deal_content,
        special_deal_image,
        feature_tag_thumbnail,
        vip_level,
        mystery_set,
        mystery_set_content,
        slide_bg,
        category,
        furnitureType,
        brand,
        occasions_thumbnail,
        daily_special,
        meta_category,
        reward_deal_set,
        daily_item,
        vip_item,
        expiry_item
    };
}
