/*
 * Supplies the record a virtual desktop window publishes. Data is resolved on every read: it is
 * the controller's published record once that exists, and localData before then.
 * UpdateContentWindowData must run first to bind the controller, and SetGenericData writes into
 * whichever record Data resolves to at that moment.
 */
using UnityEngine;
using VRMeeting.Data;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// [PDS virtual desktop window] the window's data to publish: its published data once it has some, a local copy
    /// before.
    /// </summary>
    public class PDSContentWindowVirtualDesktopMenuModel
    {
        /// <summary>
        /// Null until UpdateContentWindowData runs; until then Data always gives localData.
        /// </summary>
        private PDSContentWindowVirtualDesktopMenuController contentWindow;
        private readonly PublishedContentWindowData localData = new PublishedContentWindowData();

        public UpdatePublishedContentWindowInputData ContentWindowData
        {
            get { return Data; }
        }

        private PublishedContentWindowData Data
        {
            get
            {
                if (null != contentWindow && null != contentWindow.MyPublishedContentWindowData)
                {
                    return contentWindow.MyPublishedContentWindowData;
                }
                return localData;
            }
        }

        // Before the window is sent to the service: a window not published yet is published as a desktop of the user
        // in this room, where it is now.
        public void UpdateContentWindowData(PDSContentWindowVirtualDesktopMenuController inPDSContentWindow)
        {
            contentWindow = inPDSContentWindow;
            // A window that is already published keeps its record unchanged, and localData is not
            // filled.
            if (null != contentWindow.MyPublishedContentWindowData)
            {
                return;
            }

            localData.contentType = "virtualdesktop";
            localData.belongRoomToken = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            localData.version = Version.GetFullVersion();
            // Position and rotation are taken in world space and scale as local scale, all read
            // once during this call.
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
            // Goes into the published record if the bound controller has one, and into localData
            // otherwise.
            Data.genericData = inGenericData;
        }
    }
}
