using System;
using System.IO;
using CommonComponent;
using MeetingWebService;
using UnityEngine;

namespace VRMeeting.Tests.Login
{
    /// <summary>The meeting web service stand-in on loopback, named in the app's IpConfig.txt, with a fresh player loop.</summary>
    internal sealed class LoginWorld : IDisposable
    {
        public readonly MeetingWebServer Server = new MeetingWebServer();
        public readonly WebRequestManager Web;

        public LoginWorld()
        {
            Server.Start(MeetingWebServer.FreePort());
            UnityHost.Reset();
            UnityHost.RealTime = true;
            string dir = Path.Combine(Path.GetTempPath(), "login-tests-" + Guid.NewGuid().ToString("N"));
            UnityHost.SetPaths(dir, Path.Combine(dir, "persistent"));
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "IpConfig.txt"), "{\"WebServers\":[\"" + Server.BaseUrl + "\"]}");
            Web = ManagerComponent<WebRequestManager>.Instance;
            Web.SelectLoginServerUrl(WebRequestManager.LoginServerLocation.LocalServer);
        }

        public void Dispose()
        {
            UnityHost.Reset();
            UnityHost.RealTime = false;
            Server.Dispose();
        }
    }
}
