/*
 * One requirement row of the contest requirement panel: the requirement's message, its progress,
 * an icon (texture or sprite), the boutique it needs when that is not the current one, a Go button
 * while it is not met and an Info button that opens the not-met panel.
 */
using System;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;
using UnityEngine;

public class ContestRequirementElementViewModel : BaseViewModel
{
    private ContestRequirement _requirement;
    private Action<ContestRequirement, bool> _goCB;
    private Action _infoCB;
    private string _taskDetail;
    private bool _showBaseLine;
    private bool _showGoBtn;
    private bool _haveInfo;
    private string _taskFulFill;
    private bool _updateContent;
    private bool _isBrand;
    private string _taskTextureName = string.Empty;
    private string _taskImageName = "none";
    private string _targetBoutiqueName = string.Empty;
    private ICommand _selectTaskCommand;
    private ICommand _selectInfoCommand;

    /// <summary>
    /// Every row's Go and Info callbacks are passed in, so the view model never acts on a
    /// requirement by itself.
    /// </summary>
    public ContestRequirementElementViewModel(ContestRequirement requirement, Action<ContestRequirement, bool> goCallback, Action infoCallback,
        bool showBaseLine = true, string taskIconName = null, int imageType = 1, ColorTag colorTag = null, bool isBrandName = false)
    {
        _requirement = requirement;
        _goCB = goCallback;
        _infoCB = infoCallback;
        _showBaseLine = showBaseLine;
        _taskDetail = requirement.Message;
        isBrand = isBrandName;
        // An imageType of 0 puts the icon name in TaskTextureName; any other value, including the
        // default 1, puts it in TaskImageName. The unused one is set to empty, which replaces the
        // "none" default of _taskImageName.
        if (imageType == 0)
        {
            TaskTextureName = taskIconName;
            TaskImageName = string.Empty;
        }
        else
        {
            TaskTextureName = string.Empty;
            TaskImageName = taskIconName;
        }
        // HaveColorTag and SpriteColor are plain auto-properties that raise no change notice. They
        // are set only here, before any binding reads them.
        if (colorTag != null)
        {
            HaveColorTag = true;
            SpriteColor = new Color(colorTag.Red, colorTag.Green, colorTag.Blue);
        }
        // Fills in the Go, Info, progress and boutique state before the row is first shown.
        Update();
    }

    public ContestRequirement Task
    {
        get { return _requirement; }
    }

    public string TaskDetail
    {
        get { return _taskDetail; }
    }

    public bool ShowBaseLine
    {
        get { return _showBaseLine; }
    }

    /// <summary>
    /// ShowGoBtn and TaskFulFill raise no change notice of their own. The view rereads them when
    /// Update raises UpdateContent.
    /// </summary>
    public bool ShowGoBtn
    {
        get { return _showGoBtn; }
    }

    public string TaskFulFill
    {
        get { return _taskFulFill; }
    }

    public bool HaveInfo
    {
        get { return _haveInfo; }
        set
        {
            _haveInfo = value;
            RaisePropertyChanged(() => HaveInfo);
        }
    }

    /// <summary>
    /// Update sets this to true every time. The setter raises the change even when the value was
    /// already true, so each Update makes the row redraw.
    /// </summary>
    public bool UpdateContent
    {
        get { return _updateContent; }
        set
        {
            _updateContent = value;
            RaisePropertyChanged(() => UpdateContent);
        }
    }

    public string TaskTextureName
    {
        get { return _taskTextureName; }
        set
        {
            _taskTextureName = value;
            RaisePropertyChanged(() => TaskTextureName);
        }
    }

    public string TaskImageName
    {
        get { return _taskImageName; }
        set
        {
            _taskImageName = value;
            RaisePropertyChanged(() => TaskImageName);
        }
    }

    public string TargetBoutiqueName
    {
        get { return _targetBoutiqueName; }
        set
        {
            _targetBoutiqueName = value;
            RaisePropertyChanged(() => TargetBoutiqueName);
        }
    }

    public bool isBrand
    {
        get { return _isBrand; }
        set
        {
            _isBrand = value;
            RaisePropertyChanged(() => isBrand);
        }
    }

    public Color SpriteColor { get; set; }
    public bool HaveColorTag { get; set; }

    public ICommand SelectTaskCommand
    {
        get
        {
            // The command is created on first read and then reused. It passes false as the second
            // argument of the Go callback.
            return _selectTaskCommand ?? (_selectTaskCommand = new MvxCommand(() =>
            {
                if (_goCB != null && _requirement != null)
                {
                    _goCB(_requirement, false);
                }
            }));
        }
    }

    public ICommand SelectInfoCommand
    {
        get
        {
            return _selectInfoCommand ?? (_selectInfoCommand = new MvxCommand(() =>
            {
                if (_infoCB != null)
                {
                    _infoCB();
                }
            }));
        }
    }

    /// <summary>
    /// Recomputes progress from the requirement's evaluation state (set by
    /// ContestRequirementService), then raises UpdateContent so the row redraws. Go and Info show
    /// only while the requirement is not met; a requirement bound to another boutique names it.
    /// </summary>
    public void Update()
    {
        _showGoBtn = !_requirement.IsMetRequirement;
        // The count is capped at the quantity. For example, a FullfillCount of 5 with a Quantity
        // of 3 shows "3/3".
        _taskFulFill = string.Format("{0}/{1}", Math.Min(_requirement.FullfillCount, _requirement.Quantity), _requirement.Quantity);
        HaveInfo = _infoCB != null && !_requirement.IsMetRequirement;

        // Clearing the name first means no name from an earlier Update is left behind once the
        // player is at the needed boutique.
        TargetBoutiqueName = string.Empty;
        int current = GameController.Instance.CurrentBoutiqueId;
        // BoutiqueId is used when it is positive; otherwise BoutiqueIdOr is used. A name appears
        // only when neither id is the current boutique. For example, with BoutiqueId 0,
        // BoutiqueIdOr 4 and a current boutique of 2, boutique 4's name is shown. With a current
        // boutique of 4, no name is shown.
        int boutiqueId = _requirement.BoutiqueId > 0 ? _requirement.BoutiqueId : _requirement.BoutiqueIdOr;
        if (boutiqueId > 0 && _requirement.BoutiqueId != current && _requirement.BoutiqueIdOr != current)
        {
            // If the boutique is not found, the name stays empty.
            Boutique b = GameController.Instance.UserDataService.GetBoutique(boutiqueId);
            if (b != null)
            {
                TargetBoutiqueName = b.BoutiqueName;
            }
        }
        UpdateContent = true;
    }
}
