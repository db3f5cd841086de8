/*
 * A genie button controller that adds nothing to the behaviour of its base class.
 */
using UnityEngine;
using VRMeeting.Events.ScreenCapture;
// using VRMeeting.Events.Hover;
// using VRMeeting.Events.Highlighting;

namespace VRMeeting.Menu
{
    public class ScreenCaptureGenieButtonController : GenieButtonController
    {
    }
}
