using System;
using System.Linq;

namespace EvdaFen
{
	/// <summary>
	/// The running app's version numbers. CurrentDetails is the app's one set of details, the same
	/// object as EvdaFenApplicationDetails.CurrentDetails.
	/// </summary>
	public class ApplicationDetails
	{
		public static ApplicationDetails CurrentDetails
		{
			get { return EvdaFenApplicationDetails.CurrentDetails; }
		}

		/// <summary>
		/// Dotted, as "2.36.0".
		/// </summary>
		public string ApplicationVersion { get; protected set; }

		public string BuildVersion { get; protected set; }

		public int BundleVersionCode { get; protected set; }

		/// <summary>
		/// The parts of ApplicationVersion as numbers: "2.36.0" gives 2, 36, 0. A part that is
		/// not a number gives 0.
		/// </summary>
		public int[] GetApplicationVersion()
		{
			return ApplicationVersion.Split('.').Select(part =>
			{
				int value;
				int.TryParse(part, out value);
				return value;
			}).ToArray();
		}
	}
}
