using SellaZo.Services;
using UnityEngine;

/*
 * GameController's members for the contest views: the screen's shape, the requirement-not-met
 * panel and the bundle service under its other name.
 */
public partial class GameController
{
    /// <summary>The screen's long side over its short side: 16:9 gives about 1.78, 4:3 about 1.33.</summary>
    public float getScreenRatio()
    {
        float longSide = Mathf.Max(Screen.width, Screen.height);
        float shortSide = Mathf.Min(Screen.width, Screen.height);
        return shortSide > 0 ? longSide / shortSide : 0f;
    }

    public void ShowRequirementNotMetPanel()
    {
        MainMenuViewModel.ShowRequirementNotMetPopup();
    }

    /// <summary>The bundle download service (OmgBundleUpdateService).</summary>
    public OmgBundleUpdateService ZenriliaBundleUpdateService
    {
        get { return OmgBundleUpdateService; }
    }
}
