/*
 * Builds the two-client meeting every collab test starts from, all inside one process. The
 * constructor clears PhotonServerStandIn and starts the program. It waits for the sign-in menu,
 * selects the production login location, registers room 510001 and joins it through the web
 * helper. It then stores the room in the session data and connects Ann's and Bob's managers in
 * that order. Record adds listeners that append to one shared event list, which WaitFor reads and
 * empties. Dispose turns real time off, closes the program and clears the server again.
 */
using System;
using System.Collections.Generic;
using CommonComponent;
using CommonComponent.Multiplayer;
using Photon.Realtime;
using UnityEngine;
using VRMeeting.Multiplayer;
using VRMeeting.Session;
using VRMeeting.Start;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Collab
{
    /// <summary>
    /// The started program (with a Vive headset: the hands' controllers drive the tools) in room 510001 of the meeting web
    /// service (host code host-7, guest code guest-7), joined with the guest code: Ann's client is the program's
    /// multiplayer manager, Bob's a second one in the same Photon room.
    /// </summary>
    internal sealed class CollabRoom : IDisposable
    {
        /// <summary>
        /// The running program; disposing it tears down everything the tests made in the scene.
        /// </summary>
        public readonly AppRun App;
        /// <summary>
        /// The program's own multiplayer singleton, acting as Ann's client.
        /// </summary>
        public readonly VRMeetingMultiplayerManager Ann;
        /// <summary>
        /// A second manager on its own GameObject, so one process holds both users' connections.
        /// </summary>
        public readonly VRMeetingMultiplayerManager Bob;
        /// <summary>
        /// One list for every recorded type, in arrival order; WaitFor empties all of it, not only
        /// the type it waited for.
        /// </summary>
        public readonly List<object> Events = new List<object>();

        public CollabRoom()
        {
            // Cleared before the program starts, so no room or player from an earlier fixture is
            // present when the clients connect.
            PhotonServerStandIn.Reset();
            App = new AppRun(new string[0], "Vive");
            // The boot settles in the Viveport sign-in once the SSO check's answers are back: its menu takes the focus, which
            // shows (and first makes) the controllers' laser pointers the tools are pointed with.
            Assert.True(UnityHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<VRMeeting.Menu.ViveportUserLoginMenuController>() != null, 2000), "boot stuck in " + App.State);
            // Real time stays on for the whole fixture until Dispose turns it back off.
            UnityHost.RealTime = true;
            // As VRMeetingLoadCommonResourceState does: the production location, which IpConfig.txt points at this machine.
            ManagerComponent<WebRequestManager>.Instance.SelectLoginServerUrl(WebRequestManager.LoginServerLocation.AwsPrdServer);
            // Registers the room id, the host code, the guest code and "ann" with the meeting web
            // service, before anyone asks to join.
            MeetingServices.Server.AddRoom("510001", "host-7", "guest-7", "ann");
            FileRoomData room = null;
            // The guest code goes in as the password. Errors are ignored, so a refused join only
            // shows as the wait below timing out with room still null.
            new VrMeetingWebServiceHelper().JoinFileRoomRequest(new EnterContentRoomData { roomId = "510001", password = "guest-7" }, d => room = d, e => { });
            Assert.True(UnityHost.RunUntil(() => room != null, 600));
            // File room data is stored before the meeting room data that is created from the same
            // id and guest code.
            VRMeetingDataManager.instance.SessionData.SetFileRoomData(room);
            VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("510001", "guest-7", MultiplayerServer.OfficialServer);
            Ann = VRMeetingMultiplayerManager.instance;
            Bob = new GameObject("BobClient").AddComponent<VRMeetingMultiplayerManager>();
            // Ann joins first and Bob second, so after construction the signed-in user is "bob";
            // tests that act as Ann must call SignIn("ann") first.
            Join(Ann, "ann");
            Join(Bob, "bob");
        }

        /// <summary>The user of this process from now on (the one both clients' events are handled for).</summary>
        public static void SignIn(string id)
        {
            // Adding a user as Myself makes that id "me"; calling again with another id is how
            // tests switch which side the process acts for.
            VRMeetingDataManager.instance.UsersData.AddUser(id, id, UserStatus.Available, UserRelationship.Myself);
        }

        /// <summary>Signs in <paramref name="id"/>, connects the client to the local server and joins it to the room.</summary>
        internal static void Join(VRMeetingMultiplayerManager client, string id, string room = "510001")
        {
            SignIn(id);
            // Both clients connect to the same local address and port, so they meet in one server.
            client.JoinLobby(new ConnectOptions(ServerId.SERVER_ID_Local, "127.0.0.1", 5055, false, "1"));
            // A failed connect names the user in the message, which shows whether Ann's or Bob's
            // client stalled.
            Assert.True(UnityHost.RunUntil(() => client.IsConnected(), 100), id + " not connected");
            // Whichever client arrives first creates the room and the second joins it, so the join
            // order decides which one was first in the room.
            client.JoinOrCreateRoom(room, true, 10, 1);
            Assert.True(UnityHost.RunUntil(() => client.IsInRoom(), 100), id + " not in room");
        }

        public void Record<T>()
        {
            // From here on, every event of type T is appended to Events in arrival order, whether
            // the program or a test raised it.
            EventBus.StartListeningEvent<T>(e => Events.Add(e));
        }

        /// <summary>Runs frames until an event of type T has been recorded, and gives the last one.</summary>
        public T WaitFor<T>() where T : class
        {
            // Up to 600 frames may pass; the failure names the type that never arrived.
            Assert.True(UnityHost.RunUntil(() => Events.Exists(e => e is T), 600), typeof(T).Name + " never came");
            // FindLast takes the newest match. With Events holding [A1, B1, A2], WaitFor<A>
            // returns A2 and leaves the list empty.
            T found = (T)Events.FindLast(e => e is T);
            // Empties every recorded type, so the next WaitFor only sees events raised after this
            // point.
            Events.Clear();
            return found;
        }

        public void Dispose()
        {
            // Real time is switched off before the program is disposed, so the next fixture starts
            // in stepped time.
            UnityHost.RealTime = false;
            App.Dispose();
            // Cleared again after the program is gone, so nothing left on the server reaches the
            // next test.
            PhotonServerStandIn.Reset();
        }
    }
}
