using System;
using System.IO;
using CommonComponent;
using MeetingWebService;
using UnityEngine;
using VRMeeting;
using Xunit;

namespace VRMeeting.Tests.Login
{
    [Collection("UnityHost")]
    public class WebRequestTests : IDisposable
    {
        private readonly MeetingWebServer server = new MeetingWebServer();
        private readonly WebRequestManager web;

        public WebRequestTests()
        {
            server.Start(MeetingWebServer.FreePort());
            UnityHost.Reset();
            UnityHost.RealTime = true;
            string dir = Path.Combine(Path.GetTempPath(), "login-tests-" + Guid.NewGuid().ToString("N"));
            UnityHost.SetPaths(dir, Path.Combine(dir, "persistent"));
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "IpConfig.txt"), "{\"WebServers\":[\"" + server.BaseUrl + "\"]}");
            web = ManagerComponent<WebRequestManager>.Instance;
            web.SelectLoginServerUrl(WebRequestManager.LoginServerLocation.LocalServer);
        }

        public void Dispose()
        {
            UnityHost.Reset();
            UnityHost.RealTime = false;
            server.Dispose();
        }

        private string Post(string api, object body, bool wantError)
        {
            string answer = null;
            var data = new WebRequestData { m_Url = web.LoginServerUrl, m_Api = api, m_Method = WEB_REQUEST_METHOD.Post, m_UseJson = true, m_Data = body };
            data.m_Cb = s => { if (!wantError) answer = s; };
            data.m_ErrorCb = s => { if (wantError) answer = s; };
            web.ExecuteWebRequest(data);
            Assert.True(UnityHost.RunUntil(() => answer != null, 600));
            return answer;
        }

        [Fact]
        public void SavedDataComesBackFromTheServerTheIpConfigNames()
        {
            Post("personalinfo/setpersonaldata", new VRMeeting.Session.SetPersonalInfoData { viveportId = "u1", data = "{\"x\":1}" }, false);
            string saved = Post("personalinfo/getpersonaldata", new VRMeeting.Session.RetrievePersonalInfoInputData { viveportId = "u1" }, false);
            Assert.Contains("{\\\"x\\\":1}", saved);
        }

        [Fact]
        public void ServerErrorReachesTheCallerAsItsLocalizationKey()
        {
            string error = Post("personalinfo/getpersonaldata", new VRMeeting.Session.RetrievePersonalInfoInputData(), true);
            Assert.Equal("STRING_Web_Request_Error_Invalid_Request", error);
        }
    }
}
