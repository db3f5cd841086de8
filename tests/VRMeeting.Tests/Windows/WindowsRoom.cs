/*
 * Builds a started program that has joined a meeting room, for the window tests, and tears it down
 * afterwards. The constructor boots the app and waits for the sign-in menu. It then registers room
 * 520001 with the meeting service, joins its file room and stores the result in the session data.
 * Next it brings Ann's and Bob's multiplayer clients into one Photon room and creates the
 * content-window device, either through the room states or directly. The helpers drive the file
 * browser with a user's presses, record EventBus events into Events for WaitFor, and build PNG
 * files for Ann's storage; Dispose undoes everything, so each test uses its own instance in a
 * using block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using CommonComponent;
using Photon.Realtime;
using UnityEngine;
using VRMeeting.Events.PDS.UI.Panel;
using VRMeeting.Multiplayer;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.Session;
using VRMeeting.Start;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Windows
{
    /// <summary>
    /// The started program in room 520001 of the meeting web service with Ann's client (the program's multiplayer
    /// manager) and Bob's in the same Photon room, and the content-window device the online room state creates.
    /// </summary>
    internal sealed class WindowsRoom : IDisposable
    {
        /// <summary>
        /// The running program; PreviewPicture and the tests poll its Log to know when loading has
        /// finished.
        /// </summary>
        public readonly AppRun App;
        public readonly VRMeetingMultiplayerManager Bob;
        /// <summary>
        /// Filled by the handlers that Record registers and emptied by every WaitFor, so each wait
        /// only sees events that came after the previous one.
        /// </summary>
        public readonly List<object> Events = new List<object>();

        /// <param name="inThroughRoomStates">Ann enters the room through the program's room states, whose online room state
        /// creates the room's devices (as in RoomFlowTests); otherwise her client joins and the content-window device is
        /// made as that state makes it.</param>
        /// <param name="inOwnOffice">The room is Ann's personal office, as the lobby gets it from the web service (which
        /// makes it the first time it is asked for) and joins it with its host code, Ann signed in to her account.</param>
        public WindowsRoom(bool inThroughRoomStates = false, bool inOwnOffice = false)
        {
            // Reset here and again in Dispose, so each room starts and ends without Photon state
            // left by another test.
            PhotonServerStandIn.Reset();
            App = new AppRun(new string[0], "Vive");
            // The boot settles in the sign-in menu (which takes the menu focus) once its sign-in check is back, at a
            // wall-clock time: before the room, so that it neither lands midway nor finds Ann signed in below.
            Assert.True(UnityHost.RunUntil(() => App.State == VRMeetingStateEnum.CheckAndWaitViveportState
                && UnityEngine.Object.FindObjectOfType<VRMeeting.Menu.ViveportUserLoginMenuController>() != null, 2000), "boot stuck");
            // In the room-state path, real time stays off until Ann is in and Bob has joined; it
            // is switched on at the end of that branch. In the other path it is on from here.
            UnityHost.RealTime = !inThroughRoomStates;
            // Ann joins below with the code "guest-5"; the own-office path replaces both the room
            // and the code with the office's id and host code.
            MeetingServices.Server.AddRoom("520001", "host-5", "guest-5", "ann");
            var enter = new EnterContentRoomData { roomId = "520001", password = "guest-5" };
            if (inOwnOffice)
            {
                VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId = "ann";
                SignInWithToken();
                // Recorded so that the token is copied again after joining and Dispose signs her
                // out.
                signedIn = true;
                VRMeeting.NewLobby.MeetingRoomInfo office = null;
                // Takes the first office in the service's list. The callback only sets office, so
                // if it never runs, the 600-frame wait below fails the test.
                new VRMeeting.NewLobby.WebServiceRoomManagementHelper().GetPersonalOfficeList("", r => office = ((List<VRMeeting.NewLobby.MeetingRoomInfo>)r.GetResultObject())[0]);
                Assert.True(UnityHost.RunUntil(() => office != null, 600));
                enter = new EnterContentRoomData { roomId = office.roomId, password = office.hostCode };
            }
            FileRoomData room = null;
            // Errors are dropped, so a failed join shows up only as the wait below timing out.
            new VrMeetingWebServiceHelper().JoinFileRoomRequest(enter, d => room = d, e => { });
            Assert.True(UnityHost.RunUntil(() => room != null, 600));
            VRMeetingDataManager.instance.SessionData.SetFileRoomData(room);
            VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("520001", "guest-5", MultiplayerServer.OfficialServer);
            // Bob is a second multiplayer manager on its own GameObject; Ann's client is the
            // program's own instance.
            Bob = new GameObject("BobClient").AddComponent<VRMeetingMultiplayerManager>();
            // Bob's client is another program: Ann's program loading the room's scene must not take it away.
            UnityEngine.Object.DontDestroyOnLoad(Bob.gameObject);
            if (inThroughRoomStates)
            {
                SignIn("ann");
                VRMeetingPrefabManager.instance.LoadInMeetingPrefab();
                App.EnterMeetingRoom();
                // The state creates the room's devices a frame apart: the content-window device comes after the big screen's.
                Assert.True(UnityHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<VRMeeting.PDS.PDSStackUiDevice>() != null, 600));
                // In this path Bob joins the Photon room named from the room id, the selected
                // login server location and the file room's token, which is the room Ann's state
                // joined. The direct path uses the bare id for both clients.
                Collab.CollabRoom.Join(Bob, "bob", "520001_" + ManagerComponent<WebRequestManager>.Instance.GetCurrentSelectedLoginServerLocation() + room.token);
                SignIn("ann");
                UnityHost.RealTime = true;
            }
            else
            {
                Collab.CollabRoom.Join(Bob, "bob", "520001");
                // Both clients join the same plain room name, Bob first.
                Collab.CollabRoom.Join(VRMeetingMultiplayerManager.instance, "ann", "520001");
            }
            // Set again after joining in both paths, so Ann's profile carries her id whichever
            // path ran.
            VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId = "ann";
            if (signedIn)
            {
                // Her requests go on carrying her account's token.
                VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken = SocialManager.instance.GetAccessToken();
            }
            if (!inThroughRoomStates)
            {
                // As VRMeetingOnlineRoomState.CreatePdsStackUiDevice does when the room is entered.
                UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.pdsStackUiDevicePrefab);
            }
            // Two frames run before a test starts using the room.
            UnityHost.Run(2);
        }

        public static void SignIn(string id)
        {
            // Adds the user with the id as both id and name, marked as the program's own user.
            VRMeetingDataManager.instance.UsersData.AddUser(id, id, UserStatus.Available, UserRelationship.Myself);
        }

        /// <summary>Ann signs in to an account of her own with the public id "ann": her requests carry its token, which the
        /// web service knows as her account (the caller signs out after).</summary>
        public static void SignInWithToken()
        {
            // A fresh address on each call, so the added account never collides with one left by
            // an earlier test.
            string mail = "ann-" + Guid.NewGuid().ToString("N") + "@example.com";
            SocialManager.instance.AddAccount(mail, "secret1", "ann", "ann");
            SocialManager.instance.SigninByMailAsync(mail, "secret1", null);
            VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken = SocialManager.instance.GetAccessToken();
        }

        /// <summary>Opens the file browser, as the sync menu's file button does (a second press would close it).</summary>
        public PDSPanelFileBrowserController OpenFileBrowser()
        {
            // Waits up to 120 frames for any earlier browser to be gone, because the open event
            // toggles the browser and would close one that is still shown.
            Assert.True(UnityHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<PDSPanelFileBrowserController>() == null, 120));
            EventBus.TriggerEvent(new PDSOpenFileBrowserPanelEvent(Hand.RIGHT, null));
            UnityHost.Run(2);
            if (UnityEngine.Object.FindObjectOfType<PDSPanelFileBrowserController>() == null)
            {
                // The press closed a browser still closing: press again.
                EventBus.TriggerEvent(new PDSOpenFileBrowserPanelEvent(Hand.RIGHT, null));
                UnityHost.Run(2);
            }
            return UnityEngine.Object.FindObjectOfType<PDSPanelFileBrowserController>();
        }

        /// <summary>The user presses a file of the file browser's list with the controller, once the browser shows a list
        /// (pressing the tab of the file's category first, when another category's list is shown).</summary>
        public void PressFile(string name)
        {
            PDSPanelFileBrowserFileListSlot list = null;
            PDSPanelFileBrowserSingleFileController file = null;
            // Polled for up to 600 frames. It needs a browser with exactly one active list and a
            // file whose texts include the name, and on success it leaves list and file set to
            // that slot and file. A file in a hidden list still matches.
            Assert.True(UnityHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<PDSPanelFileBrowserController>()?.GetComponentsInChildren<PDSPanelFileBrowserFileListSlot>(true) is PDSPanelFileBrowserFileListSlot[] lists
                && lists.Count(l => l.gameObject.activeSelf) == 1
                && (list = Array.Find(lists, l => (file = l.GetComponentsInChildren<PDSPanelFileBrowserSingleFileController>(true)
                    .FirstOrDefault(f => Array.Exists(f.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true), t => t.text == name))) != null)) != null, 600), name + " not listed");
            // The file's list is hidden, so its category tab is pressed to show it before the file
            // is pressed.
            if (!list.gameObject.activeSelf)
            {
                UnityEngine.Object.FindObjectOfType<PDSPanelFileBrowserCategorySlot>().transform.Find("Tab_" + list.Category).GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
            }
            file.GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
            // Two frames let the press take effect before the caller looks at the browser.
            UnityHost.Run(2);
        }

        /// <summary>Ann opens the file browser, picks the picture and opens it as a window.</summary>
        public PDSContentWindowPicMenuController OpenPictureWindow(string name)
        {
            // Every call stores the file again as a 40 by 30 PNG; the width 40 is what
            // PreviewPicture's log check looks for.
            MeetingServices.Server.AddUserFile("ann", name, Png(40, 30));
            // The windows open before the press are kept so the new one can be told apart. Single
            // throws unless exactly one new window appeared.
            var before = UnityEngine.Object.FindObjectsOfType<PDSContentWindowPicMenuController>();
            Login.SignInTests.Press(PreviewPicture(name), "openBtn");
            UnityHost.Run(2);
            return UnityEngine.Object.FindObjectsOfType<PDSContentWindowPicMenuController>().Single(w => !before.Contains(w));
        }

        /// <summary>Ann opens the file browser and presses the picture: its preview is loaded.</summary>
        public PDSFileDisplayerForPic PreviewPicture(string name)
        {
            PDSPanelFileBrowserController browser = OpenFileBrowser();
            // The line is counted before the press so that an earlier preview's line cannot
            // satisfy the wait. Only pictures 40 pixels wide are detected, which is how
            // OpenPictureWindow makes them.
            int loaded = App.Log.Count(l => l.Contains("currentTexture width : 40"));
            PressFile(name);
            Assert.True(UnityHost.RunUntil(() => App.Log.Count(l => l.Contains("currentTexture width : 40")) > loaded, 300));
            // The file must already be in Ann's storage; this method does not store it.
            return browser.GetComponentInChildren<PDSFileDisplayerForPic>();
        }

        /// <summary>Runs frames until an event of type T (matching, when given) has been recorded, and gives it.</summary>
        public T WaitFor<T>(Func<T, bool> match = null) where T : class
        {
            // An event matches when it is of type T and, if a match is given, passes it.
            Func<object, bool> found = e => e is T t && (match == null || match(t));
            Assert.True(UnityHost.RunUntil(() => Events.Exists(e => found(e)), 600), typeof(T).Name + " never came");
            // With several matches the newest is returned, and Events is then emptied of
            // everything, matching or not.
            T last = (T)Events.FindLast(e => found(e));
            Events.Clear();
            return last;
        }

        /// <summary>A grey PNG of the given size.</summary>
        public static byte[] Png(int w, int h)
        {
            // Each row is one filter byte plus one byte per pixel at the 8-bit depth set in IHDR,
            // all zero. Png(40, 30) gives 41 × 30 = 1230 bytes, which are then compressed as zlib
            // into z.
            var raw = new byte[(w + 1) * h];
            var z = new MemoryStream();
            // leaveOpen is true so that z can still be read after the zlib stream is disposed,
            // which flushes it.
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw, 0, raw.Length);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            // Width and height are written as big-endian four-byte values with only their low two
            // bytes set, so both must stay below 65536.
            Chunk(png, "IHDR", new byte[] { 0, 0, (byte)(w >> 8), (byte)w, 0, 0, (byte)(h >> 8), (byte)h, 8, 0, 0, 0, 0 });
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] t = Encoding.ASCII.GetBytes(type);
            // The length is big-endian and counts only the data, not the type or the CRC.
            s.Write(new[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length });
            s.Write(t);
            s.Write(data);
            // The CRC covers the type and the data, not the length.
            uint crc = Crc32(t.Concat(data).ToArray());
            s.Write(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
        }

        private static uint Crc32(byte[] bytes)
        {
            // Bitwise CRC-32: start with all bits set, shift each byte through eight steps with
            // the reflected polynomial, and complement the result at the end.
            uint c = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return ~c;
        }

        public void Record<T>()
        {
            // From this point on, events of type T go into Events, where WaitFor finds them.
            EventBus.StartListeningEvent<T>(e => Events.Add(e));
        }

        /// <summary>Bob's publish of a window: the service keeps it, his client tells the room; gives its guid.</summary>
        public string BobPublishes(UpdatePublishedContentWindowInputData window)
        {
            string guid = null;
            // Owner, unit scale and the current file room's token are filled in for Bob before the
            // service is asked to store the window.
            window.ownerId = "bob";
            window.scaleX = window.scaleY = window.scaleZ = 1;
            window.belongRoomToken = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            // The guid comes from the service's JSON reply. Errors are dropped, so a failed
            // request shows up as the wait below timing out.
            new VrMeetingWebServiceHelper().UpdateContentWindowDataRequest(window, s => guid = JsonUtility.FromJson<PublishedContentWindowData>(s).guid, e => { });
            Assert.True(UnityHost.RunUntil(() => guid != null, 600));
            // The message goes out only once the service holds the window, because it carries the
            // guid the service gave.
            Bob.SendPublishNewContentWindowMessage(guid);
            return guid;
        }

        /// <summary>
        /// Set only in the own-office path; it makes the constructor copy the account token and
        /// Dispose sign out.
        /// </summary>
        private readonly bool signedIn;

        public void Dispose()
        {
            // Signs out first, then turns real time off and disposes the app, and resets Photon
            // last.
            if (signedIn)
            {
                SocialManager.instance.AccountSignOut();
            }
            UnityHost.RealTime = false;
            App.Dispose();
            PhotonServerStandIn.Reset();
        }
    }
}
