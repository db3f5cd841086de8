using System;
using UnityEngine;
using VRMeeting.Session;
using Xunit;

namespace VRMeeting.Tests.Login
{
    public class WebRequestTests : IDisposable
    {
        private readonly LoginWorld world = new LoginWorld();

        public void Dispose()
        {
            world.Dispose();
        }

        private string Post(string api, object body, bool wantError)
        {
            string answer = null;
            var data = new WebRequestData { m_Url = world.Web.LoginServerUrl, m_Api = api, m_Method = WEB_REQUEST_METHOD.Post, m_UseJson = true, m_Data = body };
            data.m_Cb = s => { if (!wantError) answer = s; };
            data.m_ErrorCb = s => { if (wantError) answer = s; };
            world.Web.ExecuteWebRequest(data);
            Assert.True(UnityHost.RunUntil(() => answer != null, 1800));
            return answer;
        }

        [Fact]
        public void SavedDataComesBackFromTheServerTheIpConfigNames()
        {
            Post("personalinfo/setpersonaldata", new SetPersonalInfoData { viveportId = "u1", data = "{\"x\":1}" }, false);
            string saved = Post("personalinfo/getpersonaldata", new RetrievePersonalInfoInputData { viveportId = "u1" }, false);
            Assert.Contains("{\\\"x\\\":1}", saved);
        }

        [Fact]
        public void ServerErrorReachesTheCallerAsItsLocalizationKey()
        {
            string error = Post("personalinfo/getpersonaldata", new RetrievePersonalInfoInputData(), true);
            Assert.Equal("STRING_Web_Request_Error_Invalid_Request", error);
        }
    }
}
