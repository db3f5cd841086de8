/*
 * Carries a List of AgendaRoomInfo; the field is readonly, but holders can still change the list
 * itself.
 */
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;
using VRMeeting.NoneVR;

namespace VRMeeting.Events
{
    public class SceneAssetBundleDownloadEvent
    {
        public readonly List<AgendaRoomInfo> roomInfoList;

        public SceneAssetBundleDownloadEvent(List<AgendaRoomInfo> roomInfoList)
        {
            this.roomInfoList = roomInfoList;
        }
    }
}
