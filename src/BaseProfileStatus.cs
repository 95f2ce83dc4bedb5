using System;

/// <summary>
/// One entry of the profile panel's status list. OnClick runs OnClickAction; an entry without one
/// is not clickable, and its view hides the info icon.
/// </summary>
public abstract class BaseProfileStatus
{
    public string Title = string.Empty;

    public Action OnClickAction;

    public void OnClick()
    {
        if (OnClickAction != null)
        {
            OnClickAction();
        }
    }
}
