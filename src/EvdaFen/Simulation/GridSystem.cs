using UnityEngine;

namespace EvdaFen.Simulation
{
	/// <summary>
	/// The grid the characters and furniture of the loaded shop use. A grid registers itself as
	/// Instance when it wakes; the shop's unload sets Instance back to null.
	/// </summary>
	public abstract class GridSystem : MonoBehaviour
	{
		public static GridSystem Instance { get; set; }

		protected virtual void Awake()
		{
			Instance = this;
		}
	}
}
