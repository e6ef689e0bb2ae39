// Stand-in for UnityEngine.Networking's UnityWebRequest over HttpClient: GET, form POST,
// isNetworkError on a transport failure, error, and the body in downloadHandler.text.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;
        public override bool isDone { get { return task.IsCompleted; } }
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Every request times out after 30 seconds here. Unity's UnityWebRequest.timeout defaults
        /// to 0, which disables its own timeout.
        /// </summary>
        static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        HttpRequestMessage request;
        /// <summary>
        /// There is no isHttpError here, so an HTTP error status only sets error.
        /// </summary>
        public bool isNetworkError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { request = new HttpRequestMessage(HttpMethod.Get, uri) };
        }

        public static UnityWebRequest Post(string uri, WWWForm form)
        {
            HttpRequestMessage r = new HttpRequestMessage(HttpMethod.Post, uri) { Content = new FormUrlEncodedContent(form.fields) };
            return new UnityWebRequest { request = r };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            return new UnityWebRequestAsyncOperation { task = Send() };
        }

        async Task Send()
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    downloadHandler.text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }

        public void Dispose() { request.Dispose(); }
    }
}
