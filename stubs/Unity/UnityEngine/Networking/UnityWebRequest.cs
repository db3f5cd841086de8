// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity engine): real HTTP through HttpClient (and file://
// URLs / plain file paths from disk). SendWebRequest starts the request in the background and returns at once; the
// response (code, headers, body into the download handler) arrives on its own and isDone turns true. Errors are reported as Unity does: a failed connection, a timeout or
// Abort is a ConnectionError (isNetworkError, responseCode 0), an HTTP status >= 400 a ProtocolError (isHttpError).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress = 0,
            Success = 1,
            ConnectionError = 2,
            ProtocolError = 3,
            DataProcessingError = 4
        }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";

        private static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler
        {
            AllowAutoRedirect = true,
            MaxAutomaticRedirections = 32,
            UseCookies = false
        })
        {
            Timeout = Timeout.InfiniteTimeSpan
        };

        private readonly object m_Lock = new object();
        private readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, string> m_ResponseHeaders;
        private CancellationTokenSource m_Cancel;
        private UnityWebRequestAsyncOperation m_Operation;
        private volatile bool m_Done;
        private bool m_Aborted;
        private long m_ContentLength = -1;
        private long m_Downloaded;
        private Result m_Result = Result.InProgress;
        private string m_Error;
        private long m_ResponseCode;

        public UnityWebRequest()
        {
            method = kHttpVerbGET;
            disposeDownloadHandlerOnDispose = true;
            disposeUploadHandlerOnDispose = true;
        }

        public UnityWebRequest(string url) : this()
        {
            this.url = url;
        }

        public UnityWebRequest(string url, string method) : this(url)
        {
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; }
        public bool disposeUploadHandlerOnDispose { get; set; }

        /// <summary>Seconds before the request is given up (0: no limit).</summary>
        public int timeout { get; set; }

        public bool isDone { get { return m_Done; } }
        public bool isModifiable { get { return m_Operation == null; } }

        public Result result { get { lock (m_Lock) return m_Result; } }
        public bool isNetworkError { get { return result == Result.ConnectionError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }
        public string error { get { lock (m_Lock) return m_Error; } }
        public long responseCode { get { lock (m_Lock) return m_ResponseCode; } }

        public ulong downloadedBytes { get { return (ulong)Interlocked.Read(ref m_Downloaded); } }

        public float downloadProgress
        {
            get
            {
                if (m_Done) return 1f;
                if (m_Operation == null) return -1f;
                long total = Interlocked.Read(ref m_ContentLength);
                return total > 0 ? Math.Min(1f, (float)Interlocked.Read(ref m_Downloaded) / total) : 0f;
            }
        }

        // ---- factories ----

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, kHttpVerbHEAD); }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            byte[] body = formData != null ? formData.data : null;
            var request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(body != null && body.Length > 0 ? body : null));
            if (formData != null)
            {
                foreach (var header in formData.headers) request.SetRequestHeader(header.Key, header.Value);
            }
            return request;
        }

        // ---- headers ----

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            if (value == null) throw new ArgumentException("Cannot set a Request header with a null value");
            if (!isModifiable) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot modify headers");
            m_RequestHeaders[name] = value;
        }

        public string GetResponseHeader(string name)
        {
            lock (m_Lock)
            {
                string v;
                return m_ResponseHeaders != null && m_ResponseHeaders.TryGetValue(name, out v) ? v : null;
            }
        }

        // ---- sending ----

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            m_Operation = new UnityWebRequestAsyncOperation(this);
            m_Cancel = new CancellationTokenSource();
            if (timeout > 0) m_Cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            CancellationToken token = m_Cancel.Token;
            Task.Run(() => Run(token));
            return m_Operation;
        }

        private async Task Run(CancellationToken token)
        {
            DownloadHandler handler = downloadHandler;
            try
            {
                var cached = handler as DownloadHandlerAssetBundle;
                if (cached != null && cached.CachedBytes() != null)
                {
                    lock (m_Lock) m_ResponseCode = 200;
                    Finish(Result.Success, null, handler);
                    return;
                }

                string path = LocalPath(url);
                if (path != null)
                {
                    await RunFile(path, handler, token);
                    return;
                }

                using (var message = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), url))
                {
                    byte[] body = uploadHandler != null ? uploadHandler.data : null;
                    if (body != null)
                    {
                        message.Content = new ByteArrayContent(body);
                        string type = uploadHandler.contentType ?? "application/octet-stream";
                        message.Content.Headers.TryAddWithoutValidation("Content-Type", type);
                    }
                    foreach (var header in m_RequestHeaders)
                    {
                        if (message.Headers.TryAddWithoutValidation(header.Key, header.Value)) continue;
                        if (message.Content == null) message.Content = new ByteArrayContent(new byte[0]);
                        message.Content.Headers.Remove(header.Key);
                        message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }

                    using (HttpResponseMessage response = await s_Client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token))
                    {
                        var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        foreach (var h in response.Headers) headers[h.Key] = string.Join(", ", h.Value);
                        foreach (var h in response.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
                        long code = (long)response.StatusCode;
                        lock (m_Lock)
                        {
                            m_ResponseCode = code;
                            m_ResponseHeaders = headers;
                        }
                        long? length = response.Content.Headers.ContentLength;
                        Interlocked.Exchange(ref m_ContentLength, length ?? -1);
                        if (handler != null) handler.Begin(length);
                        using (Stream stream = await response.Content.ReadAsStreamAsync(token))
                        {
                            var buffer = new byte[81920];
                            int n;
                            while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                            {
                                Interlocked.Add(ref m_Downloaded, n);
                                if (handler != null) handler.Receive(buffer, n);
                            }
                        }
                        if (code >= 400) Finish(Result.ProtocolError, "HTTP/1.1 " + code + " " + response.ReasonPhrase, handler);
                        else Finish(Result.Success, null, handler);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                bool aborted;
                lock (m_Lock) aborted = m_Aborted;
                Finish(Result.ConnectionError, aborted ? "Request aborted" : "Request timeout", handler);
            }
            catch (HttpRequestException e)
            {
                var socket = e.InnerException as SocketException;
                string message = socket != null && (socket.SocketErrorCode == SocketError.HostNotFound || socket.SocketErrorCode == SocketError.NoData)
                    ? "Cannot resolve destination host" : "Cannot connect to destination host";
                Finish(Result.ConnectionError, message, handler);
            }
            catch (Exception e)
            {
                Finish(Result.ConnectionError, e is UriFormatException || e is InvalidOperationException ? "Malformed URL" : e.Message, handler);
            }
        }

        private async Task RunFile(string path, DownloadHandler handler, CancellationToken token)
        {
            if (!File.Exists(path))
            {
                Finish(Result.ConnectionError, "Cannot connect to destination host", handler);
                return;
            }
            byte[] bytes = await File.ReadAllBytesAsync(path, token);
            lock (m_Lock)
            {
                m_ResponseCode = 200;
                m_ResponseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "Content-Length", bytes.Length.ToString() } };
            }
            Interlocked.Exchange(ref m_ContentLength, bytes.Length);
            if (handler != null && method != kHttpVerbHEAD)
            {
                handler.Begin(bytes.Length);
                handler.Receive(bytes, bytes.Length);
            }
            Interlocked.Exchange(ref m_Downloaded, bytes.Length);
            Finish(Result.Success, null, handler);
        }

        /// <summary>The file path of a file:// URL or a plain rooted path; null for other URLs.</summary>
        private static string LocalPath(string url)
        {
            if (string.IsNullOrEmpty(url)) throw new InvalidOperationException("Malformed URL");
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                Uri u;
                if (Uri.TryCreate(url, UriKind.Absolute, out u) && u.IsFile) return u.LocalPath;
                return Uri.UnescapeDataString(url.Substring(5).TrimStart('/').Insert(0, "/"));
            }
            // The jar: URL is treated as a file path here, so File.Exists fails and the request
            // ends in a ConnectionError, whereas Unity on Android reads the entry from inside the
            // archive.
            if (url.StartsWith("jar:", StringComparison.OrdinalIgnoreCase)) return url;
            if (Path.IsPathRooted(url) && !url.Contains("://")) return url;
            return null;
        }

        private void Finish(Result outcome, string failure, DownloadHandler handler)
        {
            lock (m_Lock)
            {
                if (m_Done) return;
                m_Result = outcome;
                m_Error = failure;
                if (outcome == Result.ConnectionError) m_ResponseCode = 0;
            }
            if (handler != null)
            {
                try
                {
                    handler.Finish(outcome == Result.Success || outcome == Result.ProtocolError, failure);
                }
                catch (Exception e)
                {
                    lock (m_Lock)
                    {
                        m_Result = Result.DataProcessingError;
                        m_Error = e.Message;
                    }
                }
            }
            m_Done = true;
            m_Operation.Finished();
        }

        public void Abort()
        {
            lock (m_Lock)
            {
                if (m_Done || m_Cancel == null) return;
                m_Aborted = true;
            }
            m_Cancel.Cancel();
        }

        public void Dispose()
        {
            if (m_Cancel != null && !m_Done) Abort();
            if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
            if (disposeUploadHandlerOnDispose && uploadHandler != null) uploadHandler.Dispose();
        }

        // ---- escaping (Unity's form encoding: '+' for space, %xx for the rest) ----

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }

        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            if (s.Length == 0) return "";
            var sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "-_.*()~".IndexOf(c) >= 0) sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
