// Stands in for BestHTTP's HTTPRequest, HTTPResponse, HTTPMethods and HTTPRequestStates. There is
// no network here: Send hands the request to the local server stand-in (stubs/Server) when the
// setting LocalServer.Address points at this machine, else fails it as when offline (state
// Error, no response). The callback runs on the SynchronizationContext that was current at Send,
// or at once when there is none.
using System;
using System.Net;
using System.Text;
using System.Threading;
using Server;

namespace BestHTTP
{
    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

    public enum HTTPMethods { Get, Post }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);

    public class HTTPResponse
    {
        internal HTTPResponse(ServerResponse response)
        {
            StatusCode = response.StatusCode;
            IsSuccess = response.IsSuccess;
            Data = response.Data;
        }

        public int StatusCode { get; private set; }
        public bool IsSuccess { get; private set; }
        public byte[] Data { get; private set; }
        public string DataAsText { get { return Data == null ? null : Encoding.UTF8.GetString(Data); } }
    }

    public class HTTPRequest
    {
        private readonly OnRequestFinishedDelegate Callback;
        private readonly StringBuilder Fields = new StringBuilder();
        public HTTPRequestStates State { get; private set; }
        public OnDownloadProgressDelegate OnProgress;
        public Uri Uri { get; private set; }
        public HTTPMethods MethodType { get; set; }
        public byte[] RawData { get; set; }
        public HTTPResponse Response { get; private set; }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
            State = HTTPRequestStates.Initial;
        }

        public void AddField(string fieldName, string value)
        {
            if (Fields.Length > 0) Fields.Append('&');
            Fields.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value));
        }

        public HTTPRequest Send()
        {
            var body = RawData ?? (Fields.Length > 0 ? Encoding.UTF8.GetBytes(Fields.ToString()) : null);
            var answer = LocalServer.Send(MethodType.ToString().ToUpperInvariant(), Uri, body);
            State = answer == null ? HTTPRequestStates.Error : HTTPRequestStates.Finished;
            Response = answer == null ? null : new HTTPResponse(answer);
            var context = SynchronizationContext.Current;
            Action finish = () =>
            {
                // Progress is reported once, with the whole body length as both counts, after the
                // answer is already in, whereas BestHTTP reports progress while the download runs.
                if (Response != null && OnProgress != null) OnProgress(this, Response.Data.Length, Response.Data.Length);
                if (Callback != null) Callback(this, Response);
            };
            if (context != null) context.Post(_ => finish(), null);
            else finish();
            return this;
        }
    }
}
