using System;
using System.Security.Cryptography;
using System.Text;

namespace EvdaFen
{
	/// <summary>
	/// Facts about the device.
	/// </summary>
	public static class SystemInfo
	{
		/// <summary>
		/// The same on every launch on one machine and user account: a hash of their names, in
		/// hex.
		/// </summary>
		public static string DeviceUniqueIdentifier
		{
			get
			{
				var hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}

		public static int ProcessorCount
		{
			get { return Environment.ProcessorCount; }
		}
	}
}
