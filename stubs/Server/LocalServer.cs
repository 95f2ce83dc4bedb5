// Stands in for the game's servers (bundle server, contest, profile, poll and config servers): one
// in-process server on this machine. The HTTP stand-ins (BestHTTP's HTTPRequest, the game's
// HTTPRequestFileDownloader) hand it their requests when the setting LocalServer.Address points at
// this machine (a loopback address; the host sets it); with no address set they fail as offline.
// No request leaves the process. Each server's stand-in adds its routes: a URL prefix without the
// scheme ("host[:port]/path/"), the longest matching prefix answers; no match answers 404.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace Server
{
    public class ServerRequest
    {
        public string Method;
        public Uri Url;
        /// <summary>The rest of the URL's path after the route's prefix, unescaped.</summary>
        public string Path;
        public byte[] Body;
        public Dictionary<string, string> Query;

        public string Text { get { return Body == null ? "" : Encoding.UTF8.GetString(Body); } }

        /// <summary>Fields of a form-encoded body (what BestHTTP's AddField sends).</summary>
        public Dictionary<string, string> Form { get { return ParseFields(Text); } }

        internal static Dictionary<string, string> ParseFields(string text)
        {
            var fields = new Dictionary<string, string>();
            foreach (var pair in text.TrimStart('?').Split('&'))
            {
                if (pair.Length == 0) continue;
                var i = pair.IndexOf('=');
                fields[WebUtility.UrlDecode(i < 0 ? pair : pair.Substring(0, i))] = i < 0 ? "" : WebUtility.UrlDecode(pair.Substring(i + 1));
            }
            return fields;
        }
    }

    public class ServerResponse
    {
        public int StatusCode;
        public byte[] Data;

        public ServerResponse(int statusCode, byte[] data) { StatusCode = statusCode; Data = data ?? new byte[0]; }
        public ServerResponse(string text) : this(200, Encoding.UTF8.GetBytes(text)) { }

        public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }
        public static ServerResponse NotFound { get { return new ServerResponse(404, null); } }
    }

    public static class LocalServer
    {
        private static readonly Dictionary<string, Func<ServerRequest, ServerResponse>> Routes = new Dictionary<string, Func<ServerRequest, ServerResponse>>();

        /// <summary>The setting: where the game's servers are reached. Only this machine is served.</summary>
        public static Uri Address;

        public static bool Reachable { get { return Address != null && Address.IsLoopback; } }

        public static void Route(string prefix, Func<ServerRequest, ServerResponse> handler)
        {
            lock (Routes) Routes[prefix] = handler;
        }

        /// <summary>The server's answer, or null when the setting points at no server here (offline).</summary>
        public static ServerResponse Send(string method, Uri url, byte[] body = null)
        {
            if (!Reachable) return null;
            var key = url.Authority + url.AbsolutePath;
            KeyValuePair<string, Func<ServerRequest, ServerResponse>> route;
            lock (Routes) route = Routes.Where(r => key.StartsWith(r.Key, StringComparison.OrdinalIgnoreCase)).OrderByDescending(r => r.Key.Length).FirstOrDefault();
            if (route.Value == null) return ServerResponse.NotFound;
            var request = new ServerRequest
            {
                Method = method,
                Url = url,
                Path = Uri.UnescapeDataString(key.Substring(route.Key.Length)),
                Body = body,
                Query = ServerRequest.ParseFields(url.Query),
            };
            try { return route.Value(request) ?? ServerResponse.NotFound; }
            catch (Exception e)
            {
                Console.WriteLine("LocalServer: " + method + " " + url + ": " + e.Message);
                return new ServerResponse(500, null);
            }
        }
    }
}
