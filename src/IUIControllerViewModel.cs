using System;

/// <summary>
/// A view model OMGUIController shows and closes: it turns Enabled on and off, remembers the view
/// model shown before it, and runs OnCloseAction then OnUIClosed when it closes.
/// </summary>
public interface IUIControllerViewModel
{
    bool Enabled { get; set; }
    IUIControllerViewModel LastViewModel { get; set; }
    Action OnCloseAction { get; set; }
    void OnUIClosed();
}
