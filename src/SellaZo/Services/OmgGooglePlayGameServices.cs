// Google Play Games sign-in, achievements and leaderboards. The sign-in host is a stand-in: when
// the player asks to sign in, or at the start unless they signed out, a local player is signed in; the achievements (app.db's achievement
// rows) and leaderboard scores sent while signed in are recorded in play_games.txt in the data
// folder instead of reaching Google.
using System.IO;
using System.Linq;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.Services
{
    public class OmgGooglePlayGameServices
    {
        private readonly UserDataService _userDataService;
        private readonly QuestService _questService;
        private bool _signedIn;

        public OmgGooglePlayGameServices(UserDataService userDataService, QuestService questService)
        {
            _userDataService = userDataService;
            _questService = questService;
        }

        public bool IsSignedIn()
        {
            return _signedIn;
        }

        /// <summary>Unlocks the achievement of reaching the level; needs a signed-in player.</summary>
        public void UnlockLevelUpAchievement(int level)
        {
            Unlock(Achievement.TriggerLevelUp, level);
        }

        /// <summary>Unlocks the achievement of finishing the quest; needs a signed-in player.</summary>
        public void UnlockQuestCompleteAchievement(int questId)
        {
            Unlock(Achievement.TriggerQuestComplete, questId);
        }

        /// <summary>Unlocks each achievement of app.db with this trigger and value.</summary>
        private void Unlock(string triggerType, int variableN)
        {
            if (!IsSignedIn())
            {
                Debug.Log("Google Play Games: not signed in, " + triggerType + " " + variableN + " achievement not sent");
                return;
            }
            foreach (Achievement achievement in _userDataService.GetAchievementTable().Where(x => x.TriggerType == triggerType && x.VariableN == variableN).ToList())
            {
                // An achievement unlocks once; sending it again (each sign-in does) changes nothing.
                string line = "achievement " + achievement.GoogleAchievementIdStr + " " + achievement.AchievementName;
                if (!File.Exists(RecordPath) || !File.ReadAllLines(RecordPath).Contains(line))
                {
                    Record(line);
                }
            }
        }

        /// <summary>
        /// Asks the sign-in host to sign the player in; onSuccess or onFail gets the host's status
        /// text. The stand-in signs a local player in.
        /// </summary>
        public void SignIn(System.Action<string> onSuccess, System.Action<string> onFail)
        {
            _signedIn = true;
            UserConfigService.Instance.SetBool(UserConfigKey.GooglePlayGameExplicitlySignOut, false);
            Record("signed in");
            if (onSuccess != null)
            {
                onSuccess("signed in");
            }
        }

        /// <summary>Signs in at start without asking, unless the player signed out before; then sends the earned achievements.</summary>
        public void AutoSignInGooglePlay()
        {
            if (UserConfigService.Instance.GetBool(UserConfigKey.GooglePlayGameExplicitlySignOut))
            {
                return;
            }
            SignIn(status => CheckUnlockableAchievements(), null);
        }

        /// <summary>Signs out and remembers it, so the next start does not sign in by itself.</summary>
        public void SignOut()
        {
            _signedIn = false;
            UserConfigService.Instance.SetBool(UserConfigKey.GooglePlayGameExplicitlySignOut, true);
        }

        /// <summary>Sends the achievements the player has already earned; needs a signed-in player.</summary>
        public void CheckUnlockableAchievements()
        {
            if (IsSignedIn())
            {
                for (int level = 1; level <= _userDataService.UserData.UserLevel; level++)
                {
                    UnlockLevelUpAchievement(level);
                }
            }
        }

        public void ShowLeaderboards()
        {
            Debug.Log("Google Play Games: the leaderboards screen (" + RecordCount("score") + " scores sent)");
        }

        public void ShowAchievements()
        {
            Debug.Log("Google Play Games: the achievements screen (" + RecordCount("achievement") + " unlocked)");
        }

        /// <summary>Submits the week's best daily sales to the leaderboard; needs a signed-in player.</summary>
        public void SubmitDailySalesHighScores(int amount)
        {
            if (!IsSignedIn())
            {
                Debug.Log("Google Play Games: not signed in, daily sales score " + amount + " not sent");
                return;
            }
            Record("score daily_sales " + amount);
        }

        private static string RecordPath
        {
            get { return Path.Combine(Application.persistentDataPath, "play_games.txt"); }
        }

        private static void Record(string line)
        {
            Debug.Log("Google Play Games: " + line);
            File.AppendAllText(RecordPath, line + "\n");
        }

        private static int RecordCount(string kind)
        {
            return File.Exists(RecordPath) ? File.ReadAllLines(RecordPath).Count(x => x.StartsWith(kind + " ")) : 0;
        }
    }
}
