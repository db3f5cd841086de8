// Stand-in for Photon.Realtime.LoadBalancingClient: a client of the in-process Photon server stand-in
// (PhotonServerStandIn). Several clients of one process share its rooms, so what one raises the others receive.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    public class LoadBalancingClient
    {
        private readonly List<object> callbackTargets = new List<object>();
        private readonly Queue<Action> incoming = new Queue<Action>();
        private ClientState state = ClientState.PeerCreated;

        internal string lastRoomName;
        internal int lastActorNumber;
        private int rejoinRoundTrips;
        internal readonly HashSet<byte> listeningGroups = new HashSet<byte>();

        public event Action<ClientState, ClientState> StateChanged;

        public AppSettings AppSettings { get; private set; }
        public DisconnectCause DisconnectedCause { get; internal set; }
        public string CloudRegion { get; internal set; }
        public string UserId { get; set; }
        public string NickName { get; set; }
        public Player LocalPlayer { get; internal set; }
        public Room CurrentRoom { get; internal set; }
        public List<RoomInfo> RoomList { get; } = new List<RoomInfo>();
        public LoadBalancingPeer LoadBalancingPeer { get; } = new LoadBalancingPeer();

        /// <summary>As Photon's client, it has its local player before it connects (its properties are kept locally).</summary>
        public LoadBalancingClient()
        {
            LocalPlayer = new Player(this, -1, true, null);
        }

        public ClientState State
        {
            get
            {
                return state;
            }
            internal set
            {
                ClientState previous = state;
                state = value;
                if (previous != value && StateChanged != null)
                {
                    StateChanged(previous, value);
                }
            }
        }

        public bool IsConnected
        {
            get
            {
                return State != ClientState.PeerCreated && State != ClientState.Disconnected;
            }
        }

        public bool IsConnectedAndReady
        {
            get
            {
                return State == ClientState.ConnectedToMasterServer || State == ClientState.JoinedLobby || State == ClientState.Joined;
            }
        }

        public bool InLobby
        {
            get
            {
                return State == ClientState.JoinedLobby;
            }
        }

        public bool InRoom
        {
            get
            {
                return State == ClientState.Joined && CurrentRoom != null;
            }
        }

        public void AddCallbackTarget(object target)
        {
            if (!callbackTargets.Contains(target))
            {
                callbackTargets.Add(target);
            }
        }

        public void RemoveCallbackTarget(object target)
        {
            callbackTargets.Remove(target);
        }

        public bool ConnectUsingSettings(AppSettings appSettings)
        {
            AppSettings = appSettings;
            return PhotonServerStandIn.Connect(this, appSettings);
        }

        public bool OpJoinLobby(TypedLobby lobby)
        {
            // The lobby argument is ignored, so every client shares one lobby.
            return PhotonServerStandIn.JoinLobby(this);
        }

        public bool OpJoinRoom(EnterRoomParams enterRoomParams)
        {
            return PhotonServerStandIn.EnterRoom(this, enterRoomParams, false, true);
        }

        public bool OpCreateRoom(EnterRoomParams enterRoomParams)
        {
            return PhotonServerStandIn.EnterRoom(this, enterRoomParams, true, false);
        }

        public bool OpJoinOrCreateRoom(EnterRoomParams enterRoomParams)
        {
            return PhotonServerStandIn.EnterRoom(this, enterRoomParams, true, true);
        }

        public bool OpRaiseEvent(byte eventCode, object customEventContent, RaiseEventOptions raiseEventOptions, SendOptions sendOptions)
        {
            // SendOptions are ignored here, and every event is delivered.
            return PhotonServerStandIn.RaiseEvent(this, eventCode, customEventContent, raiseEventOptions ?? new RaiseEventOptions());
        }

        /// <summary>Changes the interest groups whose events this client receives (null adds or removes all).</summary>
        public bool OpChangeGroups(byte[] groupsToRemove, byte[] groupsToAdd)
        {
            // Here a null groupsToRemove clears every group and an empty array removes none; in
            // Photon, null removes none and an empty array removes all.
            if (groupsToRemove == null)
            {
                listeningGroups.Clear();
            }
            else
            {
                foreach (byte group in groupsToRemove)
                {
                    listeningGroups.Remove(group);
                }
            }
            if (groupsToAdd != null)
            {
                foreach (byte group in groupsToAdd)
                {
                    listeningGroups.Add(group);
                }
            }
            return IsConnected;
        }

        public void Disconnect()
        {
            // The client is Disconnected before this returns; Photon passes through Disconnecting
            // and reports OnDisconnected later, in Service.
            PhotonServerStandIn.Disconnect(this, DisconnectCause.DisconnectByClientLogic, false);
        }

        /// <summary>Starts reconnecting to the last room; as on a network it takes two round trips (master server, then
        /// the room), so the rejoin (or its failure) comes on the second Service call after this one.</summary>
        public bool ReconnectAndRejoin()
        {
            if (IsConnected || string.IsNullOrEmpty(lastRoomName))
            {
                return false;
            }
            rejoinRoundTrips = 2;
            return true;
        }

        /// <summary>Dispatches the callbacks that arrived for this client.</summary>
        public void Service()
        {
            if (rejoinRoundTrips > 0 && --rejoinRoundTrips == 0)
            {
                PhotonServerStandIn.Rejoin(this);
            }
            PhotonServerStandIn.Flush();
        }

        internal void Enqueue(Action callback)
        {
            incoming.Enqueue(callback);
        }

        internal bool DispatchOne()
        {
            if (incoming.Count == 0)
            {
                return false;
            }
            incoming.Dequeue()();
            return true;
        }

        internal void Callback<T>(Action<T> call)
        {
            Enqueue(() =>
            {
                foreach (object target in callbackTargets.ToArray())
                {
                    if (target is T)
                    {
                        call((T)target);
                    }
                }
            });
        }
    }
}
