namespace EvdaFen.Net.Datamodel
{
	/// <summary>
	/// Callbacks of the web data model.
	/// </summary>
	public class DataModel
	{
		/// <summary>
		/// Hears a request's JSON reply.
		/// </summary>
		public delegate void JsonResponseHandler(JsonResponse jsonResponse, DataModelRequest request);
	}
}
