/*
 * Acts as a remote PC's agent on the real-time messaging client and checks the room's remote
 * desktop manager against it. The manager must find the PC in the user's discover channel, be
 * refused on a wrong PIN, start sharing with the right one, and then send mouse, key and text
 * events into the control channel. Wire sets a private field by reflection and is shared with the
 * virtual desktop tests.
 */
using System;
using System.Collections.Generic;
using agora_rtm;
using UnityEngine;
using VRMeeting.RemoteDesktop;
using VRMeeting.Session;
using VRMeeting.Users;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Media
{
    public class RemoteDesktopTests
    {
        [Fact]
        public void FindsThePcRefusesAWrongPinThenSharesAndSendsTheMouse()
        {
            using (var room = new WindowsRoom())
            {
                VRMeetingDataManager data = VRMeetingDataManager.instance;
                data.UsersData.Me.Profile.ViveportId = "ann-viveport-0123456789abcdefghijkl";
                // The manager is expected to use the first 30 characters of the Viveport id: this
                // 35-character id becomes "ann-viveport-0123456789abcdefg", the prefix of every
                // channel and peer name below.
                string userId = data.UsersData.Me.Profile.ViveportId.Substring(0, 30);

                // The remote PC's agent: in the user's discover channel, answers with its screen when the PIN is right.
                var received = new List<string>();
                RtmClient pc = null;
                var pcHandler = new RtmClientEventHandler();
                // The agent answers every peer message: a PinCodeError unless the PIN is 4321, and
                // otherwise a START share status of 1920 by 1080.
                pcHandler.OnMessageReceivedFromPeer = (id, from, msg) =>
                {
                    var get = JsonUtility.FromJson<RemoteDesktopMessageUtils.StartShareMessage>(msg.GetText());
                    string reply = get.PinCode != "4321"
                        ? JsonUtility.ToJson(new RemoteDesktopMessageUtils.PinCodeErrorMessage("PinCodeError", "wrong pin", 0))
                        : JsonUtility.ToJson(new RemoteDesktopMessageUtils.ShareStatusMessage("ShareStatus", "START", "1", 1920, 1080, 0));
                    // Only a right-PIN StartShare joins the control channel, named from the user
                    // id and the message's ChannelSpId, and it does so before the reply goes out,
                    // so the channel exists when the manager joins it; every message text received
                    // there is kept in order.
                    if (get.MsgType == "StartShare" && get.PinCode == "4321")
                    {
                        var control = pc.CreateChannel(userId + "-" + get.ChannelSpId + "-control-channel", new RtmChannelEventHandler { OnMessageReceived = (i, u, m) => received.Add(m.GetText()) });
                        control.Join();
                    }
                    pc.SendMessageToPeer(from, pc.CreateMessage(reply));
                };
                // pc is assigned after the handler is built; the handler runs only when messages
                // arrive, by which time pc is set.
                pc = new RtmClient("local-rtm-app-id", pcHandler);
                pc.Login("pc-token", userId + "-pc-1");
                // The agent's peer id, the user id plus "-pc-1", is what discovery must list.
                pc.CreateChannel(userId + "-discover-channel", null).Join();

                // The room's remote desktop module, beside the content-window device the online room state creates.
                RemoteDesktopManager manager = RemoteDesktopManager.instance;
                Assert.NotNull(manager);
                bool? inited = null; string initErr = null;
                RemoteDesktopManager.instance.Init((ok, err) => { inited = ok; initErr = err; });
                Assert.True(UnityHost.RunUntil(() => inited != null, 600) && inited.Value, initErr);

                List<string> devices = null;
                // Devices are listed only once the discover channel is joined; the join's own
                // result is not checked, only the list.
                manager.JoinDiscoverChannel((ok, err) => manager.GetRemoteDesktopDevices((found, e, list) => devices = list));
                Assert.True(UnityHost.RunUntil(() => devices != null, 300));
                Assert.Equal(new[] { userId + "-pc-1" }, devices);

                string pinError = null;
                manager.SendStartShareToDevice(devices[0], "1", "0000", s => { }, e => pinError = e.Info);
                // Asserted right after the call, so the reply is expected to arrive before
                // SendStartShareToDevice returns.
                Assert.Equal("wrong pin", pinError);

                RemoteDesktopMessageUtils.ShareStatusMessage started = null;
                manager.SendStartShareToDevice(devices[0], "1", "4321", s => started = s, e => { });
                Assert.Equal(1920, manager.ScreenWidth);
                bool joined = false;
                manager.JoinControlChannel((ok, err) => joined = ok, id => { });
                Assert.True(UnityHost.RunUntil(() => joined, 300));
                manager.SetMousePos(0.5f, 0.25f);
                // Assert.Single also proves that only one message reached the control channel;
                // coordinates pass as given, so Y stays 0.25.
                var move = JsonUtility.FromJson<RemoteDesktopMessageUtils.MouseMoveEvent>(Assert.Single(received));
                Assert.Equal("MouseMove", move.MsgType);
                Assert.Equal(0.25f, move.Y);
                // The keys and the typed text go the same way.
                manager.KeyboardAction("enter", "click");
                manager.TypeStringAction("hello");
                // The keyboard and text events arrive in send order, at indexes 1 and 2.
                Assert.Equal("enter", JsonUtility.FromJson<RemoteDesktopMessageUtils.KeyboardActionEvent>(received[1]).Key);
                Assert.Equal("hello", JsonUtility.FromJson<RemoteDesktopMessageUtils.TypeStringEvent>(received[2]).Input);
                pc.Dispose();
            }
        }

        internal static void Wire(object component, string field, object value)
        {
            // Only fields declared on the component's own runtime type are found this way; an
            // unknown name makes GetField return null and the SetValue call throw.
            component.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(component, value);
        }
    }
}
