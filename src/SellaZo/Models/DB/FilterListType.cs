/*
 * Which list a filter panel filters.
 */
namespace SellaZo.Models.DB
{
    public enum FilterListType
    {
        Brand,
        Other,
        AllFashion,
        AllLook,
        Look,
        Award,
        VipShop,
        Tattoo,
        WallandTile,
        AllFurniture
    }
}
