/*
 * Imports contest definitions from a CSV file into the database that the caller's SQLite
 * connection points to. Import(SQLiteConnection) first loads the Item table so that the reward
 * asset id in each row can be turned into an item id. It then reads every row marked for import,
 * maps its type, converts its start and end times to Unix seconds, fills the reward, threshold and
 * unlock fields, and creates a Contest. Errors within a row are caught and logged, so one bad row
 * does not stop the rows after it. The stopwatch helpers log elapsed milliseconds under string
 * tags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EvdaFen.Data;
using Debug=UnityEngine.Debug;

using SellaZo.Models.DB;

using SQLite;
using System.Diagnostics;

namespace SellaZo.CSVImporters
{
    public class ContestBrand
    {
        public int brand_id;
        public string displayName;
        public string classification;

        public ContestBrand(int id, string name, string classi)
        {
            brand_id = id;
            displayName = name;
            classification = classi;
        }
    }

    public class ContestImporter : CsvImporter
    {
        /// <summary>
        /// The Unix epoch in UTC, used as the zero point for the timestamps.
        /// </summary>
        DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public Dictionary<string, Stopwatch> sws = new Dictionary<string, Stopwatch>();

        Dictionary<string, Product> productDictionary;
        Dictionary<string, YouCustomization> youDictionary;
        List<Item> itemDictionary;
        SQLiteConnection Connection;

        public ContestImporter(string csvFilename) : base(csvFilename) { }

        /// <summary>
        /// Starts a new stopwatch for an unknown tag, or resets and restarts the existing one.
        /// LogProfile and EndProfile do nothing for unknown tags.
        /// </summary>
        public void StartProfile(string tag)
        {
            Stopwatch sw = Stopwatch.StartNew();
            if (!sws.ContainsKey(tag))
            {
                sws.Add(tag, sw);
                sw.Start();
            }
            else
            {
                sws[tag].Reset();
                sws[tag].Start();
            }
        }

        /// <summary>
        /// Logs the elapsed time without stopping the stopwatch, so it can be called repeatedly
        /// between StartProfile and EndProfile.
        /// </summary>
        public void LogProfile(string tag, string checkPointName)
        {
            if (sws.ContainsKey(tag))
            {
                UnityEngine.Debug.Log(tag + " Time: " + sws[tag].Elapsed.TotalMilliseconds + "ms at checkPoint: " + checkPointName);
            }
        }

        public void EndProfile(string tag)
        {
            if (sws.ContainsKey(tag))
            {
                UnityEngine.Debug.Log(tag + " Time: " + sws[tag].Elapsed.TotalMilliseconds + "ms");
                sws[tag].Stop();
            }
        }

        public void Import(SQLiteConnection connection)
        {
            Connection = connection;
            // ToDictionary throws if two rows share a Name. This happens before any contest is
            // read.
            productDictionary = Connection.Table<Product>().ToDictionary(x => x.Name);
            youDictionary = Connection.Table<YouCustomization>().ToDictionary(x => x.Name);
            // Must be loaded before the loop, because _getItemIDwithProductOrYouCust searches this
            // list.
            itemDictionary = Connection.Table<Item>().ToList();

            var reqs = csvContext.Read<ContestReqirementRecord>(CsvFilePath, csvFileDescription).ToList();
            foreach (ContestReqirementRecord record in reqs)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                {
                    continue;
                }

                var contest = new Contest();
                contest.ContestId = ParseInt(record.ContestId);

                try
                {
                    // The four known words map to sn_ type strings. Boutique gets no background
                    // id, while the others reuse the contest id. Any other word leaves the type
                    // and background id at their defaults.
                    switch (record.ContestType)
                    {
                        case "Fashion":
                            contest.ContestType = "sn_fashion";
                            contest.FashionBgId = ParseInt(record.ContestId);
                            break;
                        case "Boutique":
                            contest.ContestType = "sn_boutique";
                            contest.FashionBgId = 0;
                            break;
                        case "Makeup":
                            contest.ContestType = "sn_makeup";
                            contest.FashionBgId = ParseInt(record.ContestId);
                            break;
                        case "Daily":
                            contest.ContestType = "sn_daily";
                            contest.FashionBgId = ParseInt(record.ContestId);
                            break;
                        default:
                            break;
                    }
                    contest.Classification = record.Classification;

                    TimeSpan start;
                    TimeSpan end;

                    // Contests with ids up to 20747 treat the parsed time as local time and
                    // convert it to UTC first. Higher ids subtract the epoch directly, so their
                    // wall-clock time is taken as UTC. For example, "1970-01-02 00:00" then gives
                    // 86400 seconds.
                    if (int.Parse(record.ContestId) <= 20747)
                    {
                        DateTime startTime = Convert.ToDateTime(record.StartTime);
                        start = startTime.ToUniversalTime() - Epoch;
                        DateTime endTime = Convert.ToDateTime(record.EndTime);
                        end = endTime.ToUniversalTime() - Epoch;
                    }
                    else
                    {
                        start = Convert.ToDateTime(record.StartTime) - Epoch;
                        end = Convert.ToDateTime(record.EndTime) - Epoch;
                    }

                    TimeSpan localutc = DateTime.UtcNow - Epoch;

                    // The type is set only for this exact word in any case; other values and an
                    // empty cell leave the default.
                    if (record.RewardParticipantType != null && record.RewardParticipantType.ToLower().Equals("coins"))
                    {
                        contest.RewardParticipantType = "coin";
                    }
                    if (record.RewardGoodType != null && record.RewardGoodType.ToLower().Equals("gems"))
                    {
                        contest.RewardGoodType = "gem";
                    }
                    contest.RewardGreatType = "item";
                    contest.Title = record.Title;
                    contest.Detail = record.Detail;
                    // These DateTime fields keep the parsed time as written, unlike the timestamps
                    // above.
                    contest.StartTime = Convert.ToDateTime(record.StartTime);
                    contest.EndTime = Convert.ToDateTime(record.EndTime);
                    // The cast truncates any fractional seconds.
                    contest.StartTimestamp = (int)start.TotalSeconds;
                    contest.EndTimestamp = (int)end.TotalSeconds;
                    contest.MaxVoting = ParseInt(record.MaxVoting);
                    contest.MaxVotingPerPlayer = ParseInt(record.MaxVotingPerPlayer);
                    contest.AlreadyVoted = 0;
                    contest.RewardParticipantValue = ParseInt(record.RewardParticipantValue);
                    contest.RewardGoodValue = ParseInt(record.RewardGoodValue);

                    int itemId = 0;
                    // The RewardGreatValue cell holds an asset library id, not an item id. If it
                    // is not a number, int.Parse throws, and the row ends up in the catch below.
                    _getItemIDwithProductOrYouCust(int.Parse(record.RewardGreatValue), out itemId);
                    // A missing item or an inverted time range is only logged. The contest is
                    // still created, with a reward of 0 in the first case.
                    if (itemId == 0)
                    {
                        UnityEngine.Debug.LogError(String.Format("contest id :{0} item display name:{1} , itemid : {2}",record.ContestId, record.RewardGreatValue, itemId));
                    }
                    if (contest.StartTimestamp >= contest.EndTimestamp)
                    {
                        UnityEngine.Debug.LogError(String.Format("contest id:{0} has Start time >= End time // Start: {1} TO End: {2}",record.ContestId, record.StartTime, record.EndTime));
                    }
                    contest.RewardGreatValue = itemId;
                    // The percent sign is stripped before parsing, so "25%" becomes 25. A null
                    // cell makes Regex.Replace throw, which skips the row.
                    contest.ParticipantResultPercent = ParseInt(RemovePercent(record.ParticipantResultPercent));
                    contest.GoodResultPercent = ParseInt(RemovePercent(record.GoodResultPercent));
                    contest.GreatResultPercent = ParseInt(RemovePercent(record.GreatResultPercent));
                    contest.TopLowValue = ParseInt(record.TopLowValue);
                    contest.TopMidValue = ParseInt(record.TopMidValue);
                    contest.TopHighValue = ParseInt(record.TopHighValue);
                    contest.TopLowGems = ParseInt(record.TopLowGems);
                    contest.TopMidGems = ParseInt(record.TopMidGems);
                    contest.TopHighGems = ParseInt(record.TopHighGems);
                    contest.TableName = "NULL";
                    contest.BasePercent = 50;
                    contest.ReqKey = ParseInt(record.ReqKey);
                    contest.RewardKey = 1;
                    contest.RewardCoins = 120;
                    contest.UnlockCoins = ParseInt(record.UnlockCoins);
                    contest.UnlockGems = ParseInt(record.UnlockGems);
                    contest.RewardItemName = record.RewardItemName;

                    if ( string.IsNullOrEmpty(record.RewardItemName)){
                        UnityEngine.Debug.LogErrorFormat("reward item name is empty , contest id:{0}", record.ContestId);
                        }
                    
                    contest.UnlockLevel = ParseInt(record.UnlockLevel);
                    contest.MoodboardBgId = ParseInt(record.ContestId);
                    contest.RewardItemBg = record.RewardItemBg;
                    contest.OptionalZoomLevel = ParseInt(record.OptionalZoomLevel);
                    contest.OptionalRotateAngle = ParseInt(record.OptionalRotateAngle);
                    contest.MaxVoteLevel = ParseInt(record.MaxVoteLevel);
                    contest.MaxLevel = ParseInt(record.MaxLevel);
                    contest.Brand = "evdafen";
                    contest.Create();

                }
                catch (Exception e)
                {

                    UnityEngine.Debug.LogError("contest: " + contest.ContestId);
                    UnityEngine.Debug.LogError(e);

                }

            }
        }

        public override void Import()
        {
            var reqs = csvContext.Read<ContestReqirementRecord>(CsvFilePath, csvFileDescription);

            foreach (ContestReqirementRecord record in reqs)
            {

            }
        }

        /// <summary>
        /// Among items with the given asset library id, picks the one with the highest ItemId.
        /// Returns 0 when no item matches.
        /// </summary>
        private void _getItemIDwithProductOrYouCust(int assetLibraryId, out int itemId)
        {
            List<Item> itemList = itemDictionary.Where(x => x.AppLibrary3DAssetId == assetLibraryId).OrderByDescending(x => x.ItemId).ToList();
            if (itemList.Count() > 0)
            {
                itemId = itemList[0].ItemId;
            }
            else
            {
                itemId = 0;
            }

        }

        private string RemovePercent(string context)
        {
           return Regex.Replace(context, "[%]", string.Empty);
        }
    }
}
