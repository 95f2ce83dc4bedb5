// Stands in for the small public-domain MiniJSON helper class (global namespace):
// jsonEncode/jsonDecode with Hashtable, ArrayList, double, string, bool and null.
using StubsJson;

public class MiniJSON
{
    /// <summary>Null when the text is not JSON.</summary>
    public static object jsonDecode(string json)
    {
        if (json == null) return null;
        try { return JsonText.Parse(json, false); }
        catch (System.FormatException) { return null; }
    }

    public static string jsonEncode(object json) { return JsonText.Write(json); }
}
