/*
 * The tags an asset (item, props, furniture, wallpaper, floor tile) carries for filters and contest
 * requirements: its ids, brand, collection, deal, colour and feature tags, and award/used state.
 */
public interface IAssetTag
{
    int SpecificId { get; }
    int TypeId { get; }
    int ParentTypeId { get; }
    int MetaCategoryId { get; }
    int BrandId { get; }
    int CollectionId { get; }
    int DealId { get; }
    int ColorTagId1 { get; }
    int ColorTagId2 { get; }
    int ColorTagId3 { get; }
    int FeatureTagId1 { get; }
    int FeatureTagId2 { get; }
    int FeatureTagId3 { get; }
    int FeatureTagId4 { get; }
    int FeatureTagId5 { get; }
    int FeatureTagId6 { get; }
    bool IsAwardItem { get; }
    bool IsUsedItem { get; }
    int LastSubmitedContestId { get; }
}
