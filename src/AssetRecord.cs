/*
 * Maps one row of the asset CSV for LINQtoCSV, carrying an item's ids, placement offsets and
 * rotations, shop economy values, flags, feature and color tags and timing columns. Every property
 * is a string, so blank or non-numeric cells never fail the read here and all parsing is left to
 * whoever consumes the record. Binding goes by the Name in each CsvColumn attribute, which in a
 * few places differs from the property name.
 */
using LINQtoCSV;

public class AssetRecord
{
    /// <summary>
    /// LINQtoCSV creates each record through this public parameterless constructor before filling
    /// in the properties.
    /// </summary>
    public AssetRecord() { }

    [CsvColumn(CanBeNull = true, Name = "Import")]
    public string Import
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "ProductId")]
    public string ProductId
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "BrandId")]
    public string BrandId
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "ItemId")]
    public string ItemId
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "PropsId")]
    public string PropsId
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "ProductBehaviourId")]
    public string ProductBehaviourId
    {
        get;
        set;
    }
    /// <summary>
    /// Offset and rotation each arrive as a single text cell; this record does not split them into
    /// components.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "AssetOffset")]
    public string AssetOffset
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "AssetRotation")]
    public string AssetRotation
    {
        get;
        set;
    }
    /// <summary>
    /// The header here is AssetCloseupOffset with a lower-case u while the property is
    /// AssetCloseUpOffset; only the Name string has to match the sheet, so renaming the property
    /// changes nothing in the read but editing Name changes which column is bound.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "AssetCloseupOffset")]
    public string AssetCloseUpOffset
    {
        get;
        set;
    }
    /// <summary>
    /// Same spelling split as above: header AssetCloseupRotation, property AssetCloseUpRotation.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "AssetCloseupRotation")]
    public string AssetCloseUpRotation
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "ItemName")]
    public string ItemName
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "FurnitureType")]
    public string FurnitureType
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "CategoryId")]
    public string CategoryId
    {
        get;
        set;
    }
    /// <summary>
    /// Header MinVIPLevel binds to property MinVipLevel; the capitalisation in Name, not the
    /// property's, is what LINQtoCSV matches against the sheet.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "MinVIPLevel")]
    public string MinVipLevel
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "UnlockLevel")]
    public string UnlockLevel
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "Template")]
    public string Template
    {
        get;
        set;
    }
    /// <summary>
    /// OrderTime and the economy columns that follow are strings even where the header names a
    /// number or cost, so no unit or range is enforced by this record.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "OrderTime")]
    public string OrderTime
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "SellPricePerPiece")]
    public string SellPricePerPiece
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "OrderCostInt")]
    public string OrderCostInt
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "CustomersPerMinute")]
    public string CustomersPerMinute
    {
        get;
        set;
    }

    /// <summary>
    /// Header CleanUpCoin feeds CleanUpCoinGain, and CleanUpXp below feeds CleanUpXpGain; the Gain
    /// suffix exists only on the C# side.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "CleanUpCoin")]
    public string CleanUpCoinGain
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "CleanUpXp")]
    public string CleanUpXpGain
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "OrderXp")]
    public string OrderXp
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "Quantity")]
    public string Quantity
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "AssetTags")]
    public string AssetTags
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "GemOrderCost")]
    public string GemOrderCost
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "BoutiqueId")]
    public string BoutiqueId
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "CoinDesignCost")]
    public string CoinDesignCost
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "GemDesignCost")]
    public string GemDesignCost
    {
        get;
        set;
    }

    /// <summary>
    /// Expiry stays raw text here, as does DailyLimitedTime further down; no date parsing happens
    /// in this record.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "Expiry")]
    public string Expiry
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "IsVideoAdsItem")]
    public string IsVideoAdsItem
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "IsHidden")]
    public string IsHidden
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "IsNUXEarlyItem")]
    public string IsNUXEarlyItem
    {
        get;
        set;
    }

    /// <summary>
    /// Features and colors are fixed slots, six feature columns and three color columns, each bound
    /// to its own property rather than to a list.
    /// </summary>
    [CsvColumn(CanBeNull = true, Name = "Feature1")]
    public string Feature1
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "Feature2")]
    public string Feature2
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "Feature3")]
    public string Feature3
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "Feature4")]
    public string Feature4
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "Feature5")]
    public string Feature5
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "Feature6")]
    public string Feature6
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "Color1")]
    public string Color1
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "Color2")]
    public string Color2
    {
        get;
        set;
    }
    [CsvColumn(CanBeNull = true, Name = "Color3")]
    public string Color3
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "QuestEvent")]
    public string QuestEvent
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "DailyLimitedTime")]
    public string DailyLimitedTime
    {
        get;
        set;
    }

    [CsvColumn(CanBeNull = true, Name = "Purpose")]
    public string Purpose
    {
        get;
        set;
    }
}
