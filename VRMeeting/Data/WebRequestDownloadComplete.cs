namespace VRMeeting.Data
{
    // Called when a file download of the web request manager ends: the downloaded bytes (null when they were saved
    // to a file) and the landing path.
    public delegate void WebRequestDownloadComplete(byte[] inData, string inLandingPath);
}
