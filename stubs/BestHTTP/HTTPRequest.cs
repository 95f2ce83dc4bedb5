// Stands in for BestHTTP's HTTPRequest, HTTPResponse and HTTPRequestStates (the members
// ResourcesManager uses), over HttpClient. The callback runs on the SynchronizationContext that
// was current at Send, or on the worker when there is none.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);

    public class HTTPResponse
    {
        internal int StatusCode;
        public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }
        public byte[] Data { get; internal set; }
    }

    public class HTTPRequest
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        private readonly Uri Uri;
        private readonly OnRequestFinishedDelegate Callback;
        private HTTPResponse Response;
        public HTTPRequestStates State { get; private set; }
        public OnDownloadProgressDelegate OnProgress;

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            Callback = callback;
            State = HTTPRequestStates.Initial;
        }

        public HTTPRequest Send()
        {
            var context = SynchronizationContext.Current;
            State = HTTPRequestStates.Queued;
            Task.Run(async () =>
            {
                State = HTTPRequestStates.Processing;
                try
                {
                    using (var reply = await Client.GetAsync(Uri))
                    {
                        var data = await reply.Content.ReadAsByteArrayAsync();
                        Response = new HTTPResponse { StatusCode = (int)reply.StatusCode, Data = data };
                        Deliver(context, () => { if (OnProgress != null) OnProgress(this, data.Length, data.Length); });
                        State = HTTPRequestStates.Finished;
                    }
                }
                catch (TaskCanceledException) { State = HTTPRequestStates.TimedOut; }
                catch (Exception) { State = HTTPRequestStates.Error; }
                Deliver(context, () => { if (Callback != null) Callback(this, Response); });
            });
            return this;
        }

        private static void Deliver(SynchronizationContext context, Action action)
        {
            if (context != null) context.Post(_ => action(), null);
            else action();
        }
    }
}
