using System;
using System.Net.Http;

namespace EvdaFen.Net.Datamodel
{
	/// <summary>
	/// A web request built by a service and sent by Commit. This build has no server to send it
	/// to: Commit fails it as when offline, through ErrorHandler, and the response handler is not
	/// called.
	/// </summary>
	public class DataModelRequest
	{
		public enum RequestPriority
		{
			Low,
			Normal,
			High,
		}

		public DataModelRequest(string url, DataModel.JsonResponseHandler responseHandler)
		{
			Url = url;
		}

		public string Url { get; private set; }

		/// <summary>
		/// Whether the request gives up after the usual timeout.
		/// </summary>
		public bool SetTimeOut { get; set; }

		public Action<Exception[]> ErrorHandler { get; set; }

		public DataModelRequest Priority(RequestPriority priority)
		{
			return this;
		}

		public void Commit()
		{
			if (ErrorHandler != null)
				ErrorHandler(new Exception[] { new HttpRequestException("No network: " + Url) });
		}
	}
}
