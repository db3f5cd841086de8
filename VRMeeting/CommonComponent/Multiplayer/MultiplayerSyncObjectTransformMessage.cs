/*
 * Converts a synced object's id, transform and, in the second message type, velocity to and from
 * key-tagged byte packets, and runs a scene-wide manager that exchanges those packets with other
 * players. The manager starts listening and sending when a player joins a room and stops when one
 * leaves. While running, a coroutine polls each registered object's getDataCallback at a fixed
 * interval and sends the bytes unreliably under one message id. Incoming packets with that id are
 * decoded into a single shared message object and handed to the setDataCallback registered for its
 * objectId.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace CommonComponent.Multiplayer
{
    [System.Serializable]
    public class MultiplayerSyncObjectTransformMessage : MultiplayerSyncMessagePacker
    {
        /// <summary>
        /// Filled from the szObjId key on unpack; any other string key is ignored.
        /// </summary>
        public string objectId;
        /// <summary>
        /// CopyTransform writes into this existing instance on unpack, so it must be non-null; the
        /// parameterless constructor guarantees that, but the two-argument constructor stores
        /// whatever it is given.
        /// </summary>
        public TransformData objectTransformData;

        public MultiplayerSyncObjectTransformMessage()
        {
            objectTransformData = new TransformData();
        }

        public MultiplayerSyncObjectTransformMessage(string objectId, TransformData objectTransformData)
        {
            this.objectId = objectId;
            this.objectTransformData = objectTransformData;
        }

        public byte[] PackDataToBytes(MultiplayerSyncObjectTransformMessage message = null)
        {
            // Passing null packs this instance's own fields; the pack version is always set on
            // this instance either way.
            MultiplayerSyncObjectTransformMessage msg = (message == null) ? this : message;
            this.SetBasePackVersion(1);

            SyncPackOption option = new SyncPackOption();
            option.bAddTimestamp = true;

            BinaryWriter bw = base.StartPack();
            // Exceptions are logged and not rethrown, so EndPack and GetPackedData still run and a
            // byte array is always returned.
            try
            {
                // The object id is written before the transform, each tagged with its own key so
                // the receiver can tell them apart.
                this.PackString(msg.objectId, eSyncPacketKey.szObjId, bw);

                base.PackTransformData(msg.objectTransformData, eSyncPacketKey.tdGeneric, bw);
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.Log("MultiplayerSyncObjectTransformMessage:PackDataV1() failed!! " + ex.StackTrace);
            }

            EndPack();

            return GetPackedData();
        }

        /// <summary>
        /// Only hands the bytes to the base unpacker; decoded values arrive through the Process
        /// overrides below and overwrite this instance's fields.
        /// </summary>
        public void UnPackBytesData(byte[] btArray)
        {
            base.StartUnPack(btArray);
        }

        public override void StringDataProcess(eSyncPacketKey eKey, string szData)
        {
            if (eKey == eSyncPacketKey.szObjId)
                this.objectId = szData;
        }

        public override void TransformDataProcess(eSyncPacketKey eKey, TransformData tdData)
        {
            if (eKey == eSyncPacketKey.tdGeneric)
            {
                // Copies into the existing objectTransformData rather than replacing the
                // reference.
                this.CopyTransform(this.objectTransformData, tdData);
            }
            else
            {
                Debug.LogWarning("MultiplayerSyncObjectTransformMessage:TransformDataProcess, Unkonw ekey:" + eKey.ToString());
            }
        }

        /// <summary>
        /// Vectors have no slot in this transform-only message, so they are dropped.
        /// </summary>
        public override void Vector3Process(eSyncPacketKey eKey, Vector3 v3Data)
        {
        }

        public override void ConvertCustomData(string szKey, byte[] btArray)
        {
        }
    }

    [System.Serializable]
    public class MultiplayerSyncObjectTransformAndVelocityMessage : MultiplayerSyncMessagePacker
    {
        /// <summary>
        /// Set from the szObjId key on unpack; the manager uses it to find the registered receiver.
        /// </summary>
        public string objectId;
        public TransformData objectTransformData;
        /// <summary>
        /// Packed under the v3Vec key; any other Vector3 key is logged as unknown and not stored.
        /// </summary>
        public Vector3 objectVelocity;

        public MultiplayerSyncObjectTransformAndVelocityMessage()
        {
            objectTransformData = new TransformData();
        }

        public MultiplayerSyncObjectTransformAndVelocityMessage(string objectId, TransformData objectTransformData, Vector3 objectVelocity)
        {
            this.objectId = objectId;
            this.objectTransformData = objectTransformData;
            this.objectVelocity = objectVelocity;
        }

        /// <summary>
        /// Packs the id, then the transform, then the velocity, each tagged with its own key; null
        /// packs this instance.
        /// </summary>
        public byte[] PackDataToBytes(MultiplayerSyncObjectTransformAndVelocityMessage message = null)
        {
            MultiplayerSyncObjectTransformAndVelocityMessage msg = (message == null) ? this : message;
            this.SetBasePackVersion(1);

            SyncPackOption option = new SyncPackOption();
            option.bAddTimestamp = true;

            BinaryWriter bw = base.StartPack();
            try
            {
                this.PackString(msg.objectId, eSyncPacketKey.szObjId, bw);

                base.PackTransformData(msg.objectTransformData, eSyncPacketKey.tdGeneric, bw);
                base.PackVector3(msg.objectVelocity, eSyncPacketKey.v3Vec, bw);
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.Log("MultiplayerSyncObjectTransformAndVelocityMessage:PackDataV1() failed!! " + ex.StackTrace);
            }

            EndPack();

            return GetPackedData();
        }

        public void UnPackBytesData(byte[] btArray)
        {
            base.StartUnPack(btArray);
        }

        public override void StringDataProcess(eSyncPacketKey eKey, string szData)
        {
            if (eKey == eSyncPacketKey.szObjId)
                this.objectId = szData;
        }

        public override void TransformDataProcess(eSyncPacketKey eKey, TransformData tdData)
        {
            if (eKey == eSyncPacketKey.tdGeneric)
            {
                // Requires objectTransformData to be non-null, which only the parameterless
                // constructor ensures.
                this.CopyTransform(this.objectTransformData, tdData);
            }
            else
            {
                Debug.LogWarning("MultiplayerSyncObjectTransformAndVelocityMessage:TransformDataProcess, Unkonw ekey:" + eKey.ToString());
            }
        }

        public override void Vector3Process(eSyncPacketKey eKey, Vector3 v3Data)
        {
            if (eKey == eSyncPacketKey.v3Vec)
            {
                // A packet without a v3Vec entry leaves the previous velocity in place.
                this.objectVelocity = v3Data;
            }
            else
            {
                Debug.LogWarning("MultiplayerSyncObjectTransformAndVelocityMessage:Vector3Process, Unkonw ekey:" + eKey.ToString());
            }
        }

        public override void ConvertCustomData(string szKey, byte[] btArray)
        {
        }
    }

    public class MultiplayerObjectDataSyncManager : MonoBehaviour
    {
        /// <summary>
        /// Per-object registration, keyed by objectId in the manager's dictionary.
        /// </summary>
        protected class RegisteredObjectData
        {
            public string objectId;
            public string targetPlayerId;
            public float sendInterval;
            /// <summary>
            /// Polled every send round; returning null skips sending for that round.
            /// </summary>
            public System.Func<byte[]> getDataCallback;
            /// <summary>
            /// Receives the manager's single reused message instance, so values the caller keeps
            /// must be copied out.
            /// </summary>
            public System.Action<MultiplayerSyncObjectTransformAndVelocityMessage> setDataCallback;
        }

        /// <summary>
        /// Used for both sending and receiving. Every packet with this id is decoded as a
        /// MultiplayerSyncObjectTransformAndVelocityMessage, so getDataCallback bytes are expected
        /// in that layout.
        /// </summary>
        private const short ObjectTransformMessageId = 42;

        /// <summary>
        /// Seconds between send rounds for all objects. For example, 0.05 gives at most about 20
        /// rounds per second, since each wait also ends on a frame boundary.
        /// </summary>
        public float sendInterval = 0.05f;

        /// <summary>
        /// Held so StopCoroutine can stop the running loop.
        /// </summary>
        IEnumerator getAndSendCoroutine;

        protected Dictionary<string, RegisteredObjectData> registeredObjectDataDictionary = new Dictionary<string, RegisteredObjectData>();
        /// <summary>
        /// One instance is reused for every received packet, so fields not present in a new packet
        /// keep their values from the previous one.
        /// </summary>
        private MultiplayerSyncObjectTransformAndVelocityMessage recvSyncObjectTransformMessage = new MultiplayerSyncObjectTransformAndVelocityMessage();

        static MultiplayerObjectDataSyncManager syncDataMgr;
        /// <summary>
        /// Finds the first MultiplayerObjectDataSyncManager in the scene on first access and caches
        /// it. Unity's overloaded bool test also treats a destroyed component as missing, so a new
        /// search then runs. The getter returns null, with a warning, when none exists.
        /// </summary>
        public static MultiplayerObjectDataSyncManager instance
        {
            get
            {
                if (!syncDataMgr)
                {
                    syncDataMgr = FindObjectOfType( typeof(MultiplayerObjectDataSyncManager)) as MultiplayerObjectDataSyncManager;

                    if (!syncDataMgr)
                    {
                        Debug.LogWarning("[MultiplayerObjectDataSyncManager] There need to be one active MultiplayerObjectDataSyncManager script on a GameObject in your scene.");
                    }
                }

                return syncDataMgr;
            }
        }
        /// <summary>
        /// Only subscribes to room events here; messaging and sending begin on the first
        /// PlayerJoinedRoomEvent.
        /// </summary>
        void Start()
        {
            this.RegisterMultiplayerRoomEvent();
        }

        /// <summary>
        /// Undoes both the event subscriptions and any active listening and sending loop.
        /// </summary>
        void OnDestroy()
        {
            this.UnregisterMultiplayerRoomEvent();
            this.StopListeningMultiplayerMessage();
            this.StopGetAndSendCoroutine();
        }

        private void RegisterMultiplayerRoomEvent()
        {
            EventBus.StartListeningEvent<VRMeeting.Events.Multiplayer.PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            EventBus.StartListeningEvent<VRMeeting.Events.Multiplayer.PlayerLeftRoomEvent>(OnPlayerLeftRoom);
        }

        private void UnregisterMultiplayerRoomEvent()
        {
            EventBus.StopListeningEvent<VRMeeting.Events.Multiplayer.PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            EventBus.StopListeningEvent<VRMeeting.Events.Multiplayer.PlayerLeftRoomEvent>(OnPlayerLeftRoom);
        }

        protected void StartListeningMultiplayerMessage()
        {
            // If no VRMeetingMultiplayerManager exists, no processor is registered and incoming
            // packets are never seen.
            if (VRMeeting.Multiplayer.VRMeetingMultiplayerManager.instance)
            {
                VRMeeting.Multiplayer.VRMeetingMultiplayerManager.instance.RegisterUnreliableMultiplayerMessageProcessor(this.ReceivedMultiplayerMessageCallback);
            }
        }

        protected void StopListeningMultiplayerMessage()
        {
            if (VRMeeting.Multiplayer.VRMeetingMultiplayerManager.instance)
            {
                VRMeeting.Multiplayer.VRMeetingMultiplayerManager.instance.UnregisterUnreliableMultiplayerMessageProcessor(this.ReceivedMultiplayerMessageCallback);
            }
        }

        /// <summary>
        /// StartGetAndSendCoroutine stops any earlier loop first, so repeated join events leave
        /// exactly one send loop.
        /// </summary>
        public void OnPlayerJoinedRoom(VRMeeting.Events.Multiplayer.PlayerJoinedRoomEvent eventArg)
        {
            this.StartListeningMultiplayerMessage();
            this.StartGetAndSendCoroutine();
        }

        public void OnPlayerLeftRoom(VRMeeting.Events.Multiplayer.PlayerLeftRoomEvent eventArg)
        {
            this.StopListeningMultiplayerMessage();
            this.StopGetAndSendCoroutine();
        }

        /// <summary>
        /// An objectId that is already registered keeps its first registration; the new callbacks
        /// are discarded after a log line. A sendInterval of -1 is just stored.
        /// </summary>
        public void RegisterObject(string objectId, System.Func<byte[]> getDataCallback, System.Action<MultiplayerSyncObjectTransformAndVelocityMessage> setDataCallback, string targetPlayerId = "", float sendInterval = -1)
        {
            Debug.Log("[MultiplayerObjectDataSyncManager][RegisterObject] Register object " + objectId);
            RegisteredObjectData objectData = new RegisteredObjectData();
            objectData.objectId = objectId;
            objectData.getDataCallback = getDataCallback;
            objectData.setDataCallback = setDataCallback;
            objectData.targetPlayerId = targetPlayerId;
            objectData.sendInterval = sendInterval;

            if (registeredObjectDataDictionary.ContainsKey(objectId))
            {
                Debug.Log("[MultiplayerObjectDataSyncManager][RegisterObject] Already registered for the objectId: " + objectId);
                return;
            }
            registeredObjectDataDictionary.Add(objectId, objectData);
        }

        public void UnregisterObject(string objectId)
        {
            Debug.Log("[MultiplayerObjectDataSyncManager][UnregisterObject] Unregister object " + objectId);

            // Removing an unknown id does nothing.
            if (registeredObjectDataDictionary.ContainsKey(objectId))
            {
                registeredObjectDataDictionary.Remove(objectId);
            }
        }

        public void ClearAllRegisteredObjects()
        {
            registeredObjectDataDictionary.Clear();
        }

        public void StartGetAndSendCoroutine()
        {
            // Stopping first ensures only one GetAndSendObjectData loop is ever running.
            this.StopGetAndSendCoroutine();
            getAndSendCoroutine = GetAndSendObjectData();
            StartCoroutine(getAndSendCoroutine);
        }

        public void StopGetAndSendCoroutine()
        {
            if (getAndSendCoroutine != null)
            {
                StopCoroutine(getAndSendCoroutine);
            }
        }

        private void ReceivedMultiplayerMessageCallback(MessageInfo message)
        {
            // Other message ids passing through the same unreliable processor are ignored.
            if (message.messageId == ObjectTransformMessageId)
            {
                recvSyncObjectTransformMessage.UnPackBytesData(message.data);
                // Packets for object ids not registered on this client are decoded and then
                // dropped.
                if (registeredObjectDataDictionary.ContainsKey(recvSyncObjectTransformMessage.objectId))
                {
                    registeredObjectDataDictionary[recvSyncObjectTransformMessage.objectId].setDataCallback(recvSyncObjectTransformMessage);
                }
            }
        }

        private IEnumerator GetAndSendObjectData()
        {
            while (true)
            {
                // getDataCallback must not register or unregister objects, because changing a
                // Dictionary while it is being enumerated throws.
                foreach (KeyValuePair<string, RegisteredObjectData> entry in registeredObjectDataDictionary)
                {
                    // Checked for each entry, so objects are skipped, not sent, while the
                    // multiplayer manager is absent.
                    if (VRMeeting.Multiplayer.VRMeetingMultiplayerManager.instance != null)
                    {
                        byte[] transformBytes = entry.Value.getDataCallback();
                        if (transformBytes != null)
                        {
                            // Sent to all other players; this client never receives its own
                            // packets through this path.
                            MessageInfo messageInfo = new MessageInfo(
                                NetworkTargets.OTHERS,
                                ObjectTransformMessageId,
                                transformBytes);
                            VRMeeting.Multiplayer.VRMeetingMultiplayerManager.instance.SendMessageUnreliable(messageInfo);
                        }
                    }
                }
                // A single global interval applies to every object in the round.
                yield return new WaitForSeconds(sendInterval);
            }
        }
    }
}
