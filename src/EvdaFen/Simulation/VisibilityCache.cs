using UnityEngine;

namespace EvdaFen.Simulation
{
	/// <summary>
	/// Shows or hides the renderers under its GameObject, remembering the last state so that
	/// setting the same visibility again touches nothing.
	/// </summary>
	public class VisibilityCache : MonoBehaviour
	{
		private Renderer[] _renderers;
		private bool _visible = true;

		public bool Visible
		{
			get { return _visible; }
			set
			{
				if (_visible == value) return;
				_visible = value;
				if (_renderers == null) _renderers = GetComponentsInChildren<Renderer>(true);
				foreach (var r in _renderers)
					if (r) r.enabled = value;
			}
		}
	}
}
