using UnityEngine;

namespace SellaZo.Services.Tracking.Normal
{
	/// <summary>
	/// Dress-up events for the analytics host. The host is not part of this build, so each event
	/// is one line in the log.
	/// </summary>
	public static class EventTracking
	{
		/// <summary>A filter tab was tapped in dress-up, in the boutique with this equipment id.</summary>
		public static void TrackClickFilterEvent(int boutiqueEquipmentId)
		{
			Track("click_filter", boutiqueEquipmentId);
		}

		/// <summary>A character's dress-up was opened, in the boutique with this equipment id.</summary>
		public static void TrackOpenDressupCharacter(int boutiqueEquipmentId)
		{
			Track("open_dressup_character", boutiqueEquipmentId);
		}

		private static void Track(string eventName, int boutiqueEquipmentId)
		{
			Debug.Log("Tracking " + eventName + " boutique_equipment_id=" + boutiqueEquipmentId);
		}
	}
}
