/*
 * Holds display state for one contest requirement in a preview list. The constructor sends the
 * icon name into either TaskTextureName or TaskImageName depending on imageType, clearing the
 * other. It builds a tint from an optional ColorTag, and Update raises UpdateContent as a refresh
 * signal.
 */
using System;
using SellaZo.Models.DB;
using EvdaFen.Threading;
using SellaZo.Services;
using UnityEngine;

public class ContestRequirementPreviewElementViewModel : BaseViewModel
{
    private ContestRequirement _requirement;
    private string _taskDetail;
    private bool _showBaseLine;
    private bool _showGoText;
    private bool _updateContent;
    private bool _isBrand = false;

    private string _taskTextureName = string.Empty;
    /// <summary>
    /// Starts as "none", but the constructor always overwrites it with either the icon name or an
    /// empty string.
    /// </summary>
    private string _taskImageName = "none";
    private Func<OmgTask, bool> _checkPrereq;

    public ContestRequirementPreviewElementViewModel(ContestRequirement requirement, bool showBaseLine = true, string taskIconName = null,
        int imageType = 1, ColorTag colorTag = null, bool isBrandName = false)
    {
        isBrand = isBrandName;
        _requirement = requirement;
        _showBaseLine = showBaseLine;
        _taskDetail = requirement.Message;
        // Only 0 selects the texture slot; any other value, including the default of 1, selects
        // the image slot.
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
        // The color tag is applied after Update. SpriteColor and HaveColorTag are plain
        // auto-properties and raise no change notification.
        Update();
        if (colorTag != null)
        {
            HaveColorTag = true;
            // The three-argument Unity Color constructor sets alpha to 1, so the tint is always
            // opaque.
            SpriteColor = new Color(colorTag.Red, colorTag.Green, colorTag.Blue);
        }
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

    public bool ShowGoText
    {
        get { return _showGoText; }
    }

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

    /// <summary>
    /// The setter does not compare values, so each call raises PropertyChanged even when
    /// UpdateContent is already true.
    /// </summary>
    public void Update()
    {
        UpdateContent = true;
    }
}
