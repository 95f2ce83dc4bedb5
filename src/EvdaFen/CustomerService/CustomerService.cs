using EvdaFen.IO;
using UnityEngine;

namespace EvdaFen.CustomerService
{
	/// <summary>
	/// Player-support helper: whether the player has ever paid (kept in Preferences, so it
	/// outlives the session), the tag the poll service knows this install by, and the e-mail to
	/// support with a contest entry's meta data. There is no mail client here, so the mail is
	/// written to the log.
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
			Debug.Log("Support mail: contest meta data\n" + meta);
		}
	}
}
