// Stands in for BestHTTP's HTTPRequest, HTTPResponse and HTTPRequestStates (the members
// ResourcesManager uses). There is no network here: Send fails the request as when offline
// (state Error, no response) and runs the callback on the SynchronizationContext that was
// current at Send, or at once when there is none.
using System;
using System.Threading;

namespace BestHTTP
{
    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);

    public class HTTPResponse
    {
        public bool IsSuccess { get; private set; }
        public byte[] Data { get; private set; }
    }

    public class HTTPRequest
    {
        private readonly OnRequestFinishedDelegate Callback;
        public HTTPRequestStates State { get; private set; }
        public OnDownloadProgressDelegate OnProgress;

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
        {
            Callback = callback;
            State = HTTPRequestStates.Initial;
        }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Error;
            if (Callback == null) return this;
            var context = SynchronizationContext.Current;
            if (context != null) context.Post(_ => Callback(this, null), null);
            else Callback(this, null);
            return this;
        }
    }
}
