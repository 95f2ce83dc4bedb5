/*
 * Sort order of an asset list.
 */
public enum AssetSortOrder
{
    LevelAscending,
    LevelDescending,
    VipLevelAscending,
    VipLevelDescending,
    CostAscending,
    CostDescending,
    TimeAscending,
    TimeDescending,
    AreaAscending,
    AreaDescending,
    RecentDescending
}
