using System.Collections;

namespace EvdaFen.Net.Datamodel
{
	/// <summary>
	/// A reply's body as JSON text.
	/// </summary>
	public class JsonResponse
	{
		public JsonResponse(string text)
		{
			Text = text;
		}

		public string Text { get; private set; }

		/// <summary>
		/// Null when the text is not a JSON object.
		/// </summary>
		public Hashtable GetJsonData()
		{
			return MiniJSON.jsonDecode(Text) as Hashtable;
		}
	}
}
