/*
 * Holds the record a picture window is published with, choosing on every access between the
 * controller's published record, once it has one, and a local record the model fills itself.
 * UpdateContentWindowData must run first: it binds the controller and, while the window is
 * unpublished, stamps the local record with owner, room token, version and the window's current
 * pose. The setters and getter then write and read through whichever record is chosen at that
 * moment.
 */
using UnityEngine;

namespace VRMeeting.PDS.UI.ContentWindow
{
    // The data of a picture window as it is published: the file (generic data) and how the picture is moved and
    // zoomed (extra data). Kept in the window's published data once published, in the model's own until then.
    public class PDSContentWindowPicMenuModel
    {
        private PDSContentWindowPicMenuController contentWindow;
        /// <summary>
        /// Used only until the controller reports published data; values written here before then
        /// are not copied into the controller's record.
        /// </summary>
        private readonly PublishedContentWindowData localData = new PublishedContentWindowData();

        public UpdatePublishedContentWindowInputData ContentWindowData
        {
            get { return Data; }
        }

        /// <summary>
        /// Chosen anew on every access, so the target can change between calls: SetExtraData before
        /// publishing lands in localData, while GetExtraData after publishing reads the
        /// controller's record.
        /// </summary>
        private PublishedContentWindowData Data
        {
            get
            {
                if (null != contentWindow && null != contentWindow.MyPublishedContentWindowData)
                    return contentWindow.MyPublishedContentWindowData;
                return localData;
            }
        }

        // Before the window is sent to the service: a window not published yet is published as a picture of the user
        // in this room, where it is now.
        public void UpdateContentWindowData(PDSContentWindowPicMenuController inPDSContentWindow)
        {
            contentWindow = inPDSContentWindow;
            // An already published window keeps its record as it is; no local field is touched.
            if (null != contentWindow.MyPublishedContentWindowData)
                return;

            localData.contentType = "pic";
            localData.ownerId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            localData.ownerName = VRMeetingDataManager.instance.UsersData.Me.Profile.Name;
            localData.belongRoomToken = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            localData.version = Version.GetFullVersion();
            Transform t = contentWindow.transform;
            localData.posX = t.position.x;
            localData.posY = t.position.y;
            localData.posZ = t.position.z;
            localData.rotEulerX = t.rotation.eulerAngles.x;
            localData.rotEulerY = t.rotation.eulerAngles.y;
            localData.rotEulerZ = t.rotation.eulerAngles.z;
            localData.scaleX = t.localScale.x;
            localData.scaleY = t.localScale.y;
            localData.scaleZ = t.localScale.z;
        }

        public void SetGenericData(string inGenericData)
        {
            Data.genericData = inGenericData;
        }

        public string GetExtraData()
        {
            return Data.extraData;
        }

        public void SetExtraData(string inExtraData)
        {
            Data.extraData = inExtraData;
        }
    }
}
