/*
 * Pairs a screen index with a flag saying whether that screen is occupied by the room creator;
 * both values are stored as given, with no range check on the index.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerCastPDSScreenWithScreenIndexEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly int screenIndex;
        public readonly bool isOccupiedByRoomCreator;

        public VRMeetingMultiplayerCastPDSScreenWithScreenIndexEvent(
            string senderPlayerId
            , int inScreenIndex
            , bool inIsOccupiedByRoomCreator)
            : base(senderPlayerId)
        {
            screenIndex = inScreenIndex;
            isOccupiedByRoomCreator = inIsOccupiedByRoomCreator;
        }
    }
}
