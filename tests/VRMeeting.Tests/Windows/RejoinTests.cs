/*
 * Checks that a dropped connection blocks Ann's picture window until her client is back in the
 * room and has fetched the windows again, by watching the window view's blocker object.
 */
using System.Reflection;
using Photon.Realtime;
using UnityEngine;
using VRMeeting.PDS.UI;
using VRMeeting.PDS.UI.ContentWindow;
using Xunit;

namespace VRMeeting.Tests.Windows
{
    public class RejoinTests
    {
        [Fact]
        public void WhileAnnRejoinsAfterADropHerWindowIsBlockedUntilTheRoomIsBack()
        {
            using (var room = new WindowsRoom(true))
            {
                PDSContentWindowPicMenuController window = room.OpenPictureWindow("cat.png");
                var view = window.GetComponentInChildren<PDSUiStackObjView>(true);
                // blocker is a private field of the view, read by reflection.
                GameObject blocker = (GameObject)typeof(PDSUiStackObjView).GetField("blocker", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
                Assert.False(blocker.activeSelf);

                // Her connection drops: the window is blocked while her client rejoins, and freed once the windows are fetched again.
                PhotonServerStandIn.DropConnection(Photon.Pun.PhotonNetwork.NetworkingClient);
                // This is checked with no frame run after the drop, so the block takes effect at
                // once.
                Assert.True(blocker.activeSelf);
                Assert.True(UnityHost.RunUntil(() => !blocker.activeSelf, 300));
                Assert.Contains(room.App.Log, l => l.Contains("[PDSStackUiDevice][OnPlayerReJoinedRoomEvent][Leave]"));
            }
        }
    }
}
