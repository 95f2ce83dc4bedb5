// Stands in for the game's remote config server, behind the local server stand-in (LocalServer) at
// the game's server address: it answers from a settings file, one JSON object whose members are
// what it serves, each at its name ("config": the game config, "advanced_settings": the A/B tests).
// The file is read at each request, so a change to it is served from then on.
using System.IO;
using System.Text.Json;

namespace Server
{
    public static class ConfigServer
    {
        public static void Start(string address, string settingsFile)
        {
            using (var settings = JsonDocument.Parse(File.ReadAllText(settingsFile)))
                foreach (var member in settings.RootElement.EnumerateObject())
                {
                    var name = member.Name;
                    LocalServer.Route(address + name, request =>
                    {
                        using (var now = JsonDocument.Parse(File.ReadAllText(settingsFile)))
                            return now.RootElement.TryGetProperty(name, out var part) ? new ServerResponse(part.GetRawText()) : ServerResponse.NotFound;
                    });
                }
        }
    }
}
