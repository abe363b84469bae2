/*
 * Stand-in for UnityEngine.Networking's UnityWebRequest: a real HTTP GET through HttpClient.
 * Setting (environment variable): URL_MAP="<base address>=<other base address>" sends requests for
 * the first base to the second, e.g. https://api.puzzleapp.example=http://127.0.0.1:5080.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Get builds the request, rewriting its base address if mapped; SendWebRequest starts an
    /// asynchronous send whose task the returned operation's isDone polls, and on completion the
    /// body text and error fields are filled in. A positive timeout, counted in seconds from
    /// SendWebRequest, bounds both sending and reading, while zero leaves the request unbounded.
    /// </summary>
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;

        public override bool isDone
        {
            get { return task.IsCompleted; }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        private readonly HttpRequestMessage request;
        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();

        public int timeout;
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        private UnityWebRequest(string url)
        {
            string map = Environment.GetEnvironmentVariable("URL_MAP");
            string[] bases = string.IsNullOrEmpty(map) ? null : map.Split('=', 2);
            if (bases != null && url.StartsWith(bases[0]))
            {
                url = bases[1] + url.Substring(bases[0].Length);
            }
            request = new HttpRequestMessage(HttpMethod.Get, url);
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        public void SetRequestHeader(string name, string value)
        {
            request.Headers.TryAddWithoutValidation(name, value);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (timeout > 0)
            {
                cancellation.CancelAfter(TimeSpan.FromSeconds(timeout));
            }
            return new UnityWebRequestAsyncOperation { task = Send() };
        }

        private async Task Send()
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request, cancellation.Token))
                {
                    downloadHandler.text = await response.Content.ReadAsStringAsync(cancellation.Token);
                    if ((int)response.StatusCode >= 400)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException)
            {
                isNetworkError = true;
                error = e is OperationCanceledException ? "Request timeout" : e.Message;
            }
        }

        public void Dispose()
        {
            request.Dispose();
            cancellation.Dispose();
        }
    }
}
