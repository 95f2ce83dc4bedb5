// Stands in for fastJSON's JSON class (Parse, ToJSON), returning Hashtable/ArrayList as the
// game's callers cast them (objects -> Hashtable, arrays -> ArrayList, whole numbers -> long).
using StubsJson;

namespace fastJSON
{
    public static class JSON
    {
        /// <summary>Throws FormatException on text that is not JSON.</summary>
        public static object Parse(string json) { return JsonText.Parse(json, true); }

        public static string ToJSON(object obj) { return JsonText.Write(obj); }
    }
}
