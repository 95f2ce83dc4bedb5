using LINQtoCSV;

/// <summary>
/// One row of the player level sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class LevelConfigRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "UserLevel")]
    public string UserLevel { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RequireXp")]
    public string RequireXp { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RewardCoin")]
    public string RewardCoin { get; set; }

    [CsvColumn(CanBeNull = true, Name = "RewardGem")]
    public string RewardGem { get; set; }

    [CsvColumn(CanBeNull = true, Name = "CustomersPerMinute")]
    public string CustomersPerMinute { get; set; }

    [CsvColumn(CanBeNull = true, Name = "LevelUpMessage")]
    public string LevelUpMessage { get; set; }

    [CsvColumn(CanBeNull = true, Name = "MaxViewsPerSession")]
    public string MaxViewsPerSession { get; set; }

    [CsvColumn(CanBeNull = true, Name = "VideoCashReward")]
    public string VideoCashReward { get; set; }

    [CsvColumn(CanBeNull = true, Name = "VideoGemReward")]
    public string VideoGemReward { get; set; }

    [CsvColumn(CanBeNull = true, Name = "MaxAssistCap")]
    public string MaxAssistCap { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ChallengeCashMultiplier")]
    public string ChallengeCashMultiplier { get; set; }

    [CsvColumn(CanBeNull = true, Name = "BaseVoteCash")]
    public string BaseVoteCash { get; set; }
}
