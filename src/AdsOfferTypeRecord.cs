/*
 * Maps one row of the ads offer type CSV for LINQtoCSV, one property per header named in
 * CsvColumn; timing columns such as ShowUpInterval and ShowUpDuration are plain strings, so their
 * units and any parsing are decided by the code that consumes the record.
 */
using LINQtoCSV;
using System;

public class AdsOfferTypeRecord
{
    public AdsOfferTypeRecord() { }

    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "Type")]
    public string Type
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "Name")]
    public string Name
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "Description")]
    public string Description
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "RandomRate")]
    public string RandomRate
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "ShowUpInterval")]
    public string ShowUpInterval
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "ShowUpDuration")]
    public string ShowUpDuration
    {
        get;
        set;
    }
}
