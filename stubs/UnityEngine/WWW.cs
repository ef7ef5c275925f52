// Stand-in for the Unity engine's WWW and WWWForm: real HTTP through HttpClient, polled by coroutines through isDone
// (which waits for the answer: a request takes no game time, so a run does not depend on how fast the frames go).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        /// <summary>
        /// This stub always returns a new empty dictionary, unlike Unity, whose form headers
        /// include the Content-Type for the form data.
        /// </summary>
        public Dictionary<string, string> headers { get { return new Dictionary<string, string>(); } }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task m_task;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var header in headers)
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            m_task = Run(request);
        }

        async Task Run(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await s_client.SendAsync(request))
                {
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                bytes = new byte[0];
            }
        }

        public string url { get; private set; }
        public bool isDone { get { m_task.Wait(); return true; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }

        /// <summary>
        /// This does nothing here, so the request runs on, unlike Unity, where Dispose stops a
        /// download still in progress.
        /// </summary>
        public void Dispose() { }
    }
}
