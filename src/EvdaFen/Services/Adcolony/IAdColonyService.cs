/*
 * The AdColony rewarded-video ("V4VC") service: whether a zone has a video ready, showing one, and
 * a report when a zone's availability changes (available, zone id).
 */
using System;

namespace EvdaFen.Services.Adcolony
{
    public interface IAdColonyService
    {
        event Action<bool, string> AdAvailabilityChanged;

        bool IsV4VCAvailable(string zoneId);

        /// <summary>Shows the zone's video; false when none could be shown.</summary>
        bool ShowV4VC(bool showPrePopup, string zoneId);
    }
}
