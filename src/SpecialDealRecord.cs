/*
 * Maps each row of the deal sheet onto a SpecialDealRecord through LINQtoCSV, which ties every
 * property to a sheet column by the Name in its CsvColumn attribute. Because every property is a
 * string, LINQtoCSV converts nothing while reading, so a malformed number or date in a cell cannot
 * fail the read here.
 */
using LINQtoCSV;

/// <summary>
/// One row of the deal sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class SpecialDealRecord
{
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    /// <summary>
    /// The attribute's Name, not the property name, is what ties a property to the sheet's header
    /// text, so renaming the property alone keeps the column bound.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "SpecialDealId")]
    public string SpecialDealId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "DealName")]
    public string DealName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "DealType")]
    public string DealType { get; set; }

    [CsvColumn(CanBeNull = true, Name = "Sku")]
    public string Sku { get; set; }

    [CsvColumn(CanBeNull = true, Name = "MinBundleLevel")]
    public string MinBundleLevel { get; set; }

    [CsvColumn(CanBeNull = true, Name = "TriggerQuestId")]
    public string TriggerQuestId { get; set; }

    /// <summary>
    /// The seasonal window bounds stay raw text; StringFormat.CSVDateTimeWithoutSecond is the
    /// document's reader for sheet dates of this kind.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "SeasonalStartTimeStr")]
    public string SeasonalStartTimeStr { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SeasonalEndTimeStr")]
    public string SeasonalEndTimeStr { get; set; }

    [CsvColumn(CanBeNull = true, Name = "SeasonalMinLevel")]
    public string SeasonalMinLevel { get; set; }

    [CsvColumn(CanBeNull = true, Name = "VariableT")]
    public string VariableT { get; set; }

    [CsvColumn(CanBeNull = true, Name = "VariableP")]
    public string VariableP { get; set; }

    [CsvColumn(CanBeNull = true, Name = "VariableN")]
    public string VariableN { get; set; }

    [CsvColumn(CanBeNull = true, Name = "VariableM")]
    public string VariableM { get; set; }

    [CsvColumn(CanBeNull = true, Name = "CoinGain")]
    public string CoinGain { get; set; }

    [CsvColumn(CanBeNull = true, Name = "GemGain")]
    public string GemGain { get; set; }

    /// <summary>
    /// The price is kept as text, so no culture-specific decimal parsing happens at read time.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "USDCost")]
    public string USDCost { get; set; }

    [CsvColumn(CanBeNull = true, Name = "VipPoint")]
    public string VipPoint { get; set; }
}
