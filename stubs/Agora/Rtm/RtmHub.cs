// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
// The in-process "server": signed-in clients by user id, channel members and channel attributes. It takes a request at
// once; its answers (login, join, attributes, members, online status) reach the handlers as over a network: on the
// engine stand-in's main loop, Latency seconds of its time after the call, never inside it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace agora_rtm
{
    internal static class RtmHub
    {
        internal static readonly object Gate = new object();
        internal const float Latency = 0.2f;
        static readonly Dictionary<string, RtmClient> clients = new Dictionary<string, RtmClient>();
        static readonly Dictionary<string, List<RtmChannel>> members = new Dictionary<string, List<RtmChannel>>();
        static readonly Dictionary<string, Dictionary<string, RtmChannelAttribute>> attributes = new Dictionary<string, Dictionary<string, RtmChannelAttribute>>();

        internal static void Answer(Action answer)
        {
            float due = Time.realtimeSinceStartup + Latency;
            UnityHost.When(() => Time.realtimeSinceStartup >= due, answer);
        }

        internal static bool SignIn(RtmClient client)
        {
            lock (Gate)
            {
                // A user id already held by another client makes the new sign-in fail here and
                // leaves the first client signed in, whereas in Agora RTM the newer login succeeds
                // and the earlier instance is logged out with the remote-login connection change
                // reason.
                if (clients.TryGetValue(client.UserId, out RtmClient other) && other != client) return false;
                clients[client.UserId] = client;
                return true;
            }
        }

        internal static void SignOut(RtmClient client)
        {
            lock (Gate)
            {
                if (client.UserId != null && clients.TryGetValue(client.UserId, out RtmClient c) && c == client) clients.Remove(client.UserId);
            }
        }

        internal static RtmClient Find(string userId)
        {
            lock (Gate) return userId != null && clients.TryGetValue(userId, out RtmClient c) ? c : null;
        }

        internal static List<RtmChannel> Join(RtmChannel channel)
        {
            lock (Gate)
            {
                if (!members.TryGetValue(channel.Name, out List<RtmChannel> list)) members[channel.Name] = list = new List<RtmChannel>();
                var others = list.ToList();
                list.Add(channel);
                return others;
            }
        }

        internal static List<RtmChannel> Leave(RtmChannel channel)
        {
            lock (Gate)
            {
                if (!members.TryGetValue(channel.Name, out List<RtmChannel> list)) return new List<RtmChannel>();
                list.Remove(channel);
                return list.ToList();
            }
        }

        internal static List<RtmChannel> Members(string channelName)
        {
            lock (Gate) return members.TryGetValue(channelName, out List<RtmChannel> list) ? list.ToList() : new List<RtmChannel>();
        }

        internal static List<RtmCallManager> CallManagers()
        {
            lock (Gate) return clients.Values.Where(c => c.CallManager != null).Select(c => c.CallManager).ToList();
        }

        internal static List<RtmChannel> ChannelsOf(RtmClient client)
        {
            lock (Gate) return members.Values.SelectMany(l => l).Where(c => c.Client == client).ToList();
        }

        internal static RtmChannelAttribute[] Attributes(string channelName)
        {
            lock (Gate)
            {
                return attributes.TryGetValue(channelName, out var map)
                    ? map.Values.Select(a => new RtmChannelAttribute().SetKey(a.GetKey()).SetValue(a.GetValue())).ToArray()
                    : new RtmChannelAttribute[0];
            }
        }

        internal static void SetAttributes(string channelName, RtmChannelAttribute[] update, string userId)
        {
            lock (Gate)
            {
                if (!attributes.TryGetValue(channelName, out var map)) attributes[channelName] = map = new Dictionary<string, RtmChannelAttribute>();
                foreach (RtmChannelAttribute a in update)
                {
                    map[a.GetKey()] = new RtmChannelAttribute().SetKey(a.GetKey()).SetValue(a.GetValue());
                }
            }
        }
    }
}
