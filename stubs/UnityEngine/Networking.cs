// Stand-in for UnityEngine.Networking.UnityWebRequest: real HTTP through HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        internal static readonly HttpClient Client = new HttpClient();

        private readonly HttpMethod _method;
        private readonly string _url;
        private readonly WWWForm _form;
        private readonly List<KeyValuePair<string, string>> _headers = new List<KeyValuePair<string, string>>();

        private UnityWebRequest(HttpMethod method, string url, WWWForm form)
        {
            _method = method;
            _url = url;
            _form = form;
        }

        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(HttpMethod.Get, uri, null);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(HttpMethod.Post, uri, formData);
        }

        public void SetRequestHeader(string name, string value)
        {
            _headers.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>isNetworkError only when no HTTP answer came; a 400 is an answer.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
            HttpRequestMessage request = new HttpRequestMessage(_method, WithScheme(_url));
            foreach (KeyValuePair<string, string> header in _headers)
            {
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            if (_form != null)
            {
                request.Content = new FormUrlEncodedContent(_form.fields);
            }
            Host.RequestStarted();
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response = await Client.SendAsync(request);
                    downloadHandler.text = await response.Content.ReadAsStringAsync();
                    responseCode = (long)response.StatusCode;
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    // Here error is set only when the send throws, so a 404 leaves it null. Unity
                    // also fills error for an HTTP error status.
                    error = e.Message;
                }
                operation.isDone = true;
                Host.RequestEnded();
            });
            return operation;
        }

        /// <summary>Nothing native is held here to release.</summary>
        public void Dispose()
        {
        }

        /// <summary>A URL without a scheme gets http://, as Unity gives it.</summary>
        internal static string WithScheme(string url)
        {
            return url.Contains("://") ? url : "http://" + url;
        }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; } = string.Empty;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }
}
