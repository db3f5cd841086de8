/*
 * Runs a small HTTP server on a caller-given URL prefix, so tests can serve fixed bytes and
 * capture uploads. Start opens the listener and returns it at once. A background thread then
 * handles one request at a time: posted gets the request body first, then answer gives the bytes
 * for the path. The caller keeps the returned listener and stops it to end the thread.
 */
using System;
using System.Net;
using System.Threading;

namespace VRMeeting.Tests.Media
{
    /// <summary>A loopback HTTP server answering each path with the bytes the test gives (null: 404), on a background thread;
    /// each request's body goes to posted when given.</summary>
    internal static class LoopbackServer
    {
        public static HttpListener Start(string url, Func<string, byte[]> answer, Action<byte[]> posted = null)
        {
            var server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            new Thread(() =>
            {
                try
                {
                    // Stopping the listener makes GetContext throw, and the catch around the whole
                    // loop ends the thread quietly. Any other failure inside a request also ends
                    // the thread.
                    while (server.IsListening)
                    {
                        HttpListenerContext c = server.GetContext();
                        // The body is read in full before answer is called, so posted sees each
                        // request before its reply is written.
                        if (posted != null)
                        {
                            var request = new System.IO.MemoryStream();
                            c.Request.InputStream.CopyTo(request);
                            posted(request.ToArray());
                        }
                        byte[] body = answer(c.Request.Url.AbsolutePath);
                        // A null answer gives a 404 with an empty body, and any array gives a 200.
                        // For example, answer returning new byte[3] sends three bytes.
                        c.Response.StatusCode = body == null ? 404 : 200;
                        if (body != null)
                        {
                            c.Response.OutputStream.Write(body, 0, body.Length);
                        }
                        c.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            return server;
        }
    }
}
