using CommonComponent;
using UnityEngine;
using VRMeeting.Events;

namespace VRMeeting.PrivateTalk
{
    /// <summary>
    /// Whether the user is in a private talk: from PrivateTalkStartEvent (with the other user) until PrivateTalkStopEvent.
    /// </summary>
    public class VRMeetingPrivateTalkManager : MonoBehaviour
    {
        private static VRMeetingPrivateTalkManager privateTalkManager;

        public static VRMeetingPrivateTalkManager instance
        {
            get
            {
                if (!privateTalkManager)
                {
                    privateTalkManager = FindObjectOfType(typeof(VRMeetingPrivateTalkManager)) as VRMeetingPrivateTalkManager;
                }
                return privateTalkManager;
            }
        }

        private string privateTalkUserId;

        public bool IsPrivateTalking()
        {
            return !string.IsNullOrEmpty(privateTalkUserId);
        }

        private void OnEnable()
        {
            EventBus.StartListeningEvent<PrivateTalkStartEvent>(OnPrivateTalkStart);
            EventBus.StartListeningEvent<PrivateTalkStopEvent>(OnPrivateTalkStop);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<PrivateTalkStartEvent>(OnPrivateTalkStart);
            EventBus.StopListeningEvent<PrivateTalkStopEvent>(OnPrivateTalkStop);
        }

        private void OnPrivateTalkStart(PrivateTalkStartEvent theEvent)
        {
            Debug.Log("[VRMeetingPrivateTalkManager] Private talk with " + theEvent.userId);
            privateTalkUserId = theEvent.userId;
        }

        private void OnPrivateTalkStop(PrivateTalkStopEvent theEvent)
        {
            if (theEvent.userId == privateTalkUserId)
            {
                Debug.Log("[VRMeetingPrivateTalkManager] Private talk with " + theEvent.userId + " ended");
                privateTalkUserId = null;
            }
        }

        /// <summary>
        /// Whether a private talk may be started with the user: an online user other than me, while I am in no
        /// private talk.
        /// </summary>
        public static bool IsUserAvailablePrivateTalk(string userId)
        {
            if (string.IsNullOrEmpty(userId) || VRMeetingDataManager.instance == null
                || userId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                || VRMeetingDataManager.instance.UsersData.GetOnlineUser(userId) == null)
            {
                return false;
            }
            return instance == null || !instance.IsPrivateTalking();
        }
    }
}
