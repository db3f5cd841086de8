/*
 * Starts a local meeting web server and an asset host once per process, then writes IpConfig.txt
 * under the persistent data path so that every server entry points at the web server's base URL.
 * NameInIpConfig is the only entry point. The static fields keep both services alive between
 * calls, so a later call only rewrites the file with the same URL. If the preferred port cannot be
 * bound, the web server moves to a free port. If the asset host fails to start, the failure is
 * logged and the field stays null, so the next call tries again.
 */
using System;
using System.IO;
using System.Net;
using MeetingWebService;
using Microsoft.AspNetCore.Builder;
using UnityEngine;

namespace VRMeeting.Start
{
    /// <summary>
    /// The meeting web service the app talks to: the loopback stand-in, started once per process (port from
    /// MEETING_WEB_SERVICE_PORT, default 21283, or a free one when that is taken) and named for every server location
    /// in the IpConfig.txt the app's WebRequestManager reads at start; and the asset host stand-in the room scenes'
    /// asset bundles come from (https://assets.example/, served from the app folder's assets.example folder).
    /// </summary>
    public static class MeetingServices
    {
        /// <summary>
        /// Null until the first NameInIpConfig call. After that it is never replaced, so each
        /// process has only one server.
        /// </summary>
        private static MeetingWebServer server;
        /// <summary>
        /// Stays null whenever starting fails, so every later call retries the start.
        /// </summary>
        private static WebApplication assetHost;

        public static MeetingWebServer Server
        {
            get { return server; }
        }

        /// <summary>
        /// Anything that reads IpConfig.txt depends on this having run first, because the file's
        /// URLs come from the server started here.
        /// </summary>
        public static void NameInIpConfig()
        {
            if (server == null)
            {
                server = new MeetingWebServer();
                try
                {
                    // No arguments are passed to PortFromSettings. Binding a port that another
                    // process holds throws HttpListenerException, which the catch below handles.
                    server.Start(MeetingWebServer.PortFromSettings(new string[0]));
                }
                catch (HttpListenerException)
                {
                    // A new instance is made for the fallback port, instead of calling Start again
                    // on the one that failed.
                    server = new MeetingWebServer();
                    server.Start(MeetingWebServer.FreePort());
                }
                // The token-to-account lookup is set after Start, so the preferred-port server and
                // the fallback server both get it.
                server.AccountOfToken = CommonComponent.SocialManager.instance.AccountOfToken;
            }
            if (assetHost == null)
            {
                try
                {
                    // The host serves the assets.example folder beside the app's binaries.
                    assetHost = AssetHost.AssetHost.Start(Path.Combine(AppContext.BaseDirectory, "assets.example"));
                }
                catch (Exception e)
                {
                    // The exception is caught so that the meeting server and IpConfig.txt still
                    // come up without assets. Only the exception message is logged.
                    Debug.LogWarning("[MeetingServices] No asset host (bash .ci/setup makes its certificate): " + e.Message);
                }
            }
            // All six roles in the file get this one URL: the four web servers, the avatar data
            // server and the cloud storage status server.
            string url = server.BaseUrl;
            // Needed on a first run, when the folder may not exist yet; CreateDirectory does
            // nothing if it already exists.
            Directory.CreateDirectory(Application.persistentDataPath);
            // The JSON is built by concatenation, so the URL goes in unescaped. The file is
            // overwritten on every call.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "IpConfig.txt"),
                "{\"WebServers\":[\"" + url + "\",\"" + url + "\",\"" + url + "\",\"" + url + "\"],\"AvatarDataServer\":\"" + url
                + "\",\"CloudStorageStatusServer\":\"" + url + "\"}");
            Debug.Log("[MeetingServices] Meeting web service: " + url);
        }
    }
}
