/*
 * An asset a character can wear (the item table's rows).
 */
namespace EvdaFen.CharacterSystem
{
    public interface IEquipableAsset
    {
    }
}
