// A placed piece's place on the shop's grid (FurnitureView.GridController): turning it sets
// the object's rotation and the piece's view model, and keeps its place.
using SellaZo.Models.DB;
using UnityEngine;

public class GridController : BaseGridController
{
    public Vector3 Rotation
    {
        get { return transform.eulerAngles; }
        set
        {
            transform.rotation = Quaternion.Euler(value.x, value.y, value.z);
            FurnitureView view = GetComponent<FurnitureView>();
            if (view != null && view.ViewModel != null)
            {
                view.ViewModel.Rotation = value;
                view.ViewModel.SaveFurnitureLocationCommand.Execute(null);
            }
        }
    }
}
