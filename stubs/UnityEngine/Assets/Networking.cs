// Stand-in for UnityEngine.Networking: UnityWebRequest (Get/Head), DownloadHandler and
// UnityWebRequestAsyncOperation. http(s):// goes through one static HttpClient on a background task; a plain
// path or file:// URL is read from disk on a background task (200, or 206 for a satisfied Range header; a
// missing file is a network error with no response code). Bytes and the response code/headers show as they
// arrive; isDone, the network error and the `completed` callbacks come on the main thread, in the Host.Step
// after the transfer ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public sealed class DownloadHandler
    {
        readonly MemoryStream m_Data = new MemoryStream();
        internal DownloadHandler() { }
        /// <summary>Everything received so far (a copy).</summary>
        public byte[] data { get { lock (m_Data) return m_Data.ToArray(); } }
        internal void Receive(byte[] buffer, int count) { lock (m_Data) m_Data.Write(buffer, 0, count); }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation() { }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true, AutomaticDecompression = DecompressionMethods.None })
        { Timeout = Timeout.InfiniteTimeSpan };
        readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly string m_Url, m_Method;
        volatile Dictionary<string, string> m_ResponseHeaders;
        UnityWebRequestAsyncOperation m_Op;
        CancellationTokenSource m_Cancel;
        long m_ResponseCode;
        volatile string m_Status;
        string m_Error;
        bool m_ConnectionError;

        UnityWebRequest(string url, string method, DownloadHandler downloadHandler) { m_Url = url; m_Method = method; this.downloadHandler = downloadHandler; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandler());
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, "HEAD", null);

        public DownloadHandler downloadHandler { get; }
        /// <summary>
        /// The stub stores this value but never reads it, so no Expect: 100-Continue header is ever
        /// sent; in Unity, true makes the request carry that header.
        /// </summary>
        public bool useHttpContinue { get; set; } = true;

        public bool isDone => m_Op != null && m_Op.isDone;
        long responseCode => Interlocked.Read(ref m_ResponseCode);
        public bool isNetworkError => isDone && m_ConnectionError;
        /// <summary>True as soon as a response code of 400 or more has arrived.</summary>
        public bool isHttpError => responseCode >= 400;
        public string error => isDone && m_ConnectionError ? m_Error : responseCode >= 400 ? m_Status : null;

        public void SetRequestHeader(string name, string value)
        {
            if (m_Op != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request headers cannot be changed");
            // The stub accepts any header name here and then passes it to HttpClient without
            // validation. Unity rejects header names that the system sets itself, such as
            // Content-Length or Host.
            m_RequestHeaders[name] = value;
        }
        public string GetResponseHeader(string name) => m_ResponseHeaders != null && m_ResponseHeaders.TryGetValue(name, out var v) ? v : null;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Op != null) throw new InvalidOperationException("UnityWebRequest has already been sent and cannot be sent again");
            m_Op = new UnityWebRequestAsyncOperation();
            m_Cancel = new CancellationTokenSource();
            var ct = m_Cancel.Token;
            bool http = m_Url != null && (m_Url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || m_Url.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
            var task = Task.Run(() => http ? SendHttp(ct) : ReadFile(ct));
            AssetLoop.Add(() =>
            {
                if (!task.IsCompleted) return false;
                m_Op.Complete();
                return true;
            });
            return m_Op;
        }

        void Fail(Exception e)
        {
            m_ConnectionError = true;
            var h = e as HttpRequestException;
            m_Error = e is OperationCanceledException ? "Request aborted"
                    : h?.HttpRequestError == HttpRequestError.NameResolutionError ? "Cannot resolve destination host"
                    : h?.HttpRequestError == HttpRequestError.ConnectionError ? "Cannot connect to destination host" : e.Message;
        }

        void Respond(long code, string status, Dictionary<string, string> headers)
        {
            m_ResponseHeaders = headers;
            m_Status = status;
            Interlocked.Exchange(ref m_ResponseCode, code);
        }

        async Task Pump(Stream s, long count, CancellationToken ct)
        {
            var buf = new byte[81920];
            int n;
            while (count > 0 && (n = await s.ReadAsync(buf, 0, (int)Math.Min(buf.Length, count), ct)) > 0)
            {
                downloadHandler?.Receive(buf, n);
                count -= n;
            }
        }

        async Task SendHttp(CancellationToken ct)
        {
            try
            {
                using (var req = new HttpRequestMessage(new HttpMethod(m_Method), m_Url))
                {
                    foreach (var h in m_RequestHeaders) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using (var resp = await s_Client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, ct))
                    {
                        var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        foreach (var h in resp.Headers.Concat(resp.Content.Headers)) headers[h.Key] = string.Join(", ", h.Value);
                        int code = (int)resp.StatusCode;
                        Respond(code, $"HTTP/{resp.Version.Major}.{resp.Version.Minor} {code} {resp.ReasonPhrase}", headers);
                        if (m_Method != "HEAD")
                            using (var s = await resp.Content.ReadAsStreamAsync(ct)) await Pump(s, long.MaxValue, ct);
                    }
                }
            }
            catch (Exception e) { Fail(e); }
        }

        async Task ReadFile(CancellationToken ct)
        {
            try
            {
                var path = m_Url != null && m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(m_Url).LocalPath : m_Url;
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    m_ConnectionError = true;
                    m_Error = "Cannot connect to destination host (no file " + path + ")";
                    return;
                }
                long len = new FileInfo(path).Length, from = 0, to = len - 1, code = 200;
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["Accept-Ranges"] = "bytes" };
                // Range "bytes=from-[to]", to inclusive and clamped to the file.
                if (m_RequestHeaders.TryGetValue("Range", out var range) && range.StartsWith("bytes=") && range.IndexOf(',') < 0)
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
                Respond(code, code == 200 ? "HTTP/1.1 200 OK" : code == 206 ? "HTTP/1.1 206 Partial Content" : "HTTP/1.1 416 Range Not Satisfiable", headers);
                if (m_Method != "HEAD" && count > 0)
                    using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        fs.Seek(from, SeekOrigin.Begin);
                        await Pump(fs, count, ct);
                    }
            }
            catch (Exception e) { Fail(e); }
        }

        /// <summary>A transfer still running is stopped; it completes (network error "Request aborted") on the next frame.</summary>
        public void Dispose()
        {
            if (m_Op != null && !isDone) m_Cancel.Cancel();
        }
    }
}
