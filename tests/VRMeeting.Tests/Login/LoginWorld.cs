/*
 * Starts an AppRun with no command-line arguments and an optional headset name, switches the test
 * host to real-time frames and selects the login server location. It gives tests the meeting web
 * server and the web request manager. Dispose turns real-time frames off before disposing the app.
 */
using System;
using CommonComponent;
using MeetingWebService;
using UnityEngine;
using VRMeeting.Start;
using VRMeeting.Tests.Start;

namespace VRMeeting.Tests.Login
{
    /// <summary>The program started as VRMeeting.Start starts it, with the meeting web service it names, frames in real time.</summary>
    internal sealed class LoginWorld : IDisposable
    {
        public readonly AppRun App;

        /// <summary>
        /// A null headset passes null on to AppRun, which the other login tests rely on.
        /// </summary>
        public LoginWorld(string headset = null)
        {
            App = new AppRun(new string[0], headset);
            UnityHost.RealTime = true;
            // As VRMeetingLoadCommonResourceState does: the production location, which IpConfig.txt points at this machine.
            Web.SelectLoginServerUrl(WebRequestManager.LoginServerLocation.AwsPrdServer);
        }

        public MeetingWebServer Server
        {
            get { return MeetingServices.Server; }
        }

        public WebRequestManager Web
        {
            get { return ManagerComponent<WebRequestManager>.Instance; }
        }

        public void Dispose()
        {
            UnityHost.RealTime = false;
            App.Dispose();
        }
    }
}
