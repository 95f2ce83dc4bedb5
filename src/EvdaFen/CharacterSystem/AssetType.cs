/*
 * The asset formats of character items (Item.AssetType): an efa model or a json layer set.
 */
namespace EvdaFen.CharacterSystem
{
    public static class AssetType
    {
        public const string Efa = "efa";
        public const string Json = "json";
    }
}
