namespace SellaZo.Services
{
	/// <summary>
	/// State of the main menu. StateService asks for a change with a ChangeStateMessage, and
	/// MainMenuViewModel leaves the old state and enters the new one.
	/// </summary>
	public enum MainState
	{
		Normal,
		Popup,
		Order,
		Decorate,
		DressUpStaff,
		Contest,
		Map,
		Profile,
	}
}
