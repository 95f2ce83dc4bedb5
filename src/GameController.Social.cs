using System.Collections.Generic;
using Cirrious.CrossCore;
using UnityEngine;

/*
 * GameController's social members: the club service, the open social panels that a lost
 * connection or a club change closes, and the screen's ratio class.
 */
public partial class GameController
{
    /// <summary>How wide the screen is: IPAD for ratios under 1.5 (4:3), PHONE otherwise.</summary>
    public enum ScreenRatioEnum
    {
        IPAD,
        PHONE,
    }

    /// <summary>Social panels (club panels and the profile) open now; see CloseClubPanels.</summary>
    private readonly List<BaseNetworkViewModel> _SocialPanels = new List<BaseNetworkViewModel>();

    /// <summary>The registered club service.</summary>
    public ClubService ClubService
    {
        get { return Mvx.Resolve<ClubService>(); }
    }

    public ScreenRatioEnum ScreenRatioType
    {
        get
        {
            float ratio = (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height);
            return ratio < 1.5f ? ScreenRatioEnum.IPAD : ScreenRatioEnum.PHONE;
        }
    }

    public void AddSocialPanel(BaseNetworkViewModel panel)
    {
        if (!_SocialPanels.Contains(panel))
        {
            _SocialPanels.Add(panel);
        }
    }

    public void RemoveSocialPanel(BaseNetworkViewModel panel)
    {
        _SocialPanels.Remove(panel);
    }

    /// <summary>
    /// Closes the open club panels and, with includeProfile, the profile panel. Returns whether
    /// any was open.
    /// </summary>
    public bool CloseClubPanels(bool includeProfile = true)
    {
        bool closed = false;
        foreach (BaseNetworkViewModel panel in _SocialPanels.ToArray())
        {
            if (!includeProfile && panel is ProfilePanelViewModel)
            {
                continue;
            }
            _SocialPanels.Remove(panel);
            panel.CloseCommand.Execute(null);
            closed = true;
        }
        return closed;
    }
}
