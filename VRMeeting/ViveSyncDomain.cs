/*
 * Builds the web-service base from the login server URL by keeping the scheme and authority and
 * adding a trailing slash.
 */
using System;

namespace VRMeeting
{
    /// <summary>
    /// The domains of the app's servers: the web service's domain is the login server's scheme, host and port
    /// (ending with "/"), under which the web service's own pages (lo-fi player, help) live.
    /// </summary>
    public static class ViveSyncDomain
    {
        public static string GetWebServiceDomain(string loginServerUrl)
        {
            Uri uri;
            if (string.IsNullOrEmpty(loginServerUrl) || !Uri.TryCreate(loginServerUrl, UriKind.Absolute, out uri))
            {
                return string.Empty;
            }
            // Authority drops a default port but keeps others such as 8443, and the path and query
            // are cut; empty or relative input has already returned an empty string.
            return uri.GetLeftPart(UriPartial.Authority) + "/";
        }
    }
}
