/*
 * Defines microphone mute, unmute and setup requests, plus two empty telemetry markers, each as an
 * immutable payload.
 */
namespace VRMeeting.Events.LocalMic
{
    public partial class LocalMicMuteEvent
    {
        /// <summary>
        /// This is a plain int, so passing the Requester enum needs a cast, and Requester.Ui
        /// arrives as 1.
        /// </summary>
        public readonly int requester;

        public LocalMicMuteEvent(int requester)
        {
            this.requester = requester;
        }
    }

    public class LocalMicSetupEvent
    {
        /// <summary>
        /// The device name string is stored exactly as passed, with no check.
        /// </summary>
        public readonly string devName;

        public LocalMicSetupEvent(string devName)
        {
            this.devName = devName;
        }
    }

    public class LocalMicUnmuteEvent
    {
        public readonly int requester;

        public LocalMicUnmuteEvent(int requester)
        {
            this.requester = requester;
        }
    }

    /// <summary>
    /// These carry no data; only their type tells listeners what happened.
    /// </summary>
    public class TelemetryLocalMicMuteEvent { }
    public class TelemetryLocalMicUnmuteEvent { }
}
