// The texture placement of a piece (tiling x/y, offset z/w, as UserFurniture's
// TextureTilingAndOffset columns): flipping mirrors the tiling, up/down move the offset one step.
// Each change is saved through the piece's view model. Nothing is drawn.
using SellaZo.Models.DB;
using UnityEngine;

public class MaterialChanger
{
    /// <summary>How far one tap moves the texture.</summary>
    public const float OffsetStep = 0.1f;

    private readonly FurnitureView _furnitureView;

    public MaterialChanger(FurnitureView furnitureView)
    {
        _furnitureView = furnitureView;
    }

    public Vector4 TilingAndOffset
    {
        get
        {
            UserFurniture userFurniture = _furnitureView != null ? _furnitureView.UserFurniture : null;
            if (userFurniture == null || userFurniture.TextureTilingAndOffsetX == 0)
            {
                return new Vector4(1, 1, 0, 0);
            }
            return new Vector4(userFurniture.TextureTilingAndOffsetX, userFurniture.TextureTilingAndOffsetY, userFurniture.TextureTilingAndOffsetZ, userFurniture.TextureTilingAndOffsetW);
        }
    }

    public void FlipTexture()
    {
        Vector4 value = TilingAndOffset;
        Apply(new Vector4(-value.x, value.y, value.x < 0 ? 0 : 1, value.w));
    }

    public void OffsetTextureUp()
    {
        Vector4 value = TilingAndOffset;
        Apply(new Vector4(value.x, value.y, value.z, value.w + OffsetStep));
    }

    public void OffsetTextureDown()
    {
        Vector4 value = TilingAndOffset;
        Apply(new Vector4(value.x, value.y, value.z, value.w - OffsetStep));
    }

    private void Apply(Vector4 value)
    {
        if (_furnitureView != null && _furnitureView.ViewModel != null)
        {
            _furnitureView.ViewModel.SaveTextureTilingAndOffsetCommand.Execute(value);
        }
    }
}
