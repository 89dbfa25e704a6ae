// Stand-in for UnityEngine.Networking.UnityWebRequest: real HTTP over HttpClient; completion is reported on the
// main thread, inside the player loop. Written for this project; not Unity's code.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data = new byte[0];
        public string text => Encoding.UTF8.GetString(m_Data);
        /// <summary>
        /// Dispose does nothing in this stub, whereas Unity's DownloadHandler frees the buffer it
        /// holds.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPUT = "PUT";

        private static readonly HttpClient s_Client = new HttpClient();
        private readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        private UnityWebRequestAsyncOperation m_Operation;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public static UnityWebRequest Put(string uri, string bodyData) =>
            new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(bodyData ?? "")));

        public void SetRequestHeader(string name, string value) => m_Headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            m_Operation = new UnityWebRequestAsyncOperation { webRequest = this };
            SynchronizationContext mainThread = SynchronizationContext.Current;
            Task.Run(Send).ContinueWith(_ =>
            {
                if (mainThread != null) mainThread.Post(s => Finish(), null);
                else Finish();
            });
            return m_Operation;
        }

        private void Finish()
        {
            isDone = true;
            m_Operation.Complete();
        }

        private async Task Send()
        {
            try
            {
                // A timeout of 0 or less still cancels the request here after 30 seconds, while
                // Unity's UnityWebRequest treats a timeout of 0 as no timeout at all.
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url))
                using (CancellationTokenSource cancel = new CancellationTokenSource(timeout > 0 ? TimeSpan.FromSeconds(timeout) : TimeSpan.FromSeconds(30)))
                {
                    if (uploadHandler?.data != null)
                    {
                        request.Content = new ByteArrayContent(uploadHandler.data);
                        if (m_Headers.TryGetValue("Content-Type", out string contentType))
                            request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    foreach (KeyValuePair<string, string> header in m_Headers)
                        if (header.Key != "Content-Type")
                            request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    using (HttpResponseMessage response = await s_Client.SendAsync(request, cancel.Token))
                    {
                        responseCode = (long)response.StatusCode;
                        byte[] body = await response.Content.ReadAsByteArrayAsync();
                        if (downloadHandler != null) downloadHandler.m_Data = body;
                        if (responseCode >= 400)
                        {
                            result = Result.ProtocolError;
                            error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                        }
                        else result = Result.Success;
                    }
                }
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
        }

        /// <summary>
        /// Dispose does nothing in this stub, whereas Unity's releases the request and, by default,
        /// disposes its download and upload handlers too.
        /// </summary>
        public void Dispose() { }
    }
}
