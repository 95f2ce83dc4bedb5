/*
 * Stand-in for the Chartboost network behind IChartboostService: no ad network is reached, so no
 * interstitial is ever cached and showing one does nothing.
 */
namespace EvdaFen.Services.Chartboost
{
    public class ChartboostService : IChartboostService
    {
        public bool HasCachedInterstitial(string location)
        {
            return false;
        }

        public void ShowInterstitial(string location)
        {
        }
    }
}
