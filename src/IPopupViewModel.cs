/// <summary>
/// A view model OMGUIController shows as a pop-up: one at a time, the next waiting for the open
/// one's OnCloseAction.
/// </summary>
public interface IPopupViewModel : IUIControllerViewModel
{
}
