/*
 * Shows one quest in the list. Bindings link both buttons to SelectQuestCommand and drive the
 * character, state, boutique and special-deal displays, while the title and a shortened detail
 * text are set once. Time-limited, duration and event quests get a countdown: a tick action keyed
 * by title plus quest id is registered with GameController, OnGameTicks rewrites LabelFinishTask
 * on each tick, and OnDestroy unregisters it unless the quest panel view is showing. Other quests
 * bind LabelFinishTask to FinishedTask instead. UpdateState runs once at setup and again on each
 * UpdateState notification.
 */
using System;
using System.Linq.Expressions;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Debug = System.Diagnostics.Debug;
using UnityEngine;
using Object = UnityEngine.Object;
using System.ComponentModel;

/// <summary>
/// View controller for an individual quest cell displayed in UI
/// </summary>
public class QuestElementView : BaseCollectionViewCell<QuestElementViewModel> 
{
    #region Inspector
    public UILabel LabelQuestTitle;
    public UILabel LabelQuestDetail;
    public UIButton BtnQuest;
    public UIButton BtnGo;
    public UILabel LabelGo;
    public UILabel LabelFinishTask;
    public UISprite ImageState;
    public UILabel LabelState;
    public UITexture TextureCharacter;
    public UISprite ImageCharacter;
    public GameObject TimeImageContainer;
    public UILabel BoutiqueName;
    public UILabel UnlockSpecialDealLabel;
    #endregion
    protected override void Awake()
    {
        base.Awake();
        this.DelayBind(() =>
        {
            var set = this.CreateBindingSet<QuestElementView, QuestElementViewModel>();

            // The same three-flag test decides countdown versus bound text here, the time
            // container's visibility, and the unregistering in OnDestroy; keep all three in step.
            if(!ViewModel.Quest.QuestInfo.IsTimeLimitQuest 
               && !ViewModel.Quest.QuestInfo.IsDurationQuest
               && !ViewModel.Quest.QuestInfo.IsQuestEvent)
            {
                set.Bind(this.LabelFinishTask).To(vm => vm.FinishedTask);
            }
            else
            {
                LabelFinishTask.color = Color.white;
                // Title and id concatenated, e.g. "Tea" and 12 give "Tea12"; OnDestroy rebuilds
                // the same key to remove the action.
                var key = ViewModel.Quest.QuestInfo.Title + ViewModel.Quest.QuestId;
                GameController.Instance.AddGameTickAction(key, OnGameTicks);
            }
            TimeImageContainer.SetActive(ViewModel.Quest.QuestInfo.IsTimeLimitQuest 
                                         || ViewModel.Quest.QuestInfo.IsDurationQuest
                                         || ViewModel.Quest.QuestInfo.IsQuestEvent);

            //button
            set.Bind(BtnQuest).To(vm => vm.SelectQuestCommand);
            set.Bind(BtnGo).To(vm => vm.SelectQuestCommand);

            //icon
            set.Bind(this.TextureCharacter).To(vm => vm.CharacterTextureName);
            // ImageCharacter's active state comes from Converters.IsNull applied to
            // CharacterTextureName.
            set.Bind(this.ImageCharacter.gameObject)
                .For("active")
                .To(vm => vm.CharacterTextureName)
                .WithConversion(Converters.IsNull,null);
            set.Bind(this.LabelState).To(vm => vm.QuestState);

            // time manager special
            set.Bind(BoutiqueName).To(vm => vm.BoutiqueName);
            set.Bind(UnlockSpecialDealLabel).To(vm => vm.UnlockSpecialDealName);
            set.Apply();

            // from quest to quest detail

            this.LabelQuestTitle.text = ViewModel.QuestTitle;

            // Details over 30 characters become their first 28 plus "...". A 40-character detail
            // is shown as 31 characters, one of exactly 30 is shown whole, and null passes through
            // unchanged.
            if (ViewModel.QuestDetail != null && ViewModel.QuestDetail.Length > 30)
            {
                this.LabelQuestDetail.text = string.Format("{0}...", ViewModel.QuestDetail.Substring(0, 28));
            }
            else
            {
                this.LabelQuestDetail.text = ViewModel.QuestDetail;
            }

            // state
            AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.UpdateState, 
                this.UpdateState));
            UpdateState(null, null);
	
        });
    }

    public void OnGameTicks(float gameTime)
    {
        try
        {
            // Unity overloads == for destroyed objects, so this catches a destroyed cell whose
            // tick action is still registered.
            if (this == null ||
                this.gameObject == null)
            {
                return;
            }

            var endTime =  ViewModel.Quest.UserQuest.EndTime;
            // Remaining time is EndTime minus the session start in UTC, plus elapsed game seconds,
            // plus total paused seconds within the session.
            var totalTimeLeft = endTime.Subtract(GameController.Instance.StartGameTimeInUTC
                                                 .AddSeconds(gameTime)
                                                 .AddSeconds(EvdaFen.GameTime.TotalPausedGameTimeWithinSession));

            if (totalTimeLeft.TotalSeconds > 0)
            {
                // Zero parts are omitted and seconds appear only when days are zero: 1d 2h 0m 5s
                // gives "1d2h", and 0d 0h 3m 5s gives "3m5s".
                LabelFinishTask.text = ConvertBlue((totalTimeLeft.Days > 0 ? string.Format("{0}d", totalTimeLeft.Days) : string.Empty) +
                                                   (totalTimeLeft.Hours > 0 ? string.Format("{0}h", totalTimeLeft.Hours) : string.Empty) + 
                                                   (totalTimeLeft.Minutes > 0 ? string.Format("{0}m", totalTimeLeft.Minutes) : string.Empty) +
                                                   (totalTimeLeft.Days == 0 && totalTimeLeft.Seconds > 0? string.Format("{0}s", totalTimeLeft.Seconds) : string.Empty));
            }
            else
            {
                // On expiry the time container is hidden and the label switches to a fixed
                // message.
                if (TimeImageContainer.activeSelf)
                {
                    TimeImageContainer.SetActive(false);
                }

                LabelFinishTask.text = ConvertBlue("Expiring soon!");
            }
        }
        catch(Exception ex)
        {
            // Exceptions are caught and logged as warnings instead of escaping the tick callback.
            GameController.Instance.LogWarning(ex.ToString());
        }
    }

    string ConvertBlue(string text)
    {
        // Wraps the text in an NGUI color tag, where [057ed8] opens the color and [-] closes it.
        return string.Format("[057ed8]{0}[-]",text);
    }

    public void UpdateState(object sender, PropertyChangedEventArgs e)
    {
        ImageState.gameObject.SetActive(ViewModel.ShowQuestState);
        // For countdown quests this text is replaced again on the next tick.
        LabelFinishTask.text = ViewModel.FinishedTask;

    }

    protected override void OnDestroy()
    {
        // While the quest panel view is showing, the tick action stays registered, and OnGameTicks
        // then returns early for this destroyed cell.
        if (!GameController.Instance.IsQuestPanelViewShowing)
        {
            var key = ViewModel.Quest.QuestInfo.Title + ViewModel.Quest.QuestId;
            if(ViewModel.Quest.QuestInfo.IsTimeLimitQuest 
                || ViewModel.Quest.QuestInfo.IsDurationQuest
                || ViewModel.Quest.QuestInfo.IsQuestEvent)
            {
                GameController.Instance.RemoveGameTickAction(key);
            }

        }
        base.OnDestroy();
    }

}
