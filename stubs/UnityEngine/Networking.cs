// Stand-in for the Unity engine's web requests: a real HTTP GET through an ordinary .NET client,
// which honours the http_proxy setting. It finishes before the coroutine yields. Not the engine.
using System;
using System.IO;
using System.Net;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private readonly string _url;

        private UnityWebRequest(string url)
        {
            _url = url;
        }

        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new();

        public static UnityWebRequest Get(string uri) => new(uri);

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                // Unlike Unity, where a request has no time limit unless timeout is set, this stub
                // gives up after ten seconds and the exception's message becomes error.
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                using var response = client.Send(new HttpRequestMessage(HttpMethod.Get, _url));
                downloadHandler.text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
                if (!response.IsSuccessStatusCode)
                    error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            return new UnityWebRequestAsyncOperation();
        }

        public void Dispose()
        {
        }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation
    {
    }
}
