// Stand-in for the Photon server (Photon Cloud or a self-hosted Photon server): an in-process server that every
// LoadBalancingClient of the process connects to. It keeps the rooms, their players and properties, and passes
// raised events between the clients; events raised for the room cache are kept and given to players who join later
// (until their sender leaves or removes them). A player who drops stays inactive in the room (his place kept for his
// rejoin) until the room's player TTL runs out, then leaves it. Callbacks are queued per client and dispatched in order
// after each operation.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    public static class PhotonServerStandIn
    {
        private static readonly List<LoadBalancingClient> clients = new List<LoadBalancingClient>();
        private static readonly Dictionary<string, ServerRoom> rooms = new Dictionary<string, ServerRoom>();
        private static readonly Dictionary<LoadBalancingClient, ServerRoom> roomOfClient = new Dictionary<LoadBalancingClient, ServerRoom>();
        private static bool flushing;

        /// <summary>False makes the server unreachable: connecting fails and rejoining fails.</summary>
        public static bool Reachable = true;

        /// <summary>Closes every connection and removes every room.</summary>
        public static void Reset()
        {
            clients.Clear();
            rooms.Clear();
            roomOfClient.Clear();
            knownClients.Clear();
            Reachable = true;
        }

        /// <summary>Cuts the client's connection as a network loss does: it becomes an inactive player of its room.</summary>
        public static void DropConnection(LoadBalancingClient client)
        {
            // The drop takes effect at once, with ClientTimeout; a real Photon client notices a
            // lost connection only after its disconnect timeout runs out.
            Disconnect(client, DisconnectCause.ClientTimeout, true);
        }

        internal static bool Connect(LoadBalancingClient client, AppSettings settings)
        {
            if (client.IsConnected)
            {
                return false;
            }
            knownClients.Add(client);
            client.State = ClientState.ConnectingToMasterServer;
            DisconnectCause cause = DisconnectCause.None;
            if (!Reachable)
            {
                cause = DisconnectCause.ExceptionOnConnect;
            }
            else if (settings == null || (settings.UseNameServer && string.IsNullOrEmpty(settings.AppIdRealtime)))
            {
                cause = DisconnectCause.InvalidAuthentication;
            }
            else if (settings.UseNameServer && settings.FixedRegion == string.Empty)
            {
                cause = DisconnectCause.InvalidRegion;
            }
            if (cause != DisconnectCause.None)
            {
                TellDisconnected(client, cause);
                return true;
            }
            clients.Add(client);
            // There is no name server or authentication step here, and a null FixedRegion leaves
            // CloudRegion null; Photon would ping the regions and connect to the best one.
            client.CloudRegion = settings.UseNameServer ? settings.FixedRegion : null;
            client.DisconnectedCause = DisconnectCause.None;
            client.LocalPlayer = new Player(client, -1, true, null) { UserId = client.UserId, NickName = client.NickName };
            client.State = ClientState.ConnectedToMasterServer;
            client.Callback<IConnectionCallbacks>(c => c.OnConnectedToMaster());
            Flush();
            return true;
        }

        internal static bool JoinLobby(LoadBalancingClient client)
        {
            if (client.State != ClientState.ConnectedToMasterServer)
            {
                return false;
            }
            client.State = ClientState.JoinedLobby;
            client.Callback<ILobbyCallbacks>(c => c.OnJoinedLobby());
            SendRoomList(client);
            Flush();
            return true;
        }

        internal static bool EnterRoom(LoadBalancingClient client, EnterRoomParams enter, bool mayCreate, bool mayJoin)
        {
            if (client.State != ClientState.ConnectedToMasterServer && client.State != ClientState.JoinedLobby)
            {
                return false;
            }
            ServerRoom room;
            rooms.TryGetValue(enter.RoomName ?? "", out room);
            short error = ErrorCode.Ok;
            if (room == null && !mayCreate)
            {
                error = ErrorCode.GameDoesNotExist;
            }
            else if (room != null && !mayJoin)
            {
                error = ErrorCode.GameIdAlreadyExists;
            }
            else if (room != null && !room.IsOpen)
            {
                error = ErrorCode.GameClosed;
            }
            else if (room != null && room.MaxPlayers > 0 && room.Actors.Count >= room.MaxPlayers)
            {
                error = ErrorCode.GameFull;
            }
            else if (room != null && !string.IsNullOrEmpty(client.UserId) && room.Actors.Values.Any(a => !a.Inactive && a.UserId == client.UserId))
            {
                // The server checks the user on join: a user already active in the room cannot join it again.
                error = ErrorCode.JoinFailedFoundActiveJoiner;
            }
            else if (room != null && !string.IsNullOrEmpty(client.UserId) && room.Actors.Values.Any(a => a.Inactive && a.UserId == client.UserId))
            {
                // Nor can a user whose place is kept after his drop: he comes back by rejoining it.
                error = ErrorCode.JoinFailedFoundInactiveJoiner;
            }
            if (error != ErrorCode.Ok)
            {
                string message = "Room " + enter.RoomName + " error " + error;
                if (mayCreate && !mayJoin)
                {
                    client.Callback<IMatchmakingCallbacks>(c => c.OnCreateRoomFailed(error, message));
                }
                else
                {
                    client.Callback<IMatchmakingCallbacks>(c => c.OnJoinRoomFailed(error, message));
                }
                Flush();
                return true;
            }
            if (room == null)
            {
                RoomOptions options = enter.RoomOptions ?? new RoomOptions();
                room = new ServerRoom
                {
                    Name = string.IsNullOrEmpty(enter.RoomName) ? Guid.NewGuid().ToString() : enter.RoomName,
                    MaxPlayers = options.MaxPlayers,
                    IsOpen = options.IsOpen,
                    IsVisible = options.IsVisible,
                    PlayerTtl = options.PlayerTtl
                };
                if (options.CustomRoomProperties != null)
                {
                    foreach (var kv in options.CustomRoomProperties)
                    {
                        room.Properties[kv.Key] = kv.Value;
                    }
                }
                rooms.Add(room.Name, room);
            }
            ServerActor actor = new ServerActor
            {
                ActorNumber = room.NextActor++,
                UserId = client.UserId,
                Client = client
            };
            foreach (var kv in client.LocalPlayer.CustomProperties)
            {
                actor.Properties[kv.Key] = kv.Value;
            }
            room.Actors.Add(actor.ActorNumber, actor);
            EnterActor(client, room, actor);
            return true;
        }

        private static void EnterActor(LoadBalancingClient client, ServerRoom room, ServerActor actor)
        {
            if (room.MasterActor == 0 || !room.Actors.ContainsKey(room.MasterActor) || room.Actors[room.MasterActor].Inactive)
            {
                room.MasterActor = actor.ActorNumber;
            }
            roomOfClient[client] = room;
            client.lastRoomName = room.Name;
            client.lastActorNumber = actor.ActorNumber;

            Room view = new Room(client, room.Name);
            client.CurrentRoom = view;
            RefreshRoomView(client, room);
            client.LocalPlayer = view.Players[actor.ActorNumber];
            client.State = ClientState.Joined;
            // Only OnJoinedRoom is queued, even when the room was just made; Photon calls
            // OnCreatedRoom before it for the creator.
            client.Callback<IMatchmakingCallbacks>(c => c.OnJoinedRoom());
            foreach (EventData cached in room.Cache)
            {
                if (cached.Sender != actor.ActorNumber)
                {
                    client.Callback<IOnEventCallback>(c => c.OnEvent(cached));
                }
            }

            foreach (ServerActor other in room.Actors.Values)
            {
                if (other != actor && !other.Inactive)
                {
                    LoadBalancingClient otherClient = other.Client;
                    Player newPlayer = AddPlayerView(otherClient, actor);
                    otherClient.Callback<IInRoomCallbacks>(c => c.OnPlayerEnteredRoom(newPlayer));
                }
            }
            SendRoomListToLobby();
            Flush();
        }

        private static void RemoveFromRoom(LoadBalancingClient client, ServerRoom room, bool becomeInactive)
        {
            roomOfClient.Remove(client);
            ServerActor actor = room.Actors.Values.FirstOrDefault(a => a.Client == client && !a.Inactive);
            if (actor == null)
            {
                return;
            }
            if (becomeInactive)
            {
                actor.Inactive = true;
                actor.InactiveSince = UnityEngine.Time.realtimeSinceStartup;
                actor.Client = null;
            }
            else
            {
                room.Actors.Remove(actor.ActorNumber);
                // The leaver's cached events always go, whatever the room options say; Photon
                // removes them only when CleanupCacheOnLeave is set, as it is by default.
                room.Cache.RemoveAll(e => e.Sender == actor.ActorNumber);
            }
            bool masterSwitched = false;
            if (room.MasterActor == actor.ActorNumber)
            {
                ServerActor next = room.Actors.Values.FirstOrDefault(a => !a.Inactive);
                room.MasterActor = next == null ? 0 : next.ActorNumber;
                masterSwitched = next != null;
            }
            foreach (ServerActor other in room.Actors.Values)
            {
                if (other.Inactive)
                {
                    continue;
                }
                LoadBalancingClient otherClient = other.Client;
                Player left;
                otherClient.CurrentRoom.Players.TryGetValue(actor.ActorNumber, out left);
                if (left == null)
                {
                    continue;
                }
                left.IsInactive = becomeInactive;
                if (!becomeInactive)
                {
                    otherClient.CurrentRoom.Players.Remove(actor.ActorNumber);
                }
                otherClient.Callback<IInRoomCallbacks>(c => c.OnPlayerLeftRoom(left));
                if (masterSwitched)
                {
                    otherClient.CurrentRoom.MasterClientId = room.MasterActor;
                    Player master = otherClient.CurrentRoom.Players[room.MasterActor];
                    otherClient.Callback<IInRoomCallbacks>(c => c.OnMasterClientSwitched(master));
                }
            }
            if (room.Actors.Count == 0)
            {
                rooms.Remove(room.Name);
            }
            SendRoomListToLobby();
        }

        internal static void Disconnect(LoadBalancingClient client, DisconnectCause cause, bool becomeInactive)
        {
            if (!client.IsConnected)
            {
                return;
            }
            ServerRoom room;
            if (roomOfClient.TryGetValue(client, out room))
            {
                RemoveFromRoom(client, room, becomeInactive && room.PlayerTtl != 0);
                client.Callback<IMatchmakingCallbacks>(c => c.OnLeftRoom());
            }
            clients.Remove(client);
            client.CurrentRoom = null;
            TellDisconnected(client, cause);
        }

        // The client is told it is disconnected, and why (a refused connect or rejoin too).
        private static void TellDisconnected(LoadBalancingClient client, DisconnectCause cause)
        {
            client.DisconnectedCause = cause;
            client.State = ClientState.Disconnected;
            client.Callback<IConnectionCallbacks>(c => c.OnDisconnected(cause));
            Flush();
        }

        internal static bool Rejoin(LoadBalancingClient client)
        {
            if (client.IsConnected || string.IsNullOrEmpty(client.lastRoomName))
            {
                return false;
            }
            ServerRoom room;
            ServerActor actor = null;
            if (rooms.TryGetValue(client.lastRoomName, out room))
            {
                room.Actors.TryGetValue(client.lastActorNumber, out actor);
            }
            if (!Reachable || actor == null || !actor.Inactive)
            {
                // A failed rejoin ends as a disconnect here (DisconnectByServerLogic when the
                // server is reachable); Photon reports a rejoin into a missing room through
                // OnJoinRoomFailed.
                DisconnectCause cause = Reachable ? DisconnectCause.DisconnectByServerLogic : DisconnectCause.ExceptionOnConnect;
                TellDisconnected(client, cause);
                return true;
            }
            clients.Add(client);
            client.DisconnectedCause = DisconnectCause.None;
            actor.Inactive = false;
            actor.Client = client;
            EnterActor(client, room, actor);
            return true;
        }

        internal static bool RaiseEvent(LoadBalancingClient sender, byte code, object content, RaiseEventOptions options)
        {
            ServerRoom room;
            if (!roomOfClient.TryGetValue(sender, out room))
            {
                return false;
            }
            int senderActor = sender.LocalPlayer.ActorNumber;
            if (options.AddToRoomCache)
            {
                room.Cache.Add(new EventData { Code = code, CustomData = content, Sender = senderActor });
            }
            foreach (ServerActor actor in room.Actors.Values)
            {
                if (actor.Inactive)
                {
                    continue;
                }
                bool receives;
                if (options.TargetActors != null)
                {
                    receives = options.TargetActors.Contains(actor.ActorNumber);
                }
                else if (options.Receivers == ReceiverGroup.All)
                {
                    receives = true;
                }
                else if (options.Receivers == ReceiverGroup.MasterClient)
                {
                    receives = actor.ActorNumber == room.MasterActor;
                }
                else
                {
                    receives = actor.ActorNumber != senderActor;
                }
                if (receives && options.InterestGroup != 0 && !actor.Client.listeningGroups.Contains(options.InterestGroup))
                {
                    receives = false;
                }
                if (receives)
                {
                    EventData data = new EventData { Code = code, CustomData = content, Sender = senderActor };
                    actor.Client.Callback<IOnEventCallback>(c => c.OnEvent(data));
                }
            }
            Flush();
            return true;
        }

        /// <summary>Removes the sender's cached events that match from the room cache.</summary>
        internal static void RemoveFromRoomCache(LoadBalancingClient sender, Predicate<EventData> match)
        {
            ServerRoom room;
            if (roomOfClient.TryGetValue(sender, out room))
            {
                room.Cache.RemoveAll(e => e.Sender == sender.LocalPlayer.ActorNumber && match(e));
            }
        }

        internal static bool SetPlayerProperties(LoadBalancingClient client, int actorNumber, Hashtable properties)
        {
            ServerRoom room;
            ServerActor actor;
            if (!roomOfClient.TryGetValue(client, out room) || !room.Actors.TryGetValue(actorNumber, out actor))
            {
                return false;
            }
            Hashtable changed = new Hashtable(properties);
            foreach (var kv in changed)
            {
                actor.Properties[kv.Key] = kv.Value;
            }
            foreach (ServerActor member in room.Actors.Values)
            {
                if (member.Inactive)
                {
                    continue;
                }
                Player target;
                if (member.Client.CurrentRoom.Players.TryGetValue(actorNumber, out target))
                {
                    foreach (var kv in changed)
                    {
                        target.CustomProperties[kv.Key] = kv.Value;
                    }
                    member.Client.Callback<IInRoomCallbacks>(c => c.OnPlayerPropertiesUpdate(target, changed));
                }
            }
            Flush();
            return true;
        }

        internal static bool SetRoomProperties(LoadBalancingClient client, Hashtable properties)
        {
            ServerRoom room;
            if (!roomOfClient.TryGetValue(client, out room))
            {
                return false;
            }
            Hashtable changed = new Hashtable(properties);
            foreach (var kv in changed)
            {
                room.Properties[kv.Key] = kv.Value;
            }
            foreach (ServerActor member in room.Actors.Values)
            {
                if (!member.Inactive)
                {
                    RefreshRoomView(member.Client, room);
                    member.Client.Callback<IInRoomCallbacks>(c => c.OnRoomPropertiesUpdate(changed));
                }
            }
            SendRoomListToLobby();
            Flush();
            return true;
        }

        internal static void SetRoomOpen(LoadBalancingClient client, bool isOpen)
        {
            ServerRoom room;
            if (roomOfClient.TryGetValue(client, out room))
            {
                room.IsOpen = isOpen;
                // Closing the room also hides it from lobby lists here; Photon keeps IsOpen and
                // IsVisible separate.
                room.IsVisible = isOpen;
                foreach (ServerActor member in room.Actors.Values)
                {
                    if (!member.Inactive)
                    {
                        RefreshRoomView(member.Client, room);
                    }
                }
                SendRoomListToLobby();
                Flush();
            }
        }

        /// <summary>Runs the queued callbacks of every client until none is left.</summary>
        internal static void Flush()
        {
            if (flushing)
            {
                return;
            }
            // Inactive players expire only when a flush runs (after an operation or a Service
            // call), not on a server clock as in Photon.
            RemoveExpiredInactiveActors();
            flushing = true;
            try
            {
                bool any = true;
                while (any)
                {
                    any = false;
                    foreach (LoadBalancingClient client in AllKnownClients())
                    {
                        while (client.DispatchOne())
                        {
                            any = true;
                        }
                    }
                }
            }
            finally
            {
                flushing = false;
            }
        }

        /// <summary>Inactive players whose room's player TTL has run out leave the room; the others are told.</summary>
        private static void RemoveExpiredInactiveActors()
        {
            float now = UnityEngine.Time.realtimeSinceStartup;
            foreach (ServerRoom room in rooms.Values.ToList())
            {
                foreach (ServerActor actor in room.Actors.Values.ToList())
                {
                    if (!actor.Inactive || room.PlayerTtl <= 0 || now - actor.InactiveSince < room.PlayerTtl / 1000f)
                    {
                        continue;
                    }
                    room.Actors.Remove(actor.ActorNumber);
                    room.Cache.RemoveAll(e => e.Sender == actor.ActorNumber);
                    foreach (ServerActor other in room.Actors.Values)
                    {
                        Player left;
                        if (!other.Inactive && other.Client.CurrentRoom.Players.TryGetValue(actor.ActorNumber, out left))
                        {
                            left.IsInactive = false;
                            other.Client.CurrentRoom.Players.Remove(actor.ActorNumber);
                            other.Client.Callback<IInRoomCallbacks>(c => c.OnPlayerLeftRoom(left));
                        }
                    }
                    if (room.Actors.Count == 0)
                    {
                        rooms.Remove(room.Name);
                    }
                    SendRoomListToLobby();
                }
            }
        }

        private static readonly HashSet<LoadBalancingClient> knownClients = new HashSet<LoadBalancingClient>();

        private static List<LoadBalancingClient> AllKnownClients()
        {
            foreach (LoadBalancingClient client in clients)
            {
                knownClients.Add(client);
            }
            return knownClients.ToList();
        }

        private static void RefreshRoomView(LoadBalancingClient client, ServerRoom room)
        {
            Room view = client.CurrentRoom;
            view.MaxPlayers = room.MaxPlayers;
            view.PlayerTtl = room.PlayerTtl;
            view.MasterClientId = room.MasterActor;
            ((RoomInfo)view).IsOpen = room.IsOpen;
            view.CustomProperties = new Hashtable(room.Properties);
            foreach (ServerActor actor in room.Actors.Values)
            {
                if (!view.Players.ContainsKey(actor.ActorNumber))
                {
                    AddPlayerView(client, actor);
                }
            }
        }

        private static Player AddPlayerView(LoadBalancingClient client, ServerActor actor)
        {
            Player player;
            if (!client.CurrentRoom.Players.TryGetValue(actor.ActorNumber, out player))
            {
                player = new Player(client, actor.ActorNumber, actor.Client == client, new Hashtable(actor.Properties)) { UserId = actor.UserId };
                client.CurrentRoom.Players.Add(actor.ActorNumber, player);
            }
            player.IsInactive = actor.Inactive;
            player.CustomProperties = new Hashtable(actor.Properties);
            return player;
        }

        private static void SendRoomListToLobby()
        {
            foreach (LoadBalancingClient client in clients)
            {
                if (client.InLobby)
                {
                    SendRoomList(client);
                }
            }
        }

        private static void SendRoomList(LoadBalancingClient client)
        {
            // Each update carries the whole list of visible rooms, and it is sent at once after
            // every change; Photon's OnRoomListUpdate gives only the rooms that changed or were
            // removed.
            List<RoomInfo> list = new List<RoomInfo>();
            foreach (ServerRoom room in rooms.Values)
            {
                if (room.IsVisible)
                {
                    // Every room property reaches the lobby here; Photon lists only the properties
                    // named in the room's CustomRoomPropertiesForLobby.
                    list.Add(new RoomInfo
                    {
                        Name = room.Name,
                        PlayerCount = room.ActiveCount,
                        MaxPlayers = room.MaxPlayers,
                        IsOpen = room.IsOpen,
                        CustomProperties = new Hashtable(room.Properties)
                    });
                }
            }
            client.RoomList.Clear();
            client.RoomList.AddRange(list);
            client.Callback<ILobbyCallbacks>(c => c.OnRoomListUpdate(list));
        }
    }
}
