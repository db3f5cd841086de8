using System.Linq;
using UnityEngine;
using VRMeeting;
using Xunit;

namespace VRMeeting.Tests.Start
{
    public class BootTests
    {
        [Fact]
        public void Boot_GoesThroughTheBootStatesInOrderAndWaitsWhereTheNextStateIsMissing()
        {
            using (var app = new AppRun(new string[0]))
            {
                UnityHost.Run(320);

                Assert.Equal(new[] { "(none) -> InitAppState", "InitAppState -> SettingState", "SettingState -> CheckSSOState", "CheckSSOState -> CheckAndWaitViveportState" }, app.StateChanges.ToArray());
                Assert.Equal(VRMeetingStateEnum.CheckAndWaitViveportState, app.State);
                Assert.True(app.Log.IndexOf("[VRSystem] Camera rig built: [PCCameraRig]") < app.Log.IndexOf("[AppRoot] App managers enabled"));
                Assert.Contains("[BootUpScreenMenuController]: Finished showing splash screen", app.Log);
            }
        }
    }
}
