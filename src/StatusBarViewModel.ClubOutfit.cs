using Cirrious.CrossCore;

/*
 * StatusBarViewModel's members that the other StatusBarViewModel file uses but does not declare: the
 * registered club service (as BaseNetworkViewModel has it) and the outfit preview's close.
 */
public partial class StatusBarViewModel
{
	public ClubService ClubService
	{
		get { return Mvx.Resolve<ClubService>(); }
	}

	/// <summary>Closes the shared-outfit preview (the top popup, see CloseStatusBarPopups).</summary>
	private void DoCloseOutfit()
	{
		CloseStatusBarPopups();
	}
}
