// Stand-in for the Unity engine's networking (UnityWebRequest, WWWForm), written from its callers in src/, not from Unity's source.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Fields sent as an application/x-www-form-urlencoded body.</summary>
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
    }
}

namespace UnityEngine.Networking
{
    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string fileName { get; }
        string contentType { get; }
    }

    /// <summary>A text part of a multipart/form-data body.</summary>
    public class MultipartFormDataSection : IMultipartFormSection
    {
        public MultipartFormDataSection(string name, string data)
        {
            sectionName = name;
            sectionData = Encoding.UTF8.GetBytes(data ?? "");
        }

        public string sectionName { get; }
        public byte[] sectionData { get; }
        public string fileName => null;
        public string contentType => null;
    }

    /// <summary>A file part of a multipart/form-data body.</summary>
    public class MultipartFormFileSection : IMultipartFormSection
    {
        public MultipartFormFileSection(string name, byte[] data, string fileName, string contentType)
        {
            sectionName = name;
            sectionData = data ?? Array.Empty<byte>();
            this.fileName = fileName;
            this.contentType = contentType ?? "application/octet-stream";
        }

        public string sectionName { get; }
        public byte[] sectionData { get; }
        public string fileName { get; }
        public string contentType { get; }
    }

    public class DownloadHandler
    {
        internal volatile byte[] bytes = Array.Empty<byte>();

        public byte[] data => bytes;
        public string text => Encoding.UTF8.GetString(bytes);
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>The downloaded PNG as a texture (left as a 2x2 texture when the data is no PNG).</summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            var texture = new Texture2D(2, 2);
            texture.LoadImage(www.downloadHandler.data);
            return texture;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }

        public UnityWebRequest webRequest { get; }
        public override bool isDone => webRequest.isDone;
    }

    /// <summary>
    /// One HTTP request over a shared HttpClient. SendWebRequest runs it on the thread pool; the results are
    /// set before isDone turns true, and the game reads them on the main thread after that.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        /// <summary>
        /// With this timeout, a request that gets no response within 30 seconds ends as
        /// ConnectionError. Unity's timeout defaults to 0, which means no timeout.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static int s_inFlight;

        /// <summary>Requests sent and not yet done.</summary>
        public static int inFlight => Volatile.Read(ref s_inFlight);

        readonly HttpMethod method;
        readonly HttpContent content;
        Result m_result = Result.InProgress;
        volatile bool done;
        bool sent;

        public string url { get; }
        public DownloadHandler downloadHandler { get; }
        public bool isDone => done;
        public Result result => done ? m_result : Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }

        internal UnityWebRequest(string url, HttpMethod method, HttpContent content, DownloadHandler handler)
        {
            this.url = url;
            this.method = method;
            this.content = content;
            downloadHandler = handler;
        }

        public static UnityWebRequest Get(string url) => new UnityWebRequest(url, HttpMethod.Get, null, new DownloadHandler());

        public static UnityWebRequest Post(string url, WWWForm form) =>
            new UnityWebRequest(url, HttpMethod.Post, new FormUrlEncodedContent(form.fields), new DownloadHandler());

        public static UnityWebRequest Post(string url, List<IMultipartFormSection> multipartFormSections)
        {
            var body = new MultipartFormDataContent();
            foreach (IMultipartFormSection section in multipartFormSections)
            {
                var part = new ByteArrayContent(section.sectionData);
                var disposition = new ContentDispositionHeaderValue("form-data") { Name = "\"" + section.sectionName + "\"" };
                if (section.fileName != null)
                {
                    disposition.FileName = "\"" + section.fileName + "\"";
                    part.Headers.ContentType = MediaTypeHeaderValue.Parse(section.contentType);
                }
                part.Headers.ContentDisposition = disposition;
                body.Add(part);
            }
            return new UnityWebRequest(url, HttpMethod.Post, body, new DownloadHandler());
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent.");
            sent = true;
            Interlocked.Increment(ref s_inFlight);
            Task.Run(Run);
            return new UnityWebRequestAsyncOperation(this);
        }

        async Task Run()
        {
            try
            {
                using var message = new HttpRequestMessage(method, url) { Content = content };
                using HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false);
                downloadHandler.bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                responseCode = (long)response.StatusCode;
                if (response.IsSuccessStatusCode)
                {
                    m_result = Result.Success;
                }
                else
                {
                    m_result = Result.ProtocolError;
                    error = $"HTTP/{response.Version.Major}.{response.Version.Minor} {responseCode} {response.ReasonPhrase}";
                }
            }
            catch (Exception e)
            {
                m_result = Result.ConnectionError;
                error = e.Message;
            }
            finally
            {
                done = true;
                Interlocked.Decrement(ref s_inFlight);
            }
        }

        /// <summary>Nothing to release: the request's resources go when it completes.</summary>
        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, HttpMethod.Get, null, new DownloadHandlerTexture());
    }
}
