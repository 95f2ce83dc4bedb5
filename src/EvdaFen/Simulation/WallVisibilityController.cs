using UnityEngine;

namespace EvdaFen.Simulation
{
	/// <summary>
	/// Hides a wall while the main camera looks at it from behind, so the wall between the camera
	/// and the shop floor does not block the view. A wall's front (its forward axis) faces into
	/// the shop; Targets are shown while the camera is in front of the wall and hidden otherwise.
	/// </summary>
	public class WallVisibilityController : MonoBehaviour
	{
		public VisibilityCache[] Targets;

		private void LateUpdate()
		{
			var camera = Camera.main;
			if (!camera || Targets == null) return;
			var visible = Vector3.Dot(transform.forward, camera.transform.position - transform.position) >= 0;
			foreach (var target in Targets)
				if (target) target.Visible = visible;
		}
	}
}
