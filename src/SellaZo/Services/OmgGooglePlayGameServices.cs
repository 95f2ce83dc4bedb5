// Google Play Games sign-in, achievements and leaderboards. This build has no sign-in host, so
// the player is never signed in and achievements are not sent.
using UnityEngine;

namespace SellaZo.Services
{
    public class OmgGooglePlayGameServices
    {
        private readonly UserDataService _userDataService;
        private readonly QuestService _questService;

        public OmgGooglePlayGameServices(UserDataService userDataService, QuestService questService)
        {
            _userDataService = userDataService;
            _questService = questService;
        }

        public bool IsSignedIn()
        {
            return false;
        }

        /// <summary>Unlocks the achievement of reaching the level; needs a signed-in player.</summary>
        public void UnlockLevelUpAchievement(int level)
        {
            if (!IsSignedIn())
            {
                Debug.Log("Google Play Games: not signed in, level " + level + " achievement not sent");
            }
        }

        /// <summary>Unlocks the achievement of finishing the quest; needs a signed-in player.</summary>
        public void UnlockQuestCompleteAchievement(int questId)
        {
            if (!IsSignedIn())
            {
                Debug.Log("Google Play Games: not signed in, quest " + questId + " achievement not sent");
            }
        }

        /// <summary>
        /// Asks the sign-in host to sign the player in; onSuccess or onFail gets the host's status
        /// text. There is no host, so sign-in fails.
        /// </summary>
        public void SignIn(System.Action<string> onSuccess, System.Action<string> onFail)
        {
            Debug.Log("Google Play Games: no sign-in host, sign-in failed");
            if (onFail != null)
            {
                onFail("offline");
            }
        }

        /// <summary>Signs in at start without asking, unless the player signed out before.</summary>
        public void AutoSignInGooglePlay()
        {
            if (UserConfigService.Instance.GetBool(UserConfigKey.GooglePlayGameExplicitlySignOut))
            {
                return;
            }
            SignIn(null, null);
        }

        /// <summary>Signs out and remembers it, so the next start does not sign in by itself.</summary>
        public void SignOut()
        {
            UserConfigService.Instance.SetBool(UserConfigKey.GooglePlayGameExplicitlySignOut, true);
        }

        /// <summary>Sends the achievements the player has already earned; needs a signed-in player.</summary>
        public void CheckUnlockableAchievements()
        {
            if (IsSignedIn())
            {
                UnlockLevelUpAchievement(_userDataService.UserData.UserLevel);
            }
        }

        public void ShowLeaderboards()
        {
            Debug.Log("Google Play Games: not signed in, no leaderboards to show");
        }

        public void ShowAchievements()
        {
            Debug.Log("Google Play Games: not signed in, no achievements to show");
        }

        /// <summary>Submits the week's best daily sales to the leaderboard; needs a signed-in player.</summary>
        public void SubmitDailySalesHighScores(int amount)
        {
            if (!IsSignedIn())
            {
                Debug.Log("Google Play Games: not signed in, daily sales score " + amount + " not sent");
            }
        }
    }
}
