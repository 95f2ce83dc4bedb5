/*
 * Shows a tip with a title and an image. The tip closes through a command or, when a duration is
 * given, stays locked open while a counter runs down and then closes itself. Init copies the
 * parameters and starts a linear DOTween tween of Counter to 0; the tween's completion unlocks the
 * view and closes it.
 */
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Services;
using System.Windows.Input;
using SellaZo.Models;
using SellaZo.Services.Stats;
using SellaZo.Models.DB;
using DG.Tweening;

public class ContestTipViewModel : BaseViewModel
{
    #region Constructor
    public ContestTipViewModel()
    {
    }
    #endregion //Constructor

    #region Properties

    public class Parameters
    {
        public string Title { get; set; }
        public string TipImagePath { get; set; }
        /// <summary>
        /// Length of the forced display; a value of 0 or less lets the tip close at once.
        /// </summary>
        public int Duration { get; set; }
    }

    private string _Title;
    private string _TipImagePath;
    /// <summary>
    /// Starts true, so a tip without a duration can be closed immediately.
    /// </summary>
    private bool _CanClose = true;
    private float _Counter;

    public string Title
    {
        get
        {
            return _Title;
        }
        set
        {
            // This setter and the others here raise a change notice on every set, even when the
            // value is equal.
            _Title = value;
            RaisePropertyChanged(() => Title);
        }
    }
    public string TipImagePath
    {
        get
        {
            return _TipImagePath;
        }
        set
        {
            _TipImagePath = value;
            RaisePropertyChanged(() => TipImagePath);
        }
    }
    public bool CanClose
    {
        get
        {
            return _CanClose;
        }
        set
        {
            _CanClose = value;
            RaisePropertyChanged(() => CanClose);
        }
    }
    public float Counter
    {
        get
        {
            return _Counter;
        }
        set
        {
            _Counter = value;
            RaisePropertyChanged(() => Counter);
        }
    }

    #endregion //properties

    #region Commands
    private ICommand _CloseViewModelCommand;
    public ICommand CloseViewModelCommand
    {
        get
        {
            return _CloseViewModelCommand ?? (_CloseViewModelCommand = new MvxCommand(() =>
            {
                // Ignored while the countdown runs.
                if (CanClose)
                    DoClose();
            }));
        }
    }
    #endregion //Commands

    #region Logic

    public void Init(Parameters param)
    {
        Title = param.Title;
        TipImagePath = param.TipImagePath;
        if (param.Duration > 0)
        {
            // Adds one, so the counter starts one above the given duration and the tween lasts
            // that long. For example, Duration 3 gives a counter running from 4 to 0 over 4
            // seconds. This changes the caller's Parameters object.
            param.Duration += 1;
            Counter = param.Duration;
            CanClose = false;
            DOTween.To(() => Counter, x => Counter = x, 0, param.Duration).SetEase(Ease.Linear).Play().OnComplete(() =>
            {
                CanClose = true;
                DoClose();
            });
        }
    }

    protected override bool DoClose()
    {
        return base.DoClose();
    }

    protected override void Dispose(bool disposing)
    {

        // Tells the requester that the tip ended, with no result value.
        if (RequestedBy != null && RequestedBy.CallBack != null)
        {
            RequestedBy.CallBack(null);
        }
        base.Dispose(disposing);
    }
    #endregion

}
