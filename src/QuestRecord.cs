/*
 * Each quest sheet row becomes one object; each property takes the text of the column whose header
 * equals the Name in its CsvColumn attribute.
 */
using LINQtoCSV;

/// <summary>
/// One row of the quest sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class QuestRecord
{
    /// <summary>
    /// Every property is text, so a blank, badly formed or non-numeric value in any column is read
    /// without error here.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    /// <summary>
    /// Nothing here checks that QuestId values are unique; duplicate rows are read as separate
    /// objects.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "QuestId")]
    public string QuestId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Code")]
    public string Code { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RequiredLevel")]
    public string RequiredLevel { get; set; }

    /// <summary>
    /// MinVipLevel and MaxVipLevel are independent columns, and nothing here checks that the
    /// minimum does not exceed the maximum.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "MinVipLevel")]
    public string MinVipLevel { get; set; }

    [CsvColumn(CanBeNull = true, Name = "MaxVipLevel")]
    public string MaxVipLevel { get; set; }

    /// <summary>
    /// MinDays and MaxDays are likewise read as two separate texts with no order check.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "MinDays")]
    public string MinDays { get; set; }

    [CsvColumn(CanBeNull = true, Name = "MaxDays")]
    public string MaxDays { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RewardGem")]
    public string RewardGem { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RewardCoin")]
    public string RewardCoin { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RewardTickets")]
    public string RewardTickets { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RewardXp")]
    public string RewardXp { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UnlockType")]
    public string UnlockType { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UnlockId")]
    public string UnlockId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Title")]
    public string Title { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Description")]
    public string Description { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Hashtags")]
    public string Hashtags { get; set; }

    [CsvColumn(CanBeNull = true, Name = "OpenDialog")]
    public string OpenDialog { get; set; }

    [CsvColumn(CanBeNull = true, Name = "CloseDialog")]
    public string CloseDialog { get; set; }

    [CsvColumn(CanBeNull = true, Name = "QuestOwner")]
    public string QuestOwner { get; set; }

    [CsvColumn(CanBeNull = true, Name = "BoutiqueId")]
    public string BoutiqueId { get; set; }

    /// <summary>
    /// StartTime, EndTime and Duration are kept as raw text, so no date or number format is applied
    /// at this stage.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "StartTime")]
    public string StartTime { get; set; }

    [CsvColumn(CanBeNull = true, Name = "EndTime")]
    public string EndTime { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Duration")]
    public string Duration { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ShowRewardItem")]
    public string ShowRewardItem { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ShopperAction")]
    public string ShopperAction { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Shopper")]
    public string Shopper { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ShopperBoutiqueId")]
    public string ShopperBoutiqueId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ShopperDuration")]
    public string ShopperDuration { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ShopperEndDate")]
    public string ShopperEndDate { get; set; }

    [CsvColumn(CanBeNull = true, Name = "QuestEvent")]
    public string QuestEvent { get; set; }

    /// <summary>
    /// PrerequisiteQuest is kept as text; nothing here checks that it names another row's QuestId.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "PrerequisiteQuest")]
    public string PrerequisiteQuest { get; set; }

    /// <summary>
    /// Task1 to Task5 are separate columns rather than a list, so a sixth task would need its own
    /// property and header.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "Task1")]
    public string Task1 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Task2")]
    public string Task2 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Task3")]
    public string Task3 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Task4")]
    public string Task4 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Task5")]
    public string Task5 { get; set; }
}
