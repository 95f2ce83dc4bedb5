/*
 * Content the player unlocks (products, customizations, poses, occasions, deal contents ...):
 * the unlock type and the id the save's unlock records use.
 */
namespace SellaZo.Models.DB
{
    public interface IUnlockableElement
    {
        UnlockTypeEnum UnlockType { get; }
        int UnlockId { get; }
    }
}
