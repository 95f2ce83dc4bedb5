/*
 * The sort order chosen on the order and decorate screens.
 */
namespace SellaZo.Models.DB
{
    public class SortParm
    {
        public AssetSortOrder OrderViewSortOrder = AssetSortOrder.LevelAscending;
        public AssetSortOrder DecoViewSortOrder = AssetSortOrder.LevelAscending;
    }
}
