using System;
using System.Collections.Generic;
using System.Linq;
using EvdaFen.Net.Datamodel;

namespace EvdaFen.WebService.Social
{
	/// <summary>
	/// Builds the requests of the game's social (club) web API. Each action becomes a request to
	/// its path with the parameters as the query; the caller sets its error handler and priority
	/// and commits it.
	/// </summary>
	public class SocialWebService
	{
		private const string BasePath = "social/";

		/// <summary>Changes the club positions of a leader and a member.</summary>
		public DataModelRequest ActionChangeClubPosition_1(Dictionary<string, string> parameters, DataModel.JsonResponseHandler onReceive)
		{
			return new DataModelRequest(BuildUrl("ActionChangeClubPosition_1", parameters), onReceive);
		}

		private static string BuildUrl(string action, Dictionary<string, string> parameters)
		{
			return BasePath + action + "?" + string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)).ToArray());
		}
	}
}
