/*
 * Stand-in for the AdColony network behind IAdColonyService: no ad network is reached, so no zone
 * ever has a video and nothing is shown.
 */
using System;

namespace EvdaFen.Services.Adcolony
{
    public class AdColonyService : IAdColonyService
    {
        public event Action<bool, string> AdAvailabilityChanged
        {
            add { }
            remove { }
        }

        public bool IsV4VCAvailable(string zoneId)
        {
            return false;
        }

        public bool ShowV4VC(bool showPrePopup, string zoneId)
        {
            return false;
        }
    }
}
