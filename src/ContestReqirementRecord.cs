/*
 * Maps each row of the challenge sheet onto one object through LINQtoCSV. Each property has a
 * CsvColumn attribute whose Name is the header text it is matched to, so the header decides which
 * cell lands in which property, not the property name. The columns fall into the contest's own
 * settings and rewards, four F groups, four B1SSM to B4SSM groups, four B groups and two closing
 * text columns. The class holds no logic of its own.
 */
using LINQtoCSV;

/// <summary>
/// One row of the challenge sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class ContestReqirementRecord
{
    /// <summary>
    /// Import is text like every other column, and no value of it is checked in this class.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    /// <summary>
    /// ContestId stays text, so whatever the cell holds, leading zeros included, arrives unchanged.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "ContestId")]
    public string ContestId { get; set; }

    /// <summary>
    /// ContestType and Classification are free text here. Matching them against any enum or list is
    /// left to the code that reads the record.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "ContestType")]
    public string ContestType { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Classification")]
    public string Classification { get; set; }

    /// <summary>
    /// StartTime and EndTime stay strings. This class imposes and checks no date format, so a
    /// malformed time only fails where it is parsed.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "StartTime")]
    public string StartTime { get; set; }

    [CsvColumn(CanBeNull = true, Name = "EndTime")]
    public string EndTime { get; set; }

    /// <summary>
    /// RewardParticipantType and RewardGoodType come first. Their Value columns are declared
    /// further down, after Detail and the two voting limits.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "RewardParticipantType")]
    public string RewardParticipantType { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RewardGoodType")]
    public string RewardGoodType { get; set; }

    /// <summary>
    /// Title and Detail are display text. A cell holding a comma has to be quoted in the sheet for
    /// LINQtoCSV to keep it in one column.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "Title")]
    public string Title { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Detail")]
    public string Detail { get; set; }

    /// <summary>
    /// MaxVoting and MaxVotingPerPlayer are numbers kept as text. An empty cell gives null rather
    /// than zero, so a reader has to pick its own default.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "MaxVoting")]
    public string MaxVoting { get; set; }

    [CsvColumn(CanBeNull = true, Name = "MaxVotingPerPlayer")]
    public string MaxVotingPerPlayer { get; set; }

    /// <summary>
    /// Three reward values in the order participant, good, great. Only the first two have a Type
    /// column above; there is no RewardGreatType.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "RewardParticipantValue")]
    public string RewardParticipantValue { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RewardGoodValue")]
    public string RewardGoodValue { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RewardGreatValue")]
    public string RewardGreatValue { get; set; }

    /// <summary>
    /// Three percentages in the same participant, good, great order as the reward values. This
    /// class checks neither their range nor their sum.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "ParticipantResultPercent")]
    public string ParticipantResultPercent { get; set; }

    [CsvColumn(CanBeNull = true, Name = "GoodResultPercent")]
    public string GoodResultPercent { get; set; }

    [CsvColumn(CanBeNull = true, Name = "GreatResultPercent")]
    public string GreatResultPercent { get; set; }

    /// <summary>
    /// TopLowValue, TopMidValue and TopHighValue form a low, mid, high trio, matched by the three
    /// Gems columns that follow.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "TopLowValue")]
    public string TopLowValue { get; set; }

    [CsvColumn(CanBeNull = true, Name = "TopMidValue")]
    public string TopMidValue { get; set; }

    [CsvColumn(CanBeNull = true, Name = "TopHighValue")]
    public string TopHighValue { get; set; }

    /// <summary>
    /// Gems for each top band, in the same low, mid, high order as the Value trio just above.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "TopLowGems")]
    public string TopLowGems { get; set; }

    [CsvColumn(CanBeNull = true, Name = "TopMidGems")]
    public string TopMidGems { get; set; }

    [CsvColumn(CanBeNull = true, Name = "TopHighGems")]
    public string TopHighGems { get; set; }

    /// <summary>
    /// ReqKey is a single text cell. Nothing in this class ties it to the Req1 to Req4 columns.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "ReqKey")]
    public string ReqKey { get; set; }

    /// <summary>
    /// UnlockCoins and UnlockGems are amounts kept as text. UnlockLevel, the third column whose
    /// name starts with Unlock, is declared further down, after RewardItemName.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "UnlockCoins")]
    public string UnlockCoins { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UnlockGems")]
    public string UnlockGems { get; set; }

    /// <summary>
    /// RewardItemName and RewardItemBg are two separate cells, with UnlockLevel declared between
    /// them.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "RewardItemName")]
    public string RewardItemName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UnlockLevel")]
    public string UnlockLevel { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RewardItemBg")]
    public string RewardItemBg { get; set; }

    /// <summary>
    /// When the cell is blank, OptionalZoomLevel and OptionalRotateAngle are null rather than 0, so
    /// a reader must test for null before parsing either.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "OptionalZoomLevel")]
    public string OptionalZoomLevel { get; set; }

    [CsvColumn(CanBeNull = true, Name = "OptionalRotateAngle")]
    public string OptionalRotateAngle { get; set; }

    /// <summary>
    /// MaxVoteLevel and MaxLevel are two separate text limits, and nothing here relates one to the
    /// other.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "MaxVoteLevel")]
    public string MaxVoteLevel { get; set; }

    [CsvColumn(CanBeNull = true, Name = "MaxLevel")]
    public string MaxLevel { get; set; }

    /// <summary>
    /// Four numbered descriptions, Req1 to Req4. The same numbers return in the Req1NeedUnique to
    /// Req4NeedUnique columns inside the B1SSM to B4SSM groups.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "Req1Description")]
    public string Req1Description { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Req2Description")]
    public string Req2Description { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Req3Description")]
    public string Req3Description { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Req4Description")]
    public string Req4Description { get; set; }

    /// <summary>
    /// The F1 group has 19 columns, from F1Qty to F1FeatureOR. F2, F3 and F4 repeat the same list
    /// in the same order. Most fields come in pairs: the plain column first, then its OR column.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "F1Qty")]
    public string F1Qty { get; set; }

    /// <summary>
    /// Qty, AllowReuse and isaward are the only columns in an F group with no OR partner.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "F1AllowReuse")]
    public string F1AllowReuse { get; set; }

    /// <summary>
    /// Brand and BrandOR are the first pair of the group. Every later pair keeps the same order:
    /// plain column, then OR column.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "F1Brand")]
    public string F1Brand { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F1BrandOR")]
    public string F1BrandOR { get; set; }

    /// <summary>
    /// The header is spelled isaward, all lowercase, and the Name string copies it exactly. The
    /// same spelling recurs in every F group and every B-SSM group.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "F1isaward")]
    public string F1isaward { get; set; }

    /// <summary>
    /// Meta and MetaOR come after isaward here, as they do in the B-SSM groups.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "F1Meta")]
    public string F1Meta { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F1MetaOR")]
    public string F1MetaOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F1CatSub")]
    public string F1CatSub { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F1CatSubOR")]
    public string F1CatSubOR { get; set; }

    /// <summary>
    /// The Item pair appears in the F groups and the B-SSM groups, but not in the B groups.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "F1Item")]
    public string F1Item { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F1ItemOR")]
    public string F1ItemOR { get; set; }

    /// <summary>
    /// The Pose and Expression pairs exist only in the F groups. The B-SSM and B groups have
    /// neither.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "F1Pose")]
    public string F1Pose { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F1PoseOR")]
    public string F1PoseOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F1Expression")]
    public string F1Expression { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F1ExpressionOR")]
    public string F1ExpressionOR { get; set; }

    /// <summary>
    /// Color, ColorOR, Feature and FeatureOR end this group, and every other group in the record
    /// ends with the same four columns.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "F1Color")]
    public string F1Color { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F1ColorOR")]
    public string F1ColorOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F1Feature")]
    public string F1Feature { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F1FeatureOR")]
    public string F1FeatureOR { get; set; }

    /// <summary>
    /// F2 repeats the F1 layout with the prefix F2, so adding a column to one F group needs a
    /// matching header and property in all four.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "F2Qty")]
    public string F2Qty { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F2AllowReuse")]
    public string F2AllowReuse { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F2Brand")]
    public string F2Brand { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F2BrandOR")]
    public string F2BrandOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F2isaward")]
    public string F2isaward { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F2Meta")]
    public string F2Meta { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F2MetaOR")]
    public string F2MetaOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F2CatSub")]
    public string F2CatSub { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F2CatSubOR")]
    public string F2CatSubOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F2Item")]
    public string F2Item { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F2ItemOR")]
    public string F2ItemOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F2Pose")]
    public string F2Pose { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F2PoseOR")]
    public string F2PoseOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F2Expression")]
    public string F2Expression { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F2ExpressionOR")]
    public string F2ExpressionOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F2Color")]
    public string F2Color { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F2ColorOR")]
    public string F2ColorOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F2Feature")]
    public string F2Feature { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F2FeatureOR")]
    public string F2FeatureOR { get; set; }

    /// <summary>
    /// F3 again follows the 19-column F1 layout, from F3Qty to F3FeatureOR.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "F3Qty")]
    public string F3Qty { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F3AllowReuse")]
    public string F3AllowReuse { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F3Brand")]
    public string F3Brand { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F3BrandOR")]
    public string F3BrandOR { get; set; }

    /// <summary>
    /// F3isaward keeps the lowercase header spelling of the other groups.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "F3isaward")]
    public string F3isaward { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F3Meta")]
    public string F3Meta { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F3MetaOR")]
    public string F3MetaOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F3CatSub")]
    public string F3CatSub { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F3CatSubOR")]
    public string F3CatSubOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F3Item")]
    public string F3Item { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F3ItemOR")]
    public string F3ItemOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F3Pose")]
    public string F3Pose { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F3PoseOR")]
    public string F3PoseOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F3Expression")]
    public string F3Expression { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F3ExpressionOR")]
    public string F3ExpressionOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F3Color")]
    public string F3Color { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F3ColorOR")]
    public string F3ColorOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F3Feature")]
    public string F3Feature { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F3FeatureOR")]
    public string F3FeatureOR { get; set; }

    /// <summary>
    /// F4 is the last of the four F groups. After F4FeatureOR, the B1SSM group begins.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "F4Qty")]
    public string F4Qty { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F4AllowReuse")]
    public string F4AllowReuse { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F4Brand")]
    public string F4Brand { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F4BrandOR")]
    public string F4BrandOR { get; set; }

    /// <summary>
    /// F4isaward, with the same lowercase spelling as in F1 to F3.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "F4isaward")]
    public string F4isaward { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F4Meta")]
    public string F4Meta { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F4MetaOR")]
    public string F4MetaOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F4CatSub")]
    public string F4CatSub { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F4CatSubOR")]
    public string F4CatSubOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F4Item")]
    public string F4Item { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F4ItemOR")]
    public string F4ItemOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F4Pose")]
    public string F4Pose { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F4PoseOR")]
    public string F4PoseOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F4Expression")]
    public string F4Expression { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F4ExpressionOR")]
    public string F4ExpressionOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F4Color")]
    public string F4Color { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F4ColorOR")]
    public string F4ColorOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F4Feature")]
    public string F4Feature { get; set; }

    [CsvColumn(CanBeNull = true, Name = "F4FeatureOR")]
    public string F4FeatureOR { get; set; }

    /// <summary>
    /// The B1SSM group has 20 columns, from B1SSMQty to B1SSMFeatureOR, and is repeated as B2SSM,
    /// B3SSM and B4SSM.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "B1SSMQty")]
    public string B1SSMQty { get; set; }

    /// <summary>
    /// B1SSMType sits among MannequinQty, StockQty and StaffQty, all of them text; none is parsed
    /// in this class.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "B1SSMType")]
    public string B1SSMType { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1SSMMannequinQty")]
    public string B1SSMMannequinQty { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1SSMStockQty")]
    public string B1SSMStockQty { get; set; }

    /// <summary>
    /// Req1NeedUnique sits inside the B1SSM group, between StockQty and StaffQty. Each later SSM
    /// group holds its own numbered NeedUnique column at the same place.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "Req1NeedUnique")]
    public string Req1NeedUnique { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1SSMStaffQty")]
    public string B1SSMStaffQty { get; set; }

    /// <summary>
    /// B1SSMMannequinID is a single id cell with no OR partner.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "B1SSMMannequinID")]
    public string B1SSMMannequinID { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1SSMBrand")]
    public string B1SSMBrand { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1SSMBrandOR")]
    public string B1SSMBrandOR { get; set; }

    /// <summary>
    /// The isaward column again, here without an F prefix but with the same lowercase spelling.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "B1SSMisaward")]
    public string B1SSMisaward { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1SSMMeta")]
    public string B1SSMMeta { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1SSMMetaOR")]
    public string B1SSMMetaOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1SSMCatSub")]
    public string B1SSMCatSub { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1SSMCatSubOR")]
    public string B1SSMCatSubOR { get; set; }

    /// <summary>
    /// The B-SSM groups carry an Item pair like the F groups, but no Pose or Expression pair.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "B1SSMItem")]
    public string B1SSMItem { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1SSMItemOR")]
    public string B1SSMItemOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1SSMColor")]
    public string B1SSMColor { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1SSMColorOR")]
    public string B1SSMColorOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1SSMFeature")]
    public string B1SSMFeature { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1SSMFeatureOR")]
    public string B1SSMFeatureOR { get; set; }

    /// <summary>
    /// B2SSM repeats the B1SSM layout, with Req2NeedUnique in place of Req1NeedUnique.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "B2SSMQty")]
    public string B2SSMQty { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2SSMType")]
    public string B2SSMType { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2SSMMannequinQty")]
    public string B2SSMMannequinQty { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2SSMStockQty")]
    public string B2SSMStockQty { get; set; }

    /// <summary>
    /// Req2NeedUnique sits between B2SSMStockQty and B2SSMStaffQty, matching the place of
    /// Req1NeedUnique in B1SSM.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "Req2NeedUnique")]
    public string Req2NeedUnique { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2SSMStaffQty")]
    public string B2SSMStaffQty { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2SSMMannequinID")]
    public string B2SSMMannequinID { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2SSMBrand")]
    public string B2SSMBrand { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2SSMBrandOR")]
    public string B2SSMBrandOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2SSMisaward")]
    public string B2SSMisaward { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2SSMMeta")]
    public string B2SSMMeta { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2SSMMetaOR")]
    public string B2SSMMetaOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2SSMCatSub")]
    public string B2SSMCatSub { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2SSMCatSubOR")]
    public string B2SSMCatSubOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2SSMItem")]
    public string B2SSMItem { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2SSMItemOR")]
    public string B2SSMItemOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2SSMColor")]
    public string B2SSMColor { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2SSMColorOR")]
    public string B2SSMColorOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2SSMFeature")]
    public string B2SSMFeature { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2SSMFeatureOR")]
    public string B2SSMFeatureOR { get; set; }

    /// <summary>
    /// B3SSM repeats the same 20 columns, with Req3NeedUnique inside.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "B3SSMQty")]
    public string B3SSMQty { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3SSMType")]
    public string B3SSMType { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3SSMMannequinQty")]
    public string B3SSMMannequinQty { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3SSMStockQty")]
    public string B3SSMStockQty { get; set; }

    /// <summary>
    /// Req3NeedUnique sits at the same place in its group as the other NeedUnique columns.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "Req3NeedUnique")]
    public string Req3NeedUnique { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3SSMStaffQty")]
    public string B3SSMStaffQty { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3SSMMannequinID")]
    public string B3SSMMannequinID { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3SSMBrand")]
    public string B3SSMBrand { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3SSMBrandOR")]
    public string B3SSMBrandOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3SSMisaward")]
    public string B3SSMisaward { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3SSMMeta")]
    public string B3SSMMeta { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3SSMMetaOR")]
    public string B3SSMMetaOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3SSMCatSub")]
    public string B3SSMCatSub { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3SSMCatSubOR")]
    public string B3SSMCatSubOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3SSMItem")]
    public string B3SSMItem { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3SSMItemOR")]
    public string B3SSMItemOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3SSMColor")]
    public string B3SSMColor { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3SSMColorOR")]
    public string B3SSMColorOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3SSMFeature")]
    public string B3SSMFeature { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3SSMFeatureOR")]
    public string B3SSMFeatureOR { get; set; }

    /// <summary>
    /// B4SSM is the last of the SSM groups. After B4SSMFeatureOR, the plain B groups begin.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "B4SSMQty")]
    public string B4SSMQty { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4SSMType")]
    public string B4SSMType { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4SSMMannequinQty")]
    public string B4SSMMannequinQty { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4SSMStockQty")]
    public string B4SSMStockQty { get; set; }

    /// <summary>
    /// Req4NeedUnique completes the numbered NeedUnique columns, one per SSM group.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "Req4NeedUnique")]
    public string Req4NeedUnique { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4SSMStaffQty")]
    public string B4SSMStaffQty { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4SSMMannequinID")]
    public string B4SSMMannequinID { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4SSMBrand")]
    public string B4SSMBrand { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4SSMBrandOR")]
    public string B4SSMBrandOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4SSMisaward")]
    public string B4SSMisaward { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4SSMMeta")]
    public string B4SSMMeta { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4SSMMetaOR")]
    public string B4SSMMetaOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4SSMCatSub")]
    public string B4SSMCatSub { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4SSMCatSubOR")]
    public string B4SSMCatSubOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4SSMItem")]
    public string B4SSMItem { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4SSMItemOR")]
    public string B4SSMItemOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4SSMColor")]
    public string B4SSMColor { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4SSMColorOR")]
    public string B4SSMColorOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4SSMFeature")]
    public string B4SSMFeature { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4SSMFeatureOR")]
    public string B4SSMFeatureOR { get; set; }

    /// <summary>
    /// The B1 group has 18 columns, from B1Qty to B1FeatureOR, and is repeated as B2, B3 and B4. It
    /// carries Boutique, Furni, Wall and Tile pairs that no other group has.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "B1Qty")]
    public string B1Qty { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1Boutique")]
    public string B1Boutique { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1BoutiqueOR")]
    public string B1BoutiqueOR { get; set; }

    /// <summary>
    /// B1Meta has no OR partner, unlike Meta in the F and B-SSM groups, and it comes before Brand.
    /// The B groups have no isaward column at all.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "B1Meta")]
    public string B1Meta { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1Brand")]
    public string B1Brand { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1BrandOR")]
    public string B1BrandOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1CatSub")]
    public string B1CatSub { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1CatSubOR")]
    public string B1CatSubOR { get; set; }

    /// <summary>
    /// The Furni, Wall and Tile pairs follow CatSub and come before the closing Color and Feature
    /// pairs.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "B1Furni")]
    public string B1Furni { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1FurniOR")]
    public string B1FurniOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1Wall")]
    public string B1Wall { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1WallOR")]
    public string B1WallOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1Tile")]
    public string B1Tile { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1TileOR")]
    public string B1TileOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1Color")]
    public string B1Color { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1ColorOR")]
    public string B1ColorOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1Feature")]
    public string B1Feature { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B1FeatureOR")]
    public string B1FeatureOR { get; set; }

    /// <summary>
    /// B2 repeats the B1 layout with the prefix B2, so a column added to one B group needs a
    /// matching header and property in all four.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "B2Qty")]
    public string B2Qty { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2Boutique")]
    public string B2Boutique { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2BoutiqueOR")]
    public string B2BoutiqueOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2Meta")]
    public string B2Meta { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2Brand")]
    public string B2Brand { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2BrandOR")]
    public string B2BrandOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2CatSub")]
    public string B2CatSub { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2CatSubOR")]
    public string B2CatSubOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2Furni")]
    public string B2Furni { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2FurniOR")]
    public string B2FurniOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2Wall")]
    public string B2Wall { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2WallOR")]
    public string B2WallOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2Tile")]
    public string B2Tile { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2TileOR")]
    public string B2TileOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2Color")]
    public string B2Color { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2ColorOR")]
    public string B2ColorOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2Feature")]
    public string B2Feature { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B2FeatureOR")]
    public string B2FeatureOR { get; set; }

    /// <summary>
    /// B3 again follows the 18-column B1 layout.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "B3Qty")]
    public string B3Qty { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3Boutique")]
    public string B3Boutique { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3BoutiqueOR")]
    public string B3BoutiqueOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3Meta")]
    public string B3Meta { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3Brand")]
    public string B3Brand { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3BrandOR")]
    public string B3BrandOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3CatSub")]
    public string B3CatSub { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3CatSubOR")]
    public string B3CatSubOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3Furni")]
    public string B3Furni { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3FurniOR")]
    public string B3FurniOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3Wall")]
    public string B3Wall { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3WallOR")]
    public string B3WallOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3Tile")]
    public string B3Tile { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3TileOR")]
    public string B3TileOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3Color")]
    public string B3Color { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3ColorOR")]
    public string B3ColorOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3Feature")]
    public string B3Feature { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B3FeatureOR")]
    public string B3FeatureOR { get; set; }

    /// <summary>
    /// B4 is the last of the B groups. Only VoteDescription and ImageKeywords come after it.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "B4Qty")]
    public string B4Qty { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4Boutique")]
    public string B4Boutique { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4BoutiqueOR")]
    public string B4BoutiqueOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4Meta")]
    public string B4Meta { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4Brand")]
    public string B4Brand { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4BrandOR")]
    public string B4BrandOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4CatSub")]
    public string B4CatSub { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4CatSubOR")]
    public string B4CatSubOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4Furni")]
    public string B4Furni { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4FurniOR")]
    public string B4FurniOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4Wall")]
    public string B4Wall { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4WallOR")]
    public string B4WallOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4Tile")]
    public string B4Tile { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4TileOR")]
    public string B4TileOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4Color")]
    public string B4Color { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4ColorOR")]
    public string B4ColorOR { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4Feature")]
    public string B4Feature { get; set; }

    [CsvColumn(CanBeNull = true, Name = "B4FeatureOR")]
    public string B4FeatureOR { get; set; }

    /// <summary>
    /// VoteDescription and ImageKeywords close the record, after B4FeatureOR.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "VoteDescription")]
    public string VoteDescription { get; set; }

    /// <summary>
    /// ImageKeywords is one cell of text. Splitting it into separate keywords is up to whoever
    /// reads it, and this class leaves a blank cell as null.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "ImageKeywords")]
    public string ImageKeywords { get; set; }
}
