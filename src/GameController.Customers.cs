/*
 * Picks and spawns the next customer and its occasion (AssistMode) with weighted random rolls over
 * the user's unlocked characters and available occasions. It also switches the dialog and
 * orthographic cameras and their ambient light, and shows locked-item alerts that lead the player
 * to the reward deal, mystery, bundle or VIP panel that unlocks an item. AddCustomer writes
 * NeedAssist, AssistMode, AssistTask and the video ad customer flags before handing the chosen
 * character to CharacterService.AddCustomer. The camera methods share RenderSettings.ambientLight
 * and DialogLightMode: turning a camera on sets the light from DialogAmbientLights, and turning it
 * off restores AmbientLight. The two popup methods run the same four checks in a fixed order, and
 * the first match decides which alert is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using EvdaFen.Security;
using EvdaFen.Threading;
using EvdaFen.UI.Tweens;
using EvdaFen.Utility;
using SellaZo.Models;
using SellaZo.Models.DB;
using SellaZo.Repositories;
using SellaZo.Services;
using Pathfinding;
using UnityEngine;
using UnityEngine.Events;
using Character = SellaZo.Models.DB.Character;

public partial class GameController : MonoBehaviour
{
    /// <summary>
    /// Chooses one character and, when assistance is needed, an occasion, then asks
    /// CharacterService to spawn it. Every weighted pick here works the same way: sum the weights,
    /// roll an int in [0, total), and take the first entry whose running sum exceeds the roll.
    /// </summary>
    public void AddCustomer()
    {
        // When the limit is enabled, a customer spawns only while the current count is below it.
        // For example, with a limit of 5 and 5 customers present, nothing happens.
        if (!UseCustomerSpawnLimit || (CharacterService.GetCustomerCount() < CustomerSpawnLimit))
        {
            // This unbraced if guards the whole following block, so nothing spawns while
            // SpawnPoint is unset.
            if(SpawnPoint)
            if (CharacterService.CanSpawnCustomer())
            {
                Character character = null;
                // Ids of unique customers already present. Both candidate lists below exclude
                // them, so the same unique customer is not spawned twice.
                List<int> uniqueCharacterId = new List<int>();
                var uniqueList = CharacterService.CharacterViewList.Where(x => x.Character.CharacterTypeInCharacter == "unique customer");
                foreach (var item in uniqueList)
                {
                    if (item == null)
                    {
                        // A null entry stops the scan, and any unique customers after it are not
                        // excluded.
                        break;
                    }
                    uniqueCharacterId.Add(item.Character.CharacterId);
                }
                // Cleared before the assist task list is fetched. The task-driven branch further
                // down runs only if this is true at that point.
                AssistTask = false;
                // Keeps only tasks that can be served now. A positive VariableX must name an
                // unlocked, unexpired character for this boutique (or boutique 0) that is not
                // already present. A positive VariableZ must name an occasion reached by level
                // (and not starting deactivated) or by unlock, in this boutique or boutique 0. The
                // task's quest must be held and belong to this boutique or boutique 0.
                var userAssistTask = GetUserAssistTaskList().Where(x => x.VariableX == 0 || (x.VariableX > 0 && UserDataService.HasUserUnlockCharacter(x.VariableX) && !uniqueCharacterId.Contains(x.VariableX) && UserDataService.UserUnlockCharacterDict[x.VariableX].State == (int)UserUnlockCharacter.StateEnum.Unlocked && (UserDataService.UserUnlockCharacterDict[x.VariableX].BoutiqueId == 0 ||
                                                                                                                                                                                                                                                                                  UserDataService.UserUnlockCharacterDict[x.VariableX].BoutiqueId == CurrentBoutiqueId) && (UserDataService.UserUnlockCharacterDict[x.VariableX].StateEndDate == DateTime.MinValue || UserDataService.UserUnlockCharacterDict[x.VariableX].StateEndDate >= DateTime.Now)) && (x.VariableZ == 0 || (x.VariableZ > 0 && ((UserDataService.UserData.UserLevel >= UserDataService.GetOccasion(x.VariableZ).Level && !UserDataService.GetOccasion(x.VariableZ).StartsDeactivated) || UserDataService.HasUserUnlockItem(UserUnlockItem.GetUnlockType(UserDataService.GetOccasion(x.VariableZ).UnlockType), x.VariableZ)) && (UserDataService.GetOccasion(x.VariableZ).BoutiqueId == 0 ||
                                                                                                                                                                                                                                                                    UserDataService.GetOccasion(x.VariableZ).BoutiqueId == CurrentBoutiqueId))) && (UserDataService.HasQuest(x.QuestId) && (UserDataService.GetQuest(x.QuestId).BoutiqueId == 0 || UserDataService.GetQuest(x.QuestId).BoutiqueId == CurrentBoutiqueId))).ToList();
                // Spawn candidates are regular customers at or below the user's level plus unique
                // customers. Each must have an unlocked, unexpired unlock entry for this boutique
                // or boutique 0, and must not already be present.
                var characterList = UserDataService.CharacterList
                        .Where(x => ((x.CharacterType == "customer" && UserDataService.UserData.UserLevel >= x.SpawnLevel) || x.CharacterType == "unique customer") && UserDataService.HasUserUnlockCharacter(x.CharacterId) && !uniqueCharacterId.Contains(x.CharacterId) &&
                                UserDataService.UserUnlockCharacterDict[x.CharacterId].State == (int)UserUnlockCharacter.StateEnum.Unlocked && (UserDataService.UserUnlockCharacterDict[x.CharacterId].BoutiqueId == 0 || UserDataService.UserUnlockCharacterDict[x.CharacterId].BoutiqueId == CurrentBoutiqueId)
                                && (UserDataService.UserUnlockCharacterDict[x.CharacterId].StateEndDate == DateTime.MinValue || UserDataService.UserUnlockCharacterDict[x.CharacterId].StateEndDate >= DateTime.Now))
                        .ToList();

                // Both lists were already materialized with ToList, so clearing the ids does not
                // change them.
                uniqueCharacterId.Clear();
                NeedAssist = false;
                AssistMode = null;
                // Running totals for the weighted picks. Each path does at most one character pick
                // and one occasion pick, so they start at zero and are never reset in between.
                var totalChances = 0;
                var selectedChance = 0;
                
                var totalMode = 0;
                var selectedMode = 0;
                
                bool useVideoAd = false;
                // CharacterService decides from the number of servable tasks whether this customer
                // should need assistance.
                if (CharacterService.NeedAssist(userAssistTask.Count()))
                {
                    NeedAssist = true;
                    
                    // A video ad customer is considered only when both ad switches are on, the
                    // user meets VideoRequestLevel, no ad customer is already spawning, a rewarded
                    // video is available and the global count is positive.
                    if (EableVideoAdByRemote && EnableVideoAdFeature && UserDataService.UserData.UserLevel >= VideoRequestLevel && !IsSpawningVideoAdCustomer
                        && CanSpawnVideoAdCustomer && UserDataService.RewardedVideoAvailble && UserDataService.GlobalVideoAdCustomerCount > 0)
                    {
                        // Range(0, 2) yields 0 or 1, so an eligible ad customer is chosen half of
                        // the time.
                        int rand = UnityEngine.Random.Range(0, 2);
                        if (rand == 1)
                        {
                            useVideoAd = true;
                            
                            // These flags block the ad condition above on later calls until
                            // something else changes them.
                            IsSpawningVideoAdCustomer = true;
                            CanSpawnVideoAdCustomer = false;
                        }
                        
                    }
                    
                    // This branch is driven by a random servable task. It is skipped for video ad
                    // customers, who go through the preference path below.
                    if (AssistTask && !useVideoAd)
                    {
                        // Picks a task index uniformly. This relies on userAssistTask having at
                        // least one entry.
                        int dice = UnityEngine.Random.Range(0, userAssistTask.Count()); 
                        if (userAssistTask[dice].VariableX > 0)
                        {
                            // A task with a fixed character takes it from the full CharacterList.
                            // If no id matches, character stays null and nothing spawns.
                            character = UserDataService.CharacterList.FirstOrDefault(c => c.CharacterId == userAssistTask[dice].VariableX);
                        }
                        else
                        {
                            // Weighted by AssistWeight. For example, weights 3, 1, 6 give a total
                            // of 10: rolls 0–2 pick the first, 3 picks the second, and 4–9 pick
                            // the third. If every weight is zero, no entry matches and character
                            // stays null.
                            foreach (var item in characterList)
                            {
                                totalChances += item.AssistWeight;
                            }
                            int chances = UnityEngine.Random.Range(0, totalChances);
                            foreach (var item in characterList)
                            {
                                selectedChance += item.AssistWeight;
                                if (chances < selectedChance)
                                {
                                    character = item; 
                                    break;
                                }
                            }
                        }
                        
                        // A task with a fixed occasion uses it directly. Otherwise one is drawn
                        // from all available occasions by Weight.
                        if (userAssistTask[dice].VariableZ > 0)
                        {
                            AssistMode = UserDataService.OccasionList.FirstOrDefault(o => o.OccasionId == userAssistTask[dice].VariableZ);
                        }
                        else
                        {
                            // An occasion is available when the user's level reaches it and it
                            // does not start deactivated, or when it is unlocked as an item. It
                            // must also belong to this boutique or boutique 0. This same test is
                            // repeated in every occasion loop.
                            foreach (Occasions item in UserDataService.OccasionList)
                            {
                                if (((UserDataService.UserData.UserLevel >= item.Level && !item.StartsDeactivated) || UserDataService.HasUserUnlockItem(UserUnlockItem.GetUnlockType(item.UnlockType), item.OccasionId)) &&
                                    (item.BoutiqueId == 0 || item.BoutiqueId == CurrentBoutiqueId))
                                {
                                    totalMode += item.Weight;
                                }
                            }
                            // The second loop must apply the same availability test as the summing
                            // loop, or the cumulative sums would not line up with the total.
                            int mode = UnityEngine.Random.Range(0, totalMode);
                            foreach (Occasions item in UserDataService.OccasionList)
                            {
                                if (((UserDataService.UserData.UserLevel >= item.Level && !item.StartsDeactivated) || UserDataService.HasUserUnlockItem(UserUnlockItem.GetUnlockType(item.UnlockType), item.OccasionId)) &&
                                    (item.BoutiqueId == 0 || item.BoutiqueId == CurrentBoutiqueId))
                                {
                                    selectedMode += item.Weight;
                                    if (mode < selectedMode)
                                    {
                                        AssistMode = item;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Assistance without a task, and every video ad customer, picks the
                        // character by AssistWeight.
                        foreach (var item in characterList)
                        {
                            totalChances += item.AssistWeight;
                        }
                        int chances = UnityEngine.Random.Range(0, totalChances);
                        foreach (var item in characterList)
                        {
                            selectedChance += item.AssistWeight;
                            if (chances < selectedChance)
                            {
                                character = item;
                                break;
                            }
                        }
                        // Random.Range(float, float) can return both ends, so a chance of 1 always
                        // uses the preferred occasions and a chance of 0 does so only on a roll of
                        // exactly 0. A chance of 0.3 uses them about 30% of the time.
                        if (character != null && character.PreferredOccasionChance >= UnityEngine.Random.Range(0f, 1f))
                        {
                            // These are parallel lists: weightList[i] is the weight of
                            // modeList[i]. Only slots with a positive weight are added.
                            List<Occasions> modeList = new List<Occasions>();
                            List<int> weightList = new List<int>();
                            
                            if (character.Weight1 > 0)
                            {
                                modeList.Add(UserDataService.GetOccasion(character.Occasion1));
                                weightList.Add(character.Weight1);
                            }
                            if (character.Weight2 > 0)
                            {
                                modeList.Add(UserDataService.GetOccasion(character.Occasion2));
                                weightList.Add(character.Weight2);
                            }
                            if (character.Weight3 > 0)
                            {
                                modeList.Add(UserDataService.GetOccasion(character.Occasion3));
                                weightList.Add(character.Weight3);
                            }
                            if (character.Weight4 > 0)
                            {
                                modeList.Add(UserDataService.GetOccasion(character.Occasion4));
                                weightList.Add(character.Weight4);
                            }
                            if (character.Weight5 > 0)
                            {
                                modeList.Add(UserDataService.GetOccasion(character.Occasion5));
                                weightList.Add(character.Weight5);
                            }
                            
                            // Sums the weights of preferred occasions that are currently
                            // available. Unavailable ones add nothing and cannot be picked.
                            foreach (Occasions item in modeList)
                            {
                                if (((UserDataService.UserData.UserLevel >= item.Level && !item.StartsDeactivated) || UserDataService.HasUserUnlockItem(UserUnlockItem.GetUnlockType(item.UnlockType), item.OccasionId)) &&
                                (item.BoutiqueId == 0 || item.BoutiqueId == CurrentBoutiqueId))
                                {
                                    totalMode += weightList[modeList.IndexOf(item)];
                                }
                            }
                            // If none of the character's preferred occasions is available, the
                            // code falls back to a weighted draw over every available occasion.
                            if (totalMode == 0)
                            {
                                foreach (Occasions item in UserDataService.OccasionList)
                                {
                                    if (((UserDataService.UserData.UserLevel >= item.Level && !item.StartsDeactivated) || UserDataService.HasUserUnlockItem(UserUnlockItem.GetUnlockType(item.UnlockType), item.OccasionId)) &&
                                        (item.BoutiqueId == 0 || item.BoutiqueId == CurrentBoutiqueId))
                                        {
                                        totalMode += item.Weight;
                                    }
                                }
                                chances = UnityEngine.Random.Range(0, totalMode);
                                foreach (Occasions item in UserDataService.OccasionList)
                                {
                                    if (((UserDataService.UserData.UserLevel >= item.Level && !item.StartsDeactivated) || UserDataService.HasUserUnlockItem(UserUnlockItem.GetUnlockType(item.UnlockType), item.OccasionId)) &&
                                        (item.BoutiqueId == 0 || item.BoutiqueId == CurrentBoutiqueId))
                                    {
                                        selectedMode += item.Weight;
                                        if (chances < selectedMode)
                                        {
                                            // A video ad customer always receives occasion 1,
                                            // whichever occasion the roll landed on. AssistMode
                                            // stays null if no entry matches.
                                            AssistMode = useVideoAd ? UserDataService.GetOccasion(1) : item;
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For example, available preferred weights 2 and 8 give a total of
                                // 10: rolls 0–1 pick the first and 2–9 pick the second.
                                chances = UnityEngine.Random.Range(0, totalMode);
                                foreach (Occasions item in modeList)
                                {
                                    if (((UserDataService.UserData.UserLevel >= item.Level && !item.StartsDeactivated) || UserDataService.HasUserUnlockItem(UserUnlockItem.GetUnlockType(item.UnlockType), item.OccasionId)) &&
                                        (item.BoutiqueId == 0 || item.BoutiqueId == CurrentBoutiqueId))
                                        {
                                        selectedMode += weightList[modeList.IndexOf(item)];
                                        if (chances < selectedMode)
                                        {
                                            AssistMode = useVideoAd ? UserDataService.GetOccasion(1) : item;
                                            break;
                                        }
                                    }
                                }
                                modeList.Clear();
                                weightList.Clear();
                            }
                        }
                        else
                        {
                            // The preference roll failed, or there is no character, so the
                            // occasion is drawn by Weight from all available occasions.
                            foreach (Occasions item in UserDataService.OccasionList)
                            {
                                if (((UserDataService.UserData.UserLevel >= item.Level && !item.StartsDeactivated) || UserDataService.HasUserUnlockItem(UserUnlockItem.GetUnlockType(item.UnlockType), item.OccasionId)) &&
                                    (item.BoutiqueId == 0 || item.BoutiqueId == CurrentBoutiqueId))
                                    {
                                    totalMode += item.Weight;
                                }
                            }
                            chances = UnityEngine.Random.Range(0, totalMode);
                            foreach (Occasions item in UserDataService.OccasionList)
                            {
                                if (((UserDataService.UserData.UserLevel >= item.Level && !item.StartsDeactivated) || UserDataService.HasUserUnlockItem(UserUnlockItem.GetUnlockType(item.UnlockType), item.OccasionId)) &&
                                    (item.BoutiqueId == 0 || item.BoutiqueId == CurrentBoutiqueId))
                                    {
                                    selectedMode += item.Weight;
                                    if (chances < selectedMode)
                                    {
                                        AssistMode = useVideoAd ? UserDataService.GetOccasion(1) : item;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without assistance, the character is picked by SpawnWeight and AssistMode
                    // stays null.
                    NeedAssist = false;
                    foreach (var item in characterList)
                    {
                        totalChances += item.SpawnWeight;
                    }
                    int chances = UnityEngine.Random.Range(0, totalChances);
                    foreach (var item in characterList)
                    {
                        selectedChance += item.SpawnWeight;
                        if (chances < selectedChance)
                        {
                            character = item;
                            break;
                        }
                    }
                }
                // The else below belongs to the inner if. A null character spawns nothing, and a
                // character whose UnlockLevel content is not downloaded is replaced.
                if (character != null)
                if(OmgBundleUpdateService.IsItemDownloaded(character.UnlockLevel))
                CharacterService.AddCustomer(character, useVideoAd);
                else
                {
                        // The replacement is a random regular customer with UnlockLevel 1. If none
                        // exists, nothing spawns.
                        var randomCustomer = UserDataService.CharacterList.Where(x => x.CharacterType == "customer" && x.UnlockLevel == 1).GetRandomElement();
                        if(randomCustomer != null)
                            CharacterService.AddCustomer(randomCustomer, useVideoAd);
                }
            }
        }
    }

    /// <summary>
    /// Wraps text in a colour tag and turns &lt;&lt;...&gt;&gt; spans into highlight tags. With the
    /// defaults, "Buy &lt;&lt;3&gt;&gt; dresses" becomes "[000000]Buy [FF0000]3[-] dresses[-]".
    /// </summary>
    public static string UpdateDisplayText(string orgText, string textColor = "000000", string highlightColor = "FF0000")
    {
        var tempStr = new StringBuilder(orgText);
        // Each << opens the highlight colour and each >> closes it with [-]. Unbalanced markers
        // are passed through as unbalanced tags.
        tempStr.Replace("<<", string.Format("[{0}]", highlightColor));
        tempStr.Replace(">>", "[-]");
        return string.Format("[{0}]{1}[-]", textColor, tempStr);
    }

    public bool CanClickToClose { get; set; }

    /// <summary>
    /// Shows the dialog camera with the lighting for DialogLightMode and starts the animations of
    /// any child that is not already playing.
    /// </summary>
    public void TurnOnDialogCamera()
    {
        // Saves whether the camera was active before this call.
        LastDialogCameraState = DialogCamera.gameObject.activeSelf;

        DialogCamera.gameObject.SetActive(true);

        // DialogLightMode must be a valid index into DialogAmbientLights.
        RenderSettings.ambientLight = DialogAmbientLights[DialogLightMode];

        for (var i = 0; i < DialogAmbientLights.Length; ++i)
        {
            // Children named Mode0, Mode1 and so on are light rigs. Only the one matching
            // DialogLightMode stays active, and missing names are skipped.
            var ambientLight = DialogCamera.transform.Find("Mode" + i);
            if (ambientLight != null)
            {
                ambientLight.gameObject.SetActive(i == DialogLightMode);
            }
        }

        for (var i = 0; i < DialogCamera.transform.childCount; ++i)
        {
            var animation = DialogCamera.transform.GetChild(i).GetComponent<UnityEngine.Animation>();
            // Children with an animation already playing are left untouched, so calling this again
            // does not restart them.
            if (animation != null && !animation.isPlaying)
            {
                foreach (AnimationState state in animation)
                {
                    animation.Play(state.name);
                }
            }
        }

        IsDialogCameraRunning = true;
    }

    /// <summary>
    /// Sets the same ambient light as the dialog camera, but toggles the OrthoMode children under
    /// DialogCamera. It neither activates DialogCamera nor records LastDialogCameraState.
    /// </summary>
    public void TurnOnOrthographicCamera()
    {
        RenderSettings.ambientLight = DialogAmbientLights[DialogLightMode];

        for (var i = 0; i < DialogAmbientLights.Length; ++i)
        {
            var ambientLight = DialogCamera.transform.Find("OrthoMode" + i);
            if (ambientLight != null)
            {
                ambientLight.gameObject.SetActive(i == DialogLightMode);
            }
        }

        this.OrthographicCameraSetup.gameObject.SetActive(true);

        // Tells the dress-up view that the social panel has opened once the orthographic setup is
        // active.
        this.MainMenuViewModel.DressupViewModel.OnSocialPanelOpenned();

        IsOrthographicCameraRunning = true;
    }

    /// <summary>
    /// Hides the dialog camera and restores the scene's normal ambient light.
    /// </summary>
    public void TurnOffDialogCamera()
    {
        // Recorded before deactivation, so afterwards it tells whether the camera was on at the
        // moment it was turned off.
        LastDialogCameraState = DialogCamera.gameObject.activeSelf;

        RenderSettings.ambientLight = AmbientLight;

        DialogCamera.gameObject.SetActive(false);
        IsDialogCameraRunning = false;
    }

    /// <summary>
    /// Written by TurnOnDialogCamera and TurnOffDialogCamera with the camera's active state just
    /// before each change.
    /// </summary>
    public bool LastDialogCameraState { get; set; }

    /// <summary>
    /// The ambient light is always restored. If OrthographicCameraSetup is null,
    /// IsOrthographicCameraRunning is left unchanged.
    /// </summary>
    private void _TurnOffOrthographicCamera()
    {
        RenderSettings.ambientLight = AmbientLight;

        if (this.OrthographicCameraSetup != null)
        {
            this.OrthographicCameraSetup.gameObject.SetActive(false);

            this.OrthographicCameraSetup.ResetCameraSettings();

            IsOrthographicCameraRunning = false;
        }
    }

    public void TurnOffOrthographicCamera()
    {
        // Unity scene objects must be changed on the main thread, so calls from other threads are
        // queued through UIThreadDispatcher and run later.
        if (ThreadService.IsMainThread)
            _TurnOffOrthographicCamera();
        else
        {
            UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
            {
                _TurnOffOrthographicCamera();
            });
        }
    }

    public bool IsDecorateTabOpen { get; set; }
    public bool IsOrderTabOpen { get; set; }

    public bool IsDressupTabOpen { get; set; }

    /// <summary>
    /// Shows the alert that explains how a locked customization item can be obtained. Returns true
    /// when an alert was shown and false when the item belongs to no reward deal, mystery set,
    /// bundle or VIP deal. The checks run in order, and the first match wins.
    /// </summary>
    public bool ShowPopupWhenLockItemLocked(YouCustomization yc, bool showSpecialDeal = true)
    {
        RewardDealSet rewardDealSet = MainMenuViewModel.UserDataService.GetRewardDealSet(UnlockTypeEnum.Item, yc.ItemId);

        Action onOK;

        if (rewardDealSet != null)
        {
            // The game returns to the normal state before the alert appears.
            StateService.Instance.GoToNormalState();
            onOK = () =>
            {
                // The panel opens only after the alert's OK, and after a GameController.Delay of
                // 0.5f.
                GameController.Delay(0.5f, () =>
                {
                    MainMenuViewModel.ShowDealCollectorPanelCommand.Execute(null);
                }
                );
            };

            MainMenuViewModel.ShowAlert(AlertFactory.CreateRewardDealItemLockedAlert(yc.Name, rewardDealSet.DisplayName), onOK);

            return true;
        }

        var mysterySet = MysteryService.GetMysterySet(UnlockTypeEnum.Item, yc.ItemId);
        if (mysterySet != null)
        {
            StateService.Instance.GoToNormalState();
            onOK = () =>
            {
                // Unlock status is read when OK is pressed, not when the alert is built.
                var unlockedSet = MysteryService.UnlockedMysterySet.Where(x => x.Key.MysterySetId == mysterySet.MysterySetId).Select(x => x.Key).FirstOrDefault();

                GameController.Delay(0.5f, () =>
                {
                    // Passes the set's id only if the set is unlocked, otherwise 0.
                    MainMenuViewModel.ShowMysteryPanel(unlockedSet != null ? mysterySet.MysterySetId : 0);
                }
                        );
            };
            // The wording depends on whether the item is the set's reward or one of its collection
            // items.
            if (MysteryService.IsRewardItem(UnlockTypeEnum.Item, yc.ItemId))
                MainMenuViewModel.ShowAlert(AlertFactory.CreateCollectionRewardLockedAlert(yc.Name, mysterySet.DisplayName), onOK);
            else
                MainMenuViewModel.ShowAlert(AlertFactory.CreateCollectionItemLockedAlert(yc.Name, mysterySet.DisplayName), onOK);

            return true;
        }


        SpecialDealContent sdsc = UserDataService.GetSpecialDealContent(UnlockTypeEnum.Item, yc.ItemId);

        if (sdsc != null && sdsc.DealContentType == SpecialDealContent.ContentType.Bundle)
        {
            SpecialDeal sd = UserDataService.GetSpecialDeal(sdsc.ContentDealId);
            // A bundle whose deal record cannot be found shows nothing and reports false.
            if (sd == null)
                return false;

            MainMenuViewModel.ShowAlert(AlertFactory.CreateBundleItemLockedAlert(yc.Name, sd.DealName), () =>
            {
                // With showSpecialDeal false, OK only closes the alert and the state is not
                // changed.
                if (showSpecialDeal)
                {
                    var f = GameController.Instance.SpecialDealService.moveActiveDealToTop(sd);

                    StateService.Instance.GoToNormalState();

                    // The special deal popup is queued and shown only when moveActiveDealToTop
                    // reports true.
                    if (f)
                    {
                        QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.SpecialDeal);
                        StateService.Instance.GoToPopupState();
                    }
                }
            }
                );

            return true;
        }


        // For VIP content, the VIP panel and the alert are shown at once, after switching to the
        // normal state.
        if (sdsc != null && sdsc.DealContentType == SpecialDealContent.ContentType.VIP)
        {
            StateService.Instance.GoToNormalState();
            var vip = UserDataService.GetVIPLevelConfig(sdsc.ContentDealId);
            StatusBarViewModel.ShowVIPPanel(vip);
            MainMenuViewModel.ShowAlert(AlertFactory.CreateVIPItemLockedAlert(yc.Name, vip.BundleName, vip.VipLevel));
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Runs the same four checks as ShowPopupWhenLockItemLocked for a hidden product. The VIP case
    /// differs: here it is delayed.
    /// </summary>
    public bool ShowPopupWhenItemIsHidden(Product p, bool showSpecialDeal = true)
    {
        RewardDealSet rewardDealSet = MainMenuViewModel.UserDataService.GetRewardDealSet(UnlockTypeEnum.Item, p.ItemId);

        Action onOK;

        if (rewardDealSet != null)
        {
            StateService.Instance.GoToNormalState();
            onOK = () =>
            {
                GameController.Delay(0.5f, () =>
                {
                    MainMenuViewModel.ShowDealCollectorPanelCommand.Execute(null);
                }
                );
            };

            MainMenuViewModel.ShowAlert(AlertFactory.CreateRewardDealItemLockedAlert(p.Name, rewardDealSet.DisplayName), onOK);

            return true;
        }

        var mysterySet = MysteryService.GetMysterySet(UnlockTypeEnum.Item, p.ItemId);
        if (mysterySet != null)
        {
            StateService.Instance.GoToNormalState();
            onOK = () =>
            {
                var unlockedSet = MysteryService.UnlockedMysterySet.Where(x => x.Key.MysterySetId == mysterySet.MysterySetId).Select(x => x.Key).FirstOrDefault();

                GameController.Delay(0.5f, () =>
                {
                    MainMenuViewModel.ShowMysteryPanel(unlockedSet != null ? mysterySet.MysterySetId : 0);
                }
                        );
            };
            if (MysteryService.IsRewardItem(UnlockTypeEnum.Item, p.ItemId))
                MainMenuViewModel.ShowAlert(AlertFactory.CreateCollectionRewardLockedAlert(p.Name, mysterySet.DisplayName), onOK);
            else
                MainMenuViewModel.ShowAlert(AlertFactory.CreateCollectionItemLockedAlert(p.Name, mysterySet.DisplayName), onOK);

            return true;
        }


        SpecialDealContent sdsc = UserDataService.GetSpecialDealContent(UnlockTypeEnum.Item, p.ItemId);

        if (sdsc != null && sdsc.DealContentType == SpecialDealContent.ContentType.Bundle)
        {
            SpecialDeal sd = UserDataService.GetSpecialDeal(sdsc.ContentDealId);
            if (sd == null)
                return false;

            MainMenuViewModel.ShowAlert(AlertFactory.CreateBundleItemLockedAlert(p.Name, sd.DealName), () =>
            {
                if (showSpecialDeal)
                {
                    var f = GameController.Instance.SpecialDealService.moveActiveDealToTop(sd);

                    StateService.Instance.GoToNormalState();

                    if (f)
                    {
                        QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.SpecialDeal);
                        StateService.Instance.GoToPopupState();
                    }
                }
            }
                );

            return true;
        }


        if (sdsc != null && sdsc.DealContentType == SpecialDealContent.ContentType.VIP)
        {
            StateService.Instance.GoToNormalState();
            var vip = UserDataService.GetVIPLevelConfig(sdsc.ContentDealId);

            // The VIP panel and its alert appear only after a GameController.Delay of 0.5f,
            // following the switch to the normal state.
            GameController.Delay(0.5f, () =>
             {
                 StatusBarViewModel.ShowVIPPanel(vip);
                 MainMenuViewModel.ShowAlert(AlertFactory.CreateVIPItemLockedAlert(p.Name, vip.BundleName, vip.VipLevel));
             }
            );
            return true;
        }

        // Reached only when the product belongs to no reward deal, mystery set, bundle or VIP
        // deal.
        return false;
    }
}
