/*
 * Alert controller that, when it appears, raises its panels above every active panel, and clears
 * the game-wide alert flag when it closes.
 */
using Cirrious.MvvmCross.Plugins.UserInteraction.Unity;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.ViewModels;

using EvdaFen.MvvmCross.ViewModels;

[MvxUnityView("Views/UI/NewAlertView")]
public class AlertView : MvxAlertController
{
    public AlertView()
    {
    }

    public override void ViewDidAppear(bool animated)
    {
        base.ViewDidAppear(animated);
        // Starting at zero ignores negative depths, so the alert's depth is at least 1.
        int maxDepth = 0;
        foreach (UIPanel panel in NGUITools.FindActive<UIPanel>())
        {
            if (panel.depth > maxDepth)
            {
                maxDepth = panel.depth;
            }
        }
        maxDepth += 1;
        int needToDoResizeAfterSetDepth = NGUITools.AdjustDepth(View.gameObject, maxDepth);
    }

    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);
    }

    public void DoClose()
    {
        // Runs the close button's own click delegates, so closing from code takes the same path as
        // a tap.
        EventDelegate.Execute(CloseButton.onClick);
    }
    protected override void Close()
    {
        GameController.Instance.IsAlertViewShowing = false;
        base.Close();
    }
}
