/*
 * Bundle classification ids of assets that have no catalogue row for them (wallpapers): brand,
 * type and meta category. The values are those the rest of the code reads: type 10 is what the
 * contest checks take for a wallpaper (9 for a floor tile), meta category 4 is the wall-and-floor
 * one, and the brand is the one floor tiles carry too (5).
 */
namespace SellaZo.Models.DB
{
    public static class AppEnum
    {
        public enum BundleBrand
        {
            WALLPAPER = 5
        }

        public enum BundleType
        {
            WALLPAPER = 10
        }

        public enum BundleMetaCategory
        {
            ROOM = 4
        }
    }
}
