using System;
using Cirrious.CrossCore;

namespace SellaZo.Services
{
    /// <summary>
    /// Connects the social services (profile, clubs, club chat): loads the player's profile, then
    /// starts the club service with it. Sign-in is a host that answers "not signed in", so the
    /// profile load fails, the club service starts from the local profile, and onRegistered,
    /// which runs only after a successful load, is not called.
    /// </summary>
    public static class Setup
    {
        public static void RegisterSocialMediaService()
        {
            RegisterSocialMediaService(null, false);
        }

        public static void RegisterSocialMediaService(Action onRegistered, bool forceReload)
        {
            if (!Mvx.CanResolve<ClubService>())
            {
                Mvx.RegisterSingleton(new ClubService());
            }
            DynamoDBService.GetUserProfile((status, profile) =>
            {
                Mvx.Resolve<ClubService>().Init(DynamoDBService.MyUserProfile, clubStatus =>
                {
                    if (GameController.Instance != null && GameController.Instance.StatusBarViewModel != null)
                    {
                        GameController.Instance.StatusBarViewModel.OnClubInfoChanged();
                    }
                });
                if (status == LoadingStatus.SUCCESS && onRegistered != null)
                {
                    onRegistered();
                }
            }, FacebookService.FacebookId, true, forceReload);
        }
    }
}
