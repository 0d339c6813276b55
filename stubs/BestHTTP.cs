// Stand-in for the BestHTTP library, which NuGet does not serve: the real HTTP is done with
// System.Net.Http, and each request's callback runs later on the main loop, from HTTPManager.OnUpdate.
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading.Tasks;

namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Post
    }

    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public sealed class HTTPResponse
    {
        public int StatusCode { get; internal set; }
        public string Message { get; internal set; }
        public byte[] Data { get; internal set; }
        public bool IsSuccess => StatusCode >= 200 && StatusCode < 300;
        public string DataAsText => System.Text.Encoding.UTF8.GetString(Data);
    }

    public sealed class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        readonly HttpRequestMessage message;
        readonly OnRequestFinishedDelegate callback;
        string contentType;

        /// <summary>
        /// No property reads this flag and the stub has no cache, whereas BestHTTP can store
        /// responses and answer from its cache unless this is set.
        /// </summary>
        public bool DisableCache { get; set; }
        public byte[] RawData { get; set; }
        public HTTPRequestStates State { get; private set; }
        public Exception Exception { get; private set; }

        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
        {
            message = new HttpRequestMessage(method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, uri);
            this.callback = callback;
        }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback)
        {
        }

        public void AddHeader(string name, string value)
        {
            if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                contentType = value;
            else
                message.Headers.TryAddWithoutValidation(name, value);
        }

        /// <summary>Returns at once; the callback is queued for HTTPManager.OnUpdate.</summary>
        public void Send()
        {
            if (RawData != null)
            {
                message.Content = new ByteArrayContent(RawData);
                if (contentType != null)
                    message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            State = HTTPRequestStates.Processing;
            Task.Run(Run);
        }

        async Task Run()
        {
            HTTPResponse response = null;
            try
            {
                using HttpResponseMessage reply = await client.SendAsync(message);
                response = new HTTPResponse { StatusCode = (int)reply.StatusCode, Message = reply.ReasonPhrase, Data = await reply.Content.ReadAsByteArrayAsync() };
                State = HTTPRequestStates.Finished;
            }
            catch (TaskCanceledException)
            {
                State = HTTPRequestStates.TimedOut;
            }
            catch (Exception e)
            {
                Exception = e;
                State = HTTPRequestStates.Error;
            }
            HTTPManager.finished.Enqueue(() => callback(this, response));
        }
    }

    public static class HTTPManager
    {
        internal static readonly ConcurrentQueue<Action> finished = new ConcurrentQueue<Action>();

        /// <summary>Runs the callbacks of the requests that have ended; called once a frame.</summary>
        public static void OnUpdate()
        {
            while (finished.TryDequeue(out Action callback))
                callback();
        }
    }
}
