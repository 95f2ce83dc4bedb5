using UnityEngine;

namespace EvdaFen.Simulation
{
	/// <summary>
	/// Marks the part of a shop prefab that holds the boutique's own objects (its camera move area
	/// among them). GameController finds it in the loaded shop and hands it to the
	/// WallpaperService.
	/// </summary>
	public class BoutiqueIndexer : MonoBehaviour
	{
	}
}
