using System;
using System.Collections;
using SellaZo.Models.DB;
using UnityEngine;

/*
 * DressupViewModel's contest onboarding (ShowContestWithStaff): the swipe-right animation that
 * shows the player how to turn the character, once or over and over, the contest's submission
 * tip, and coroutines run on the GameController (a view model is no MonoBehaviour). Also the
 * registered club service, as BaseNetworkViewModel has it.
 */
public partial class DressupViewModel
{
    /// <summary>
    /// Runs an action now and again after every delay for as long as the condition holds;
    /// a second start while it runs does nothing.
    /// </summary>
    public class RepeatedAction
    {
        private readonly Action _action;
        private readonly float _delay;
        private readonly Func<bool> _condition;
        private bool _running;

        public RepeatedAction(Action action, float delay, Func<bool> condition)
        {
            _action = action;
            _delay = delay;
            _condition = condition;
        }

        public void DoRepeatWithDelay()
        {
            if (_running)
            {
                return;
            }
            _running = true;
            GameController.Instance.StartCoroutine(Repeat());
        }

        private IEnumerator Repeat()
        {
            while (_condition())
            {
                _action();
                yield return new WaitForSeconds(_delay);
            }
            _running = false;
        }
    }

    public ClubService ClubService
    {
        get { return Cirrious.CrossCore.Mvx.Resolve<ClubService>(); }
    }

    private RepeatedAction _dressupPlaySwipeRightAnimation;

    /// <summary>
    /// The onboarding swipe-right animation: it plays, then waits as long again, and repeats
    /// until the dress-up closes (the manager is dropped on close).
    /// </summary>
    public RepeatedAction DressupPlaySwipeRightAnimation
    {
        get
        {
            return _dressupPlaySwipeRightAnimation ?? (_dressupPlaySwipeRightAnimation =
                new RepeatedAction(PlaySwipeRightAnimation, SwipeAnimationLength * 2, () => _dressupManager != null));
        }
    }

    private Coroutine StartCoroutine(IEnumerator routine)
    {
        return GameController.Instance.StartCoroutine(routine);
    }

    /// <summary>Plays the swipe-right animation once, a frame after the contest dress-up opens.</summary>
    private IEnumerator PlayContestTopSwipeRightAnim()
    {
        yield return null;
        PlaySwipeRightAnimation();
    }

    /// <summary>Shows the contest's tip for 3 seconds, as the decorate short cut does for a contest.</summary>
    private void ShowContestDressupSubmissionTip(Contest contest)
    {
        ContestTipViewModel.Parameters param = new ContestTipViewModel.Parameters();
        param.Title = contest.Title;
        param.TipImagePath = contest.TipImagePath;
        param.Duration = 3;
        ShowViewModel<ContestTipViewModel>(param);
    }
}
