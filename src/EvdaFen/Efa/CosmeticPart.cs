/*
 * Cosmetic parts of a dress-up character that an equipment reload refreshes: none or all.
 */
namespace EvdaFen.Efa
{
    [System.Flags]
    public enum CosmeticPart
    {
        None = 0,
        All = ~0
    }
}
