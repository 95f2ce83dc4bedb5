/*
 * Maps one row of the ads offer content CSV for LINQtoCSV, binding each property to the header
 * named in its CsvColumn attribute; RewardMin, RewardMax and RandomRate stay as text, so this
 * record applies no numeric range to them and a blank cell does not fail the read.
 */
using LINQtoCSV;
using System;

public class AdsOfferContentRecord
{
    public AdsOfferContentRecord() { }

    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "AdsOfferContentId")]
    public string AdsOfferContentId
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
    [CsvColumn(CanBeNull = true, Name = "RewardMin")]
    public string RewardMin
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "RewardMax")]
    public string RewardMax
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
}
