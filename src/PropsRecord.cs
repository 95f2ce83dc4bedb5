/*
 * Each props sheet row becomes one object; each property takes the text of the column whose header
 * equals the Name in its CsvColumn attribute.
 */
using LINQtoCSV;

/// <summary>
/// One row of the props sheet. Every column is an optional string named after its header; a blank
/// cell leaves the property null and the importer does the parsing.
/// </summary>
public class PropsRecord
{
    /// <summary>
    /// The attribute's Name, not the property name, must match the header text, so renaming a
    /// property alone leaves the column mapping unchanged.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import { get; set; }

    [CsvColumn(CanBeNull = true, Name = "PropsId")]
    public string PropsId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "MetaCategoryId")]
    public string MetaCategoryId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "CategoryId")]
    public string CategoryId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "ParentCategoryId")]
    public string ParentCategoryId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "BrandId")]
    public string BrandId { get; set; }

    [CsvColumn(CanBeNull = true, Name = "PropsName")]
    public string PropsName { get; set; }

    [CsvColumn(CanBeNull = true, Name = "DisplayGraphicsResourcePath")]
    public string DisplayGraphicsResourcePath { get; set; }

    /// <summary>
    /// PropsType and PropsResourcePath form four numbered pairs, each in its own column; nothing
    /// here links a type to its path or requires the pairs to be filled in order.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "PropsType1")]
    public string PropsType1 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "PropsResourcePath1")]
    public string PropsResourcePath1 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "PropsType2")]
    public string PropsType2 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "PropsResourcePath2")]
    public string PropsResourcePath2 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "PropsType3")]
    public string PropsType3 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "PropsResourcePath3")]
    public string PropsResourcePath3 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "PropsType4")]
    public string PropsType4 { get; set; }

    [CsvColumn(CanBeNull = true, Name = "PropsResourcePath4")]
    public string PropsResourcePath4 { get; set; }

    /// <summary>
    /// PropsColors is read as one text cell, so any list inside it reaches the importer unsplit.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "PropsColors")]
    public string PropsColors { get; set; }
}
