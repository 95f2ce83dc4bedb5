// Stands in for the poll server (the Polljoy SDK's API), behind the local server stand-in
// (LocalServer) at the SDK's endpoints. Its polls come from a JSON file the game ships
// ({"app": {...}, "polls": [{"Level": N, "PollRequest": {...}}]}); a poll is given to a player of
// at least its level until that device has answered it. Requests are form posts; answers are JSON.
//   registerSession appId deviceId deviceModel osVersion -> {status, app: {SessionId, UserId, ...}}
//   smartget sessionId deviceId level ...                -> {status, polls: [...]} (status 1: no poll)
//   response/TOKEN sessionId deviceId response           -> {status, response}
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Server
{
    public static class PollServer
    {
        private static string _pollFile;
        private static readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();
        private static readonly HashSet<string> Answered = new HashSet<string>();

        /// <summary>Serves the polls of pollFile at the SDK's endpoints.</summary>
        public static void Start(string pollFile)
        {
            _pollFile = pollFile;
            foreach (var host in new[] { "api.polljoy.com/2.2/poll/", "apisandbox.polljoy.com/2.2/poll/" })
                LocalServer.Route(host, Handle);
        }

        private static ServerResponse Handle(ServerRequest request)
        {
            var form = request.Form;
            var file = JsonNode.Parse(File.ReadAllText(_pollFile));
            string deviceId;
            form.TryGetValue("deviceId", out deviceId);
            lock (Sessions)
            {
                if (request.Path == "registerSession")
                {
                    var session = Guid.NewGuid().ToString("N");
                    Sessions[session] = deviceId;
                    var app = file["app"] == null ? new JsonObject() : file["app"].AsObject();
                    app["SessionId"] = session;
                    app["UserId"] = deviceId;
                    return Answer(0, new JsonObject { ["app"] = app.DeepClone() });
                }
                string sessionId;
                if (!form.TryGetValue("sessionId", out sessionId) || sessionId == null || !Sessions.ContainsKey(sessionId))
                    return Answer((int)PJResponseStatus.PJSessionRegistrationFail, new JsonObject());
                if (request.Path == "smartget")
                {
                    int level;
                    int.TryParse(form.TryGetValue("level", out var text) ? text : "0", out level);
                    var polls = file["polls"].AsArray().Where(p => (int)p["Level"] <= level
                        && !Answered.Contains(deviceId + "/" + (string)p["PollRequest"]["PollToken"])).Select(p => p.DeepClone()).ToArray();
                    if (polls.Length == 0) return Answer((int)PJResponseStatus.PJNoPollFound, new JsonObject());
                    return Answer(0, new JsonObject { ["polls"] = new JsonArray(polls) });
                }
                if (request.Path.StartsWith("response/"))
                {
                    Answered.Add(deviceId + "/" + request.Path.Substring("response/".Length));
                    return Answer(0, new JsonObject { ["response"] = form.TryGetValue("response", out var answer) ? answer : "" });
                }
            }
            return ServerResponse.NotFound;
        }

        private static ServerResponse Answer(int status, JsonObject body)
        {
            body["status"] = status;
            return new ServerResponse(body.ToJsonString());
        }
    }
}
