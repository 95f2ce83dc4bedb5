using Cirrious.CrossCore;
using SellaZo.Services;

/*
 * MainMenuViewModel's services that its other files and MainMenuView use but do not
 * declare: the registered club service (as BaseNetworkViewModel has it), the Facebook sign-in and
 * the version's features.
 */
public partial class MainMenuViewModel
{
	public ClubService ClubService
	{
		get { return Mvx.Resolve<ClubService>(); }
	}

	public FacebookService FacebookService
	{
		get { return FacebookService.Instance; }
	}

	public VersionController VersionController
	{
		get { return VersionController.Instance; }
	}
}
