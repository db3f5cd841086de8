/*
 * Checks that LocalMicDevice keeps the Photon recorder from transmitting while any requester still
 * has it muted. It also checks that the local mute-state event fires only when the combined state
 * changes.
 */
using System.Collections.Generic;
using CommonComponent;
using Photon.Voice.PUN;
using Photon.Voice.Unity;
using UnityEngine;
using VRMeeting.Events.LocalMic;
using VRMeeting.Events.VoiceChat;
using VRMeeting.Menu;
using Xunit;

namespace VRMeeting.Tests.Voice
{
    [Collection("UnityHost")]
    public class VoiceChatMuteTests
    {
        [Fact]
        public void MicStaysMutedWhileAnyRequesterHoldsItAndTheAppIsTold()
        {
            UnityHost.Reset();
            var muteStates = new List<bool>();
            Callback<VoiceChatLocalPlayerMuteStateChangedEvent> onMuteChanged = e => muteStates.Add(e.isMute);
            EventBus.StartListeningEvent(onMuteChanged);
            try
            {
                // the online room state instantiates the local mic device; the sync menu and the host raise the requests
                new GameObject("LocalMicDevice").AddComponent<LocalMicDevice>();
                Recorder recorder = PhotonVoiceNetwork.Instance.PrimaryRecorder;

                // Two requesters mute. Unmuting Self alone leaves the HostControl mute in force,
                // and only the last unmute turns transmitting back on.
                EventBus.TriggerEvent(new LocalMicMuteEvent(LocalMicMuteRequester.HostControl));
                EventBus.TriggerEvent(new LocalMicMuteEvent(LocalMicMuteRequester.Self));
                Assert.False(recorder.TransmitEnabled);
                EventBus.TriggerEvent(new LocalMicUnmuteEvent(LocalMicMuteRequester.Self));
                Assert.False(recorder.TransmitEnabled);
                EventBus.TriggerEvent(new LocalMicUnmuteEvent(LocalMicMuteRequester.HostControl));
                Assert.True(recorder.TransmitEnabled);
            }
            finally
            {
                EventBus.StopListeningEvent(onMuteChanged);
                UnityHost.Reset();
            }

            // Two mutes gave one true and two unmutes gave one false, so the event follows the
            // combined state and not each request.
            Assert.Equal(new[] { true, false }, muteStates);
        }
    }
}
