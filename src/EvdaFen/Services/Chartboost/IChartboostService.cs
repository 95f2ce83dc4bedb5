/*
 * The Chartboost interstitial service: whether an interstitial is cached for a location, and
 * showing it.
 */
namespace EvdaFen.Services.Chartboost
{
    public interface IChartboostService
    {
        bool HasCachedInterstitial(string location);
        void ShowInterstitial(string location);
    }
}
