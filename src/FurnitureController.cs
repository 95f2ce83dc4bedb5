// The behaviour of a placed piece on the scene (FurnitureView.FurnitureController): its
// MaterialChanger moves the texture of stickers and pictures (tiling xy, offset zw).
using UnityEngine;

public class FurnitureController : MonoBehaviour
{
    private MaterialChanger _materialChanger;

    public MaterialChanger MaterialChanger
    {
        get { return _materialChanger ?? (_materialChanger = new MaterialChanger(GetComponent<SellaZo.Models.DB.FurnitureView>())); }
    }
}
