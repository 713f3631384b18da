// Stand-in for UnityEngine.Networking: UnityWebRequest (Get/Head/new), DownloadHandler(Buffer) and
// UnityWebRequestAsyncOperation. http(s):// goes through one static HttpClient on a background task; a plain
// path or file:// URL is read from disk on a background task (200, or 206 for a satisfied Range header; a
// missing file is a ConnectionError with responseCode 0). Bytes and the response code/headers show as they
// arrive; isDone, result/error and the `completed` callbacks come on the main thread, in the Host.Step after
// the transfer ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        readonly MemoryStream m_Data = new MemoryStream();
        internal DownloadHandler() { }
        public bool isDone { get; internal set; }
        /// <summary>Everything received so far (a copy).</summary>
        public byte[] data { get { lock (m_Data) return m_Data.ToArray(); } }
        /// <summary>UTF-8; a byte-order mark stays as U+FEFF for the caller to strip.</summary>
        public string text => Encoding.UTF8.GetString(data);
        internal void Receive(byte[] buffer, int count) { lock (m_Data) m_Data.Write(buffer, 0, count); }
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) => www.downloadHandler?.text;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        public UnityWebRequest webRequest { get; }
        public override float progress => webRequest.downloadProgress;
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true, AutomaticDecompression = DecompressionMethods.None })
        { Timeout = Timeout.InfiniteTimeSpan };
        readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        volatile Dictionary<string, string> m_ResponseHeaders;
        UnityWebRequestAsyncOperation m_Op;
        CancellationTokenSource m_Cancel;
        long m_ResponseCode, m_Length = -1, m_Received;
        volatile string m_Status;
        string m_Error;
        Result m_Result;
        volatile bool m_Aborted;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, object uploadHandler) : this(url, method) { this.downloadHandler = downloadHandler; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, "HEAD");

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public DownloadHandler downloadHandler { get; set; }
        /// <summary>Seconds for the whole request; 0 = none.</summary>
        public int timeout { get; set; }
        public bool useHttpContinue { get; set; } = true;
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;

        public bool isDone => m_Op != null && m_Op.isDone;
        public long responseCode => Interlocked.Read(ref m_ResponseCode);
        public Result result => isDone ? m_Result : Result.InProgress;
        public bool isNetworkError => result == Result.ConnectionError || result == Result.DataProcessingError;
        /// <summary>True as soon as a response code of 400 or more has arrived.</summary>
        public bool isHttpError => responseCode >= 400;
        public string error => isDone && m_Result == Result.ConnectionError ? m_Error : responseCode >= 400 ? m_Status : null;
        public ulong downloadedBytes => (ulong)Interlocked.Read(ref m_Received);
        public float downloadProgress
        {
            get
            {
                if (isDone) return 1f;
                long len = Interlocked.Read(ref m_Length);
                return len > 0 ? Math.Min(1f, (float)Interlocked.Read(ref m_Received) / len) : 0f;
            }
        }

        public void SetRequestHeader(string name, string value)
        {
            if (m_Op != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request headers cannot be changed");
            m_RequestHeaders[name] = value;
        }
        public string GetRequestHeader(string name) => m_RequestHeaders.TryGetValue(name, out var v) ? v : null;
        public string GetResponseHeader(string name) => m_ResponseHeaders != null && m_ResponseHeaders.TryGetValue(name, out var v) ? v : null;
        public Dictionary<string, string> GetResponseHeaders() => m_ResponseHeaders == null ? null : new Dictionary<string, string>(m_ResponseHeaders);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Op != null) throw new InvalidOperationException("UnityWebRequest has already been sent and cannot be sent again");
            m_Op = new UnityWebRequestAsyncOperation(this);
            m_Cancel = new CancellationTokenSource();
            if (timeout > 0) m_Cancel.CancelAfter(timeout * 1000);
            var ct = m_Cancel.Token;
            bool http = url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
            var task = Task.Run(() => http ? SendHttp(ct) : ReadFile(ct));
            AssetLoop.Add(() =>
            {
                if (!task.IsCompleted) return false;
                if (downloadHandler != null) downloadHandler.isDone = true;
                m_Op.Complete();
                return true;
            });
            return m_Op;
        }

        void Fail(Exception e)
        {
            m_Result = Result.ConnectionError;
            var h = e as HttpRequestException;
            m_Error = e is OperationCanceledException ? (m_Aborted ? "Request aborted" : "Request timeout")
                    : h?.HttpRequestError == HttpRequestError.NameResolutionError ? "Cannot resolve destination host"
                    : h?.HttpRequestError == HttpRequestError.ConnectionError ? "Cannot connect to destination host" : e.Message;
        }

        void Respond(long code, string status, Dictionary<string, string> headers, long length)
        {
            m_ResponseHeaders = headers;
            m_Status = status;
            Interlocked.Exchange(ref m_Length, length);
            Interlocked.Exchange(ref m_ResponseCode, code);
        }

        async Task Pump(Stream s, long count, CancellationToken ct)
        {
            var buf = new byte[81920];
            int n;
            while (count > 0 && (n = await s.ReadAsync(buf, 0, (int)Math.Min(buf.Length, count), ct)) > 0)
            {
                downloadHandler?.Receive(buf, n);
                Interlocked.Add(ref m_Received, n);
                count -= n;
            }
        }

        async Task SendHttp(CancellationToken ct)
        {
            try
            {
                using (var req = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    foreach (var h in m_RequestHeaders) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using (var resp = await s_Client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, ct))
                    {
                        var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        foreach (var h in resp.Headers.Concat(resp.Content.Headers)) headers[h.Key] = string.Join(", ", h.Value);
                        int code = (int)resp.StatusCode;
                        Respond(code, $"HTTP/{resp.Version.Major}.{resp.Version.Minor} {code} {resp.ReasonPhrase}", headers, resp.Content.Headers.ContentLength ?? -1);
                        if (method != "HEAD")
                            using (var s = await resp.Content.ReadAsStreamAsync(ct)) await Pump(s, long.MaxValue, ct);
                        m_Result = code >= 400 ? Result.ProtocolError : Result.Success;
                    }
                }
            }
            catch (Exception e) { Fail(e); }
        }

        async Task ReadFile(CancellationToken ct)
        {
            try
            {
                var path = url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    m_Result = Result.ConnectionError;
                    m_Error = "Cannot connect to destination host (no file " + path + ")";
                    return;
                }
                long len = new FileInfo(path).Length, from = 0, to = len - 1, code = 200;
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["Accept-Ranges"] = "bytes" };
                // Range "bytes=from-[to]", to inclusive and clamped to the file.
                var range = GetRequestHeader("Range");
                if (range != null && range.StartsWith("bytes=") && range.IndexOf(',') < 0)
                {
                    var p = range.Substring(6).Split('-');
                    if (p.Length == 2 && long.TryParse(p[0], out from))
                    {
                        to = long.TryParse(p[1], out var t) ? Math.Min(t, len - 1) : len - 1;
                        code = from < len && from <= to ? 206 : 416;
                        headers["Content-Range"] = code == 206 ? $"bytes {from}-{to}/{len}" : $"bytes */{len}";
                    }
                    else from = 0;
                }
                long count = code == 416 ? 0 : to - from + 1;
                headers["Content-Length"] = count.ToString();
                Respond(code, code == 200 ? "HTTP/1.1 200 OK" : code == 206 ? "HTTP/1.1 206 Partial Content" : "HTTP/1.1 416 Range Not Satisfiable", headers, count);
                if (method != "HEAD" && count > 0)
                    using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        fs.Seek(from, SeekOrigin.Begin);
                        await Pump(fs, count, ct);
                    }
                m_Result = code >= 400 ? Result.ProtocolError : Result.Success;
            }
            catch (Exception e) { Fail(e); }
        }

        /// <summary>Stops a running transfer; it completes (ConnectionError, "Request aborted") on the next frame.</summary>
        public void Abort()
        {
            if (m_Op == null || isDone) return;
            m_Aborted = true;
            m_Cancel.Cancel();
        }

        public void Dispose()
        {
            Abort();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
        }
    }
}
