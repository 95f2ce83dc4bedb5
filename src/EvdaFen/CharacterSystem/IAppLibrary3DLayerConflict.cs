/*
 * A pair of 3D layers that cannot be worn together (the AppLibrary3DLayerConflict table's rows).
 */
namespace EvdaFen.CharacterSystem
{
    public interface IAppLibrary3DLayerConflict
    {
    }
}
