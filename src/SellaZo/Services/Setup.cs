using System;
using Cirrious.CrossCore;

namespace SellaZo.Services
{
    /// <summary>
    /// Connects the social services (profile, clubs, club chat): loads the player's profile from
    /// the game's server, connects the chat, then starts the club service with the profile, keeping
    /// the club status it reports; onRegistered runs only after a successful load.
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
                if (status == LoadingStatus.SUCCESS && !ChatService.IsConnected)
                {
                    ChatService.Connect();
                }
                Mvx.Resolve<ClubService>().Init(DynamoDBService.MyUserProfile, clubStatus =>
                {
                    Mvx.Resolve<ClubService>().ClubStatus = clubStatus;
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
