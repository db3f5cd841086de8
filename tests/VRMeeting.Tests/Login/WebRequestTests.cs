using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json.Nodes;
using CommonComponent;
using UnityEngine;
using Xunit;

namespace VRMeeting.Tests.Login
{
    public class WebRequestTests : IDisposable
    {
        /// <summary>
        /// A new world per test, disposed in Dispose.
        /// </summary>
        private readonly LoginWorld world = new LoginWorld();

        public void Dispose()
        {
            world.Dispose();
        }

        [Fact]
        public void AnUploadedFileIsServedBackWithItsLength()
        {
            byte[] agenda = Encoding.UTF8.GetBytes("agenda: budget, roadmap");
            var form = new WWWForm();
            form.AddField("viveportId", "u1");
            form.AddBinaryData("file", agenda, "agenda.txt", "application/octet-stream");
            string answer = null;
            world.Web.UploadFile(new WebRequestData { m_Url = world.Web.LoginServerUrl, m_Api = "meetingroom/uploadwithtokenuseraccstorage", m_AuthToken = "token-1", m_Data = form, m_Cb = s => answer = s });
            Assert.True(UnityHost.RunUntil(() => answer != null, 1800));
            // The download URL is the first entry of the blob service list in the answer's data.
            string url = (string)JsonNode.Parse(answer)["data"]["blobData"]["blobServiceURL"][0]["url"];

            long length = 0;
            byte[] got = null;
            // Both requests are started without waiting; the wait below needs both callbacks to
            // have run.
            world.Web.GetContentLength(url, l => length = l);
            world.Web.DownloadFile(new WebRequestData { m_Url = url, m_Api = "", m_WebRequestDownloadComplete = (b, path) => got = b });
            // Zero is used as "no length yet", so an empty file would make this wait time out.
            Assert.True(UnityHost.RunUntil(() => got != null && length != 0, 1800));
            Assert.Equal(agenda.Length, length);
            Assert.Equal(agenda, got);
        }

        [Fact]
        public void AnUploadTheServiceRefusesGivesItsErrorToTheErrorCallback()
        {
            var form = new WWWForm();
            form.AddBinaryData("file", new byte[] { 1, 2 }, "x.dat", "application/octet-stream");
            string error = null;
            // The success callback writes "ok", so if the refused upload reached it the error text
            // would not contain the expected message.
            world.Web.UploadFile(new WebRequestData { m_Url = world.Web.LoginServerUrl, m_Api = "meetingroom/uploadwithtokenuseraccstorage", m_AuthToken = "token-1", m_Data = form, m_Cb = s => error = "ok", m_ErrorCb = s => error = s });
            Assert.True(UnityHost.RunUntil(() => error != null, 1800));
            Assert.Contains("Invalid request", error);
        }

        [Fact]
        public void DevicesAreRegisteredListedAndRemovedThroughTheRestUtility()
        {
            // The user API as the account handler calls it: its device path, the access token in the AuthKey header.
            Func<string, string, JSONObject, JSONObject> send = (method, api, body) => new SimpleRestAPIUtil(new RestAPIData
            {
                m_szUrl = world.Server.BaseUrl, m_szApi = "api/meetingentrance/v1/user/device" + api, m_joPayload = body, m_nParseLevel = 2,
                m_HeaderKeyVal = new Dictionary<string, string> { { "AuthKey", "token-7" } },
            }, method).SendRequest().Result;
            var device = new JSONObject();
            device.AddField("sn", "SN-1");
            device.AddField("name", "Focus 3");
            device.AddField("type", "vr");

            // A missing field gives -1, so a missing code cannot be mistaken for either 0 or 1.
            Func<JSONObject, string, int> code = (answer, field) => { answer.GetField(out int c, field, -1); return c; };

            // Adding a device answers with the device, including its serial number.
            send("POST", "", device).GetField(out string sn, "sn", "");
            Assert.Equal("SN-1", sn);
            Assert.Single(send("GET", "", null).GetField(RestAPIData.ExListKey).list);
            // Removing by type and serial returns code 0; the list is then empty.
            Assert.Equal(0, code(send("DELETE", "/vr/SN-1", null), "sruCode"));
            Assert.Empty(send("GET", "", null).GetField(RestAPIData.ExListKey).list);
            // Removing the same device again returns code 1, as it is no longer there.
            Assert.Equal(1, code(send("DELETE", "/vr/SN-1", null), "sruCode"));
        }
    }
}
