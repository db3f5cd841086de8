/*
 * Declares the delegate types that the request methods of this partial class store in callback
 * fields and invoke once an answer is parsed. Each fixes the shape an answer arrives in, from
 * room-data events and presenter records to plain strings, numbers and a flag.
 */
using VRMeeting.Events.RoomDataEvents;
using VRMeeting.Session;

namespace VRMeeting
{
    /// <summary>
    /// Callback shapes of the web service requests (answers already parsed into the data the callers use).
    /// </summary>
    public partial class VrMeetingWebServiceHelper
    {
        public delegate void JoinFileRoomRequestCb(FileRoomData fileRoomData);
        public delegate void GetFileListRequestCb(VRMeeting.Events.UI.FileOpUiEvents.ShowFileListEvent fileList);
        public delegate void AccessRoomDataRequestCb(RequestRoomDataEvent roomData);
        /// <summary>
        /// This callback gets one parsed record, or null when FromJsonOrNull rejects the answer;
        /// the plural variant below gets a wrapper built from an array answer.
        /// </summary>
        public delegate void AccessRoomPrenseterDataRequestCb(PrenseterAndWebViewOwnerData presenterData);
        public delegate void AccessRoomPrenseterDatasRequestCb(PrenseterAndWebViewOwnerDatas presenterDatas);
        public delegate void RetrievePrivateSpecialRoomsCb(string roomsJson);
        public delegate void GetUploadedSizeDelegate(long uploadedSize);
        public delegate void AvatarDataAndKeyDelegate(string avatarData, string avatarKey);
        public delegate void GetContentRoomBigScreenCb(string bigScreenJson);
        public delegate void GetContentRoomBigScreensCb(string bigScreensJson);
        public delegate void SetContentRoomBigScreenCb(string result);
        public delegate void GetContentRoomExtraBigScreenCb(string bigScreenJson);
        public delegate void SetContentRoomExtraBigScreenCb(string result);
        /// <summary>
        /// The flag is false both when the service answers false and when its answer text does not
        /// parse as a boolean.
        /// </summary>
        public delegate void CheckCloudStorageAccessDelegate(bool canAccess);
        public delegate void FreeUserRemainingUsageDelegate(int remainingUsage);
        public delegate void GetContentRoomPdfCb(PdfFileData pdfData);
        public delegate void GetContentRoomPdfWithScreenIndexCb(PdfFileDataForAllScreens pdfDatas);
    }
}
