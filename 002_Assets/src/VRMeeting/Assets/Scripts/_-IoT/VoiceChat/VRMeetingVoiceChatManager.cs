using CommonComponent;
using UnityEngine;
using VRMeeting.Events.VoiceChat;

namespace VRMeeting
{
    /// <summary>
    /// The VR meeting's voice chat manager: raises the voice chat events of the app on the event bus.
    /// </summary>
    public class VRMeetingVoiceChatManager : VoiceChatManager
    {
        private static VRMeetingVoiceChatManager vrMeetingVoiceChatManager;

        public static new VRMeetingVoiceChatManager instance
        {
            get
            {
                if (vrMeetingVoiceChatManager == null)
                {
                    vrMeetingVoiceChatManager = FindObjectOfType<VRMeetingVoiceChatManager>();
                }
                if (vrMeetingVoiceChatManager == null)
                {
                    GameObject managerObj = new GameObject("VRMeetingVoiceChatManager");
                    DontDestroyOnLoad(managerObj);
                    vrMeetingVoiceChatManager = managerObj.AddComponent<VRMeetingVoiceChatManager>();
                }
                return vrMeetingVoiceChatManager;
            }
        }

        protected override void OnLocalPlayerStartedSpeaking()
        {
            EventBus.TriggerEvent<VoiceChatLocalPlayerStartedSpeakingEvent>(new VoiceChatLocalPlayerStartedSpeakingEvent());
        }

        protected override void OnLocalPlayerStoppedSpeaking()
        {
            EventBus.TriggerEvent<VoiceChatLocalPlayerStoppedSpeakingEvent>(new VoiceChatLocalPlayerStoppedSpeakingEvent());
        }
    }
}
