/*
 * Shows one mystery set as a collection cell. Once the binding context is ready, it binds the
 * button and thumbnail and subscribes to the view model. Any change to UserMysterySet or its State
 * reruns OnUserMysteryBoxChanged, which redraws the lock, info, state and timer sections. When a
 * timer is needed, it also registers OnGameTicks with the game controller, and that rewrites the
 * countdown on every game tick.
 */
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using DG.Tweening;
using SellaZo.Models.DB;
using SellaZo.Services;
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class MysterySetElementView : BaseCollectionViewCell<MysterySetElementViewModel>
{
    public UITexture SetTexture;

    public UIButton OpenButton;

    public UILabel TitleLabel, CountLabel, UnlockLevelLabel;

    public UILabel StateLabel, TimerLabel;

    public GameObject InfoContainer, LockContainer, StateIndicitor, TimerContainer;

    public MysterySetElementView()
    {
    }

    protected override void Awake()
    {
        base.Awake();

        // DelayBind postpones BindView until the binding context has set the view model, so
        // BindView can read ViewModel.
        this.DelayBind(BindView);
    }


  

    public void OnUserMysteryBoxChanged()
    {
        ViewModel.OnUserMysteryBoxChanged();


        //timer
        TimerContainer.SetActive((ViewModel.MysterySet.IsTimeLimitSet || ViewModel.MysterySet.IsDurationSet) && !GameController.Instance.MysteryService.HasUnlockedAllItems(ViewModel.MysterySet));

        if (TimerContainer.activeSelf)
        {
            // The tick key joins the display name and the id. For example, "Spring" with id 7
            // gives "Spring7", so the same set yields the same key on every refresh.
            var key = string.Concat(ViewModel.MysterySet.DisplayName, ViewModel.MysterySet.MysterySetId);
            GameController.Instance.AddGameTickAction(key, OnGameTicks);
        }

        //lock
        LockContainer.SetActive(!(ViewModel.IsUnLocked));

        // The unlock level text is only written while the lock overlay is visible.
        if (LockContainer.activeSelf)
        {
            UnlockLevelLabel.text = string.Format("Lv {0}", ViewModel.MysterySet.UnlockLevel);
        }

        InfoContainer.SetActive(ViewModel.IsUnLocked);

        //info
        if (InfoContainer.activeSelf)
        {

            TitleLabel.text = ViewModel.MysterySet.DisplayName;

            // Until the set is downloaded, the count shows a grey placeholder and no items are
            // counted.
            if (!(ViewModel.MysterySet.IsMysterySetDownloaded))
            {
                CountLabel.text = string.Format("[4D4D4D]{0}[-]", "Downloading...");
            }
            else
            {
                var unlockItemCount = 0;
                var allItemCount = 0;

                // Takes the item list of the dictionary entry whose key has this set's id. Each
                // item counts toward the total, and it counts as unlocked when the user data
                // service reports its content type and id as unlocked.
                foreach (var m in GameController.Instance.MysteryService.FullMysterySetDict.Where(x => x.Key.MysterySetId == ViewModel.MysterySet.MysterySetId).FirstOrDefault().Value)
                {
                    if (ViewModel.UserDataService.HasUserUnlockItem(m.ContentTypeName, m.ContentId))
                    {
                        unlockItemCount++;
                    }
                    allItemCount++;
                }


                // 3 of 3 shows a green "Completed", and 2 of 5 shows a grey "2 of 5". An empty
                // list gives 0 of 0, which also shows "Completed".
                if (unlockItemCount == allItemCount)
                {
                    CountLabel.text = string.Format("[{0}]Completed[-]", ColorUtility.ToHtmlStringRGB(new Color(0.09019608f, 0.8f, 0.22352941f)));
                }
                else
                {
                    CountLabel.text = string.Format("[4D4D4D]{0} of {1}[-]", unlockItemCount, allItemCount);
                }
            }

        }



        //state
        StateIndicitor.SetActive(ViewModel.UserMysterySet.State == MysteryService.UserMysterySetState.PROGRESS
            || ViewModel.UserMysterySet.State == MysteryService.UserMysterySetState.NEWS
            || ViewModel.UserMysterySet.State == MysteryService.UserMysterySetState.FINISH);

        if (StateIndicitor.activeSelf)
        {
            // Each of the three indicator states maps to its own label text.
            if (ViewModel.UserMysterySet.State == MysteryService.UserMysterySetState.PROGRESS)
            {
                StateLabel.text = "progress";

            }
            else if (ViewModel.UserMysterySet.State == MysteryService.UserMysterySetState.NEWS)
            {
                StateLabel.text = "new";

            }
            else if (ViewModel.UserMysterySet.State == MysteryService.UserMysterySetState.FINISH)
            {
                StateLabel.text = "collect";

            }
        }
    }

    // read from game controller for extimate
    public void OnGameTicks(Single gameTime)
    {
        try
        {
            // The Unity null check also catches a destroyed cell whose tick action is still
            // registered.
            if (this == null || gameObject == null)
            {
                return;
            }

            DateTime endTimeUTC = ViewModel.UserMysterySet.EndTime;

            // Remaining time is the end time minus the controller's UTC start plus gameTime
            // seconds. For example, an end at 12:00, a start at 10:00 and gameTime 3600 leave one
            // hour.
            var remainTime = endTimeUTC.Subtract(GameController.Instance.StartGameTimeInUTC.AddSeconds(gameTime));

            if (remainTime.TotalSeconds > 0)
            {
                // Zero parts are left out, and seconds appear only when there are no days. So 1d
                // 2h 0m 30s shows "1d2h", and 5m 12s shows "5m12s".
                TimerLabel.text = ConvertBlue((remainTime.Days <= 0 ? string.Empty : string.Format("{0}d", remainTime.Days))
                    + (remainTime.Hours <= 0 ? string.Empty : string.Format("{0}h", remainTime.Hours))
                    + (remainTime.Minutes <= 0 ? string.Empty : string.Format("{0}m", remainTime.Minutes))
                    + (remainTime.Days == 0 && remainTime.Seconds > 0 ? string.Format("{0}s", remainTime.Seconds) : string.Empty));
            }
            else
            {

                TimerLabel.text = ConvertBlue("Expiring soon!"); ;

            }
        }
        catch (Exception ex)
        {
            // A failing tick only logs a warning, so nothing is thrown back to the game
            // controller's tick call.
            GameController.Instance.LogWarning(ex.ToString());
        }

    }

    private string ConvertBlue(string text)
    {
        // Wraps the text in an NGUI colour tag that closes with [-].
        return string.Format("[057ed8]{0}[-]", text);
    }



    private void BindView()
    {

        var set = this.CreateBindingSet<MysterySetElementView, MysterySetElementViewModel>();

        set.Bind(this.OpenButton).To(vm => vm.OnOpenCommand);
        set.Bind(this.SetTexture).To(vm => vm.Thumbnail);

        set.Bind(this.SetTexture.gameObject).For("active").To(vm => vm.Thumbnail).WithConversion(Converters.NotEqualTo, "");


        set.Apply();

        // This subscription fires when the whole UserMysterySet is replaced. The next one fires on
        // State changes of the instance present at bind time. AddDisposable ties both
        // subscriptions to the cell's lifetime.
        AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.UserMysterySet, (s, e) => OnUserMysteryBoxChanged()));
        AddDisposable(ViewModel.UserMysterySet.WeakSubscribe(() => ViewModel.UserMysterySet.State, (s, e) => OnUserMysteryBoxChanged()));

        // Draws the initial state, because neither subscription fires until something changes.
        OnUserMysteryBoxChanged();
    }


}
