/*
 * Carries a picture's file ID, folder, area keys, URLs, CDN URL and target screen index. Unlike
 * the 3D model event, it copies both arrays element by element.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerPlayPicFileEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string fileId;
        public readonly string underFolder;
        public readonly string[] areaKeys;
        public readonly string[] urls;
        public readonly int screenIndex;
        public readonly string cdnUrl;

        /// <summary>
        /// screenIndex comes before senderPlayerId in the parameter list.
        /// </summary>
        public VRMeetingMultiplayerPlayPicFileEvent(
            int screenIndex,
            string senderPlayerId,
            string fileId,
            string underFolder,
            string[] areaKeys,
            string[] urls,
            string cdnUrl)
            : base(senderPlayerId)
        {
            this.screenIndex = screenIndex;
            this.fileId = fileId;
            this.underFolder = underFolder;
            // Each array is copied into a new one, so later changes to the caller's arrays do not
            // reach this event; a null array leaves the field null rather than empty.
            if (areaKeys != null)
            {
                this.areaKeys = new string[areaKeys.Length];
                for (int i = 0; i < areaKeys.Length; i++)
                {
                    this.areaKeys[i] = areaKeys[i];
                }
            }
            if (urls != null)
            {
                this.urls = new string[urls.Length];
                for (int i = 0; i < urls.Length; i++)
                {
                    this.urls[i] = urls[i];
                }
            }
            this.cdnUrl = cdnUrl;
        }
    }
}
