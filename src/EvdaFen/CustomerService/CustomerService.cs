using EvdaFen.IO;

namespace EvdaFen.CustomerService
{
	/// <summary>
	/// Player-support helper: whether the player has ever paid (kept in Preferences, so it
	/// outlives the session), the tag the poll service knows this install by, and the e-mail to
	/// support with a contest entry's meta data, handed to the device's mail composer.
	/// </summary>
	public class CustomerService
	{
		private const string HasUserPayKey = "has_user_pay";

		private static CustomerService _instance;

		public static CustomerService Instance
		{
			get { return _instance ?? (_instance = new CustomerService()); }
		}

		public string PollUniqueTag
		{
			get { return EvdaFen.SystemInfo.DeviceUniqueIdentifier; }
		}

		public bool HasUserPay()
		{
			return Preferences.Instance.GetBool(HasUserPayKey);
		}

		public void SetHasUserPay()
		{
			Preferences.Instance.SetBool(HasUserPayKey, true);
		}

		public void SendContestMetaDataEmail(string meta)
		{
			DeviceApps.ComposeMail(GameController.Instance.SupportEmail, "Contest meta data", meta);
		}
	}
}
