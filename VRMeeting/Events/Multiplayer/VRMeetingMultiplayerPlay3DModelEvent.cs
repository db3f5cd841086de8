/*
 * Carries what is needed to open a 3D model: file ID, folder, object name, area keys, URLs and a
 * CDN URL, plus a transform. The arrays are stored by reference, not copied, so later changes to
 * the caller's arrays show through in the event.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerPlay3DModelEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string fileId;
        public readonly string underFolder;
        public readonly string objectName;
        public readonly bool isOriginalModel;
        public readonly bool isTransformChanged;
        public readonly Vector3 position;
        public readonly UnityEngine.Quaternion rotation;
        public readonly Vector3 scale;
        public readonly string[] areaKeys;
        public readonly string[] urls;
        public readonly string cdnUrl;
        public readonly string coOwnerIds;
        public readonly long id;
        public readonly bool isPublishedByRoomCreator;

        /// <summary>
        /// Short constructor: isTransformChanged is false, position is Vector3.up, that is (0, 1,
        /// 0), rotation is identity and scale is Vector3.one; coOwnerIds, id and
        /// isPublishedByRoomCreator keep their defaults of null, 0 and false.
        /// </summary>
        public VRMeetingMultiplayerPlay3DModelEvent(
            string senderPlayerId,
            string fileId,
            string underFolder, 
            string objectName, 
            bool isOriginalModel,
            string[] inAreaKeys,
            string[] inUrls,
            string inCdnUrl)
            : base(senderPlayerId)
        {
            this.fileId = fileId;
            this.underFolder = underFolder;
            this.objectName = objectName;
            this.isOriginalModel = isOriginalModel;
            this.isTransformChanged = false;
            this.position = Vector3.up;
            this.rotation = Quaternion.identity;
            this.scale = Vector3.one;
            this.areaKeys = inAreaKeys;
            this.urls = inUrls;
            this.cdnUrl = inCdnUrl;
        }

        /// <summary>
        /// Full constructor: id is the only optional parameter and defaults to 0, the same value
        /// the short constructor leaves.
        /// </summary>
        public VRMeetingMultiplayerPlay3DModelEvent(
            string senderPlayerId,
            string fileId,
            string underFolder, 
            string objectName, 
            bool isOriginalModel,
            bool isTransformChanged,
            Vector3 position,
            Quaternion rotation,
            Vector3 scale,
            string[] inAreaKeys,
            string[] inUrls,
            string inCdnUrl,
            string coOwnerIds,
            bool isPublishedByRoomCreator,
            long id = 0)
            : base(senderPlayerId)
        {
            this.fileId = fileId;
            this.underFolder = underFolder;
            this.objectName = objectName;
            this.isOriginalModel = isOriginalModel;
            // Position, rotation and scale are stored even when isTransformChanged is false; the
            // flag does not gate them here.
            this.isTransformChanged = isTransformChanged;
            this.position = position;
            this.rotation = rotation;
            this.scale = scale;
            this.areaKeys = inAreaKeys;
            this.urls = inUrls;
            this.cdnUrl = inCdnUrl;
            this.coOwnerIds = coOwnerIds;
            this.id = id;
            this.isPublishedByRoomCreator = isPublishedByRoomCreator;
        }
    }
}
