/*
 * A plain data object, [Serializable] with public fields so that JsonUtility writes and reads them
 * all. The constructor only stores its arguments; the call, Agora and remote desktop flags are
 * false and rdData is null unless given.
 */
using System;
using VRMeeting.RemoteDesktop;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// What a virtual desktop window is opened with and publishes (JsonUtility): the monitor (or the remote desktop it
    /// shows), its texture size, whether it is a conference call window and whether the image goes through Agora.
    /// </summary>
    [Serializable]
    public class VirtualDesktopDataPackage
    {
        public int textureWidth;
        public int textureHeight;
        public int monitorId;
        public bool isConferenceCall;
        public bool useAgora;
        public bool isRemoteDesktop;
        /// <summary>
        /// Stored as passed, null by default; nothing here ties it to isRemoteDesktop being true.
        /// </summary>
        public RemoteDesktopManager.RemoteDesktopData rdData;

        public VirtualDesktopDataPackage(int textureWidth, int textureHeight, int monitorId, bool isConferenceCall = false,
            bool useAgora = false, bool isRemoteDesktop = false, RemoteDesktopManager.RemoteDesktopData rdData = null)
        {
            this.textureWidth = textureWidth;
            this.textureHeight = textureHeight;
            this.monitorId = monitorId;
            this.isConferenceCall = isConferenceCall;
            this.useAgora = useAgora;
            this.isRemoteDesktop = isRemoteDesktop;
            this.rdData = rdData;
        }
    }
}
