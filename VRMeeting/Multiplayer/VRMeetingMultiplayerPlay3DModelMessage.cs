/*
 * Asks room members to show a 3D model. It names the file id, its folder, an object name and
 * whether the original model is meant, plus two string arrays.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: play a 3D model.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPlay3DModelMessage : VRMeetingMultiplayerBaseMessage
    {
        public string fileId;
        public string underFolder;
        public string objectName;
        public bool isOriginalModel;
        /// <summary>
        /// The constructor keeps the caller's array references rather than copies, so editing an
        /// array after building the message changes the message. The lengths of areaKeys and
        /// blobUrls are never compared.
        /// </summary>
        public string[] areaKeys;
        public string[] blobUrls;

        public VRMeetingMultiplayerPlay3DModelMessage(string senderPlayerId, int serialNum, string fileId, string underFolder, string objectName, bool isOriginalModel, string[] areaKeys, string[] blobUrls) : base(senderPlayerId, serialNum)
        {
            this.fileId = fileId;
            this.underFolder = underFolder;
            this.objectName = objectName;
            this.isOriginalModel = isOriginalModel;
            this.areaKeys = areaKeys;
            this.blobUrls = blobUrls;
        }
    }
}
