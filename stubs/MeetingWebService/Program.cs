// Stand-in for the meeting web service: starts MeetingWebServer on 127.0.0.1.
// Port: --port N, else the MEETING_WEB_SERVICE_PORT environment variable, else 21283 (the client's local server default).
using System;
using System.Threading;

namespace MeetingWebService
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = MeetingWebServer.PortFromSettings(args);
            using var server = new MeetingWebServer();
            server.Start(port);
            Console.WriteLine("Meeting web service stand-in listening on " + server.BaseUrl);
            var quit = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => quit.Set();
            quit.Wait();
            return 0;
        }
    }
}
