/*
 * Carries only the base sender id and serial number, so receiving it is the whole signal.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: annotation changed.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerAnnotationMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerAnnotationMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }
}
