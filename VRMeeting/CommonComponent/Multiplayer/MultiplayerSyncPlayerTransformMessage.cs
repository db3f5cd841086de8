/*
 * Converts one player's pose to and from a key-tagged byte packet. The pose is made up of the
 * player id, up to four transforms (camera rig, head, right hand, left hand) and an optional
 * dictionary of extra data. On packing, transforms that are null are left out. Elbow entries in
 * the dictionary are written as keyed vectors, and three known keys are written as custom byte
 * blocks produced through IPackObject. On unpacking, the Process and ConvertCustomData overrides
 * write the decoded values back into the transform slots or add entries to the dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace CommonComponent.Multiplayer
{
    [System.Serializable]
    public class MultiplayerSyncPlayerTransformMessage : MultiplayerSyncMessagePacker
    {
        // Common user information
        public string playerId;
        /// <summary>
        /// Holds Vector3 values under the two elbow keys, and IPackObject-based data under the
        /// generic and hand-pose keys. It stays null until something is added.
        /// </summary>
        public Dictionary<string, object> customTransformData;

        /// <summary>
        /// Pre-created so that CopyTransform on unpack has a target for each slot. The full
        /// constructor can replace these with null, and such slots are then skipped when packing.
        /// </summary>
        public TransformData cameraRigTransformData = new TransformData();
        public TransformData headTransformData = new TransformData();
        public TransformData rightHandTransformData = new TransformData();
        public TransformData leftHandTransformData = new TransformData();

        private static readonly string _szLeft = "LeftElbow";
        private static readonly string _szRight = "RightElbow";

        // custom keys
        private static readonly string _szGeneric = "generic";
        private static readonly string _szLeftHandPose = "LeftHandPose";
        private static readonly string _szRightHandPose = "RightHandPose";
        /// <summary>
        /// Written as the base pack version byte, so it must fit in 0–255.
        /// </summary>
        protected static readonly short _PacketVersion = 1;

        public MultiplayerSyncPlayerTransformMessage(string playerId)
        {
            this.playerId = playerId;
        }

        public MultiplayerSyncPlayerTransformMessage(string playerId, TransformData cameraRigTransformData, TransformData headTransformData, TransformData rightHandTransformData, TransformData leftHandTransformData, Dictionary<string, object> customTransformData = null)
        {
            this.playerId = playerId;
            this.cameraRigTransformData = cameraRigTransformData;
            this.headTransformData = headTransformData;
            this.rightHandTransformData = rightHandTransformData;
            this.leftHandTransformData = leftHandTransformData;

            this.customTransformData = customTransformData;
        }

        public MultiplayerSyncPlayerTransformMessage()
        {

        }

        public byte[] PackDataToBytes(MultiplayerSyncPlayerTransformMessage message = null)
        {
            MultiplayerSyncPlayerTransformMessage msg = (message == null) ? this : message;

            // The version is set on this instance even when another message is being packed.
            this.SetBasePackVersion( (byte) _PacketVersion );

            SyncPackOption option = new SyncPackOption();
            option.bAddTimestamp = true;


            // Unlike the object messages, this one passes the option into StartPack.
            BinaryWriter bw = base.StartPack(option);
            try
            {
                // The player id is written directly as a key byte followed by BinaryWriter's
                // length-prefixed string. A null playerId throws, which the catch below logs,
                // leaving the rest of the packet unwritten.
                bw.Write((Byte)eSyncPacketKey.szPlayerId);
                bw.Write(msg.playerId);
                // Omitted transforms are not sent, so the receiver keeps whatever that slot
                // already held.
                if( msg.cameraRigTransformData != null )
                {
                    base.PackTransformData( msg.cameraRigTransformData, eSyncPacketKey.tdCameraRig, bw );
                }

                if( msg.headTransformData != null )
                {
                    base.PackTransformData( msg.headTransformData, eSyncPacketKey.tdHead, bw );
                }

                if (msg.rightHandTransformData != null)
                {
                    base.PackTransformData( msg.rightHandTransformData, eSyncPacketKey.tdRightHand, bw );
                }

                if (msg.leftHandTransformData != null)
                {
                    base.PackTransformData( msg.leftHandTransformData, eSyncPacketKey.tdLeftHand, bw );
                }

                // Any exception thrown while packing custom data is caught by the surrounding
                // catch, which stops the remaining entries from being written.
                if (msg.customTransformData != null)
                {
                    this.PackCustomData( msg.customTransformData, bw);
                }
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.Log("MultiplayerSyncPlayerTransformMessage:PackDataToBytes() failed!! " + ex.StackTrace);
            }

            base.EndPack();

            return base.GetPackedData();
        }

        /// <summary>
        /// Elbow keys are cast straight to Vector3; any other value type there throws
        /// InvalidCastException. Every other key goes to PackCustomObject. The method returns true
        /// in all cases.
        /// </summary>
        protected bool PackCustomData(Dictionary<string, object> CustomData, BinaryWriter bwPacker)
        {
            foreach (var entry in CustomData)
            {
                if (entry.Key.Equals(_szLeft))
                {
                    this.PackVector3((Vector3)entry.Value, eSyncPacketKey.v3Left, bwPacker);
                }
                else if (entry.Key.Equals(_szRight))
                {
                    this.PackVector3((Vector3)entry.Value, eSyncPacketKey.v3Right, bwPacker);
                }
                else
                {
                    this.PackCustomObject(entry.Key, entry.Value, bwPacker);
                }
            }

            return true;
        }

        /// <summary>
        /// Only the generic and hand-pose keys are accepted. The value must implement an interface
        /// named IPackObject, found by name through reflection; otherwise the entry is logged as an
        /// error and skipped without stopping the packing.
        /// </summary>
        protected void PackCustomObject(string szKey, object exObj, BinaryWriter bwPacker)
        {
            if (szKey.Equals(_szGeneric) || szKey.Equals(_szLeftHandPose) || szKey.Equals(_szRightHandPose))
            {
                var tp = exObj.GetType();
                if (tp.GetInterface("IPackObject") != null)
                {
                    byte[] btArray = ((IPackObject)exObj).PackData();

                    this.PackCustomBytes(szKey, btArray, bwPacker);
                }
                else
                {
                    Debug.LogErrorFormat("MultiplayerSyncPlayerTransformMessage:PackCustomObject, Object {0} doesn't implement PackData methods", tp.ToString());
                }
            }
            else
            {
                var tp = exObj.GetType();
                Debug.LogErrorFormat("MultiplayerSyncPlayerTransformMessage:PackCustomObject, can't recognize Object {0}", tp.ToString());
            }
        }

        public void UnPackBytesData(byte[] btArray)
        {
            base.StartUnPack(btArray);
        }

        /// <summary>
        /// Transform keys other than the four slots are ignored without a warning.
        /// </summary>
        public override void TransformDataProcess(eSyncPacketKey eKey, TransformData tdData)
        {
            switch (eKey)
            {
                case eSyncPacketKey.tdCameraRig:
                    {
                        this.CopyTransform(this.cameraRigTransformData, tdData);
                        break;
                    }
                case eSyncPacketKey.tdHead:
                    {
                        this.CopyTransform(this.headTransformData, tdData);
                        break;
                    }
                case eSyncPacketKey.tdRightHand:
                    {
                        this.CopyTransform(this.rightHandTransformData, tdData);
                        break;
                    }
                case eSyncPacketKey.tdLeftHand:
                    {
                        this.CopyTransform(this.leftHandTransformData, tdData);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

        }
        public override void StringDataProcess(eSyncPacketKey eKey, string szData)
        {
            if (eKey == eSyncPacketKey.szPlayerId)
                this.playerId = szData;
        }

        /// <summary>
        /// Elbow vectors are stored back in the custom dictionary under the same names used when
        /// packing, so a round trip restores the original keys.
        /// </summary>
        public override void Vector3Process(eSyncPacketKey eKey, Vector3 v3Data)
        {
            switch (eKey)
            {
                case eSyncPacketKey.v3Left:
                    {
                        this.AddCustomObject(_szLeft, v3Data);
                        break;
                    }
                case eSyncPacketKey.v3Right:
                    {
                        this.AddCustomObject(_szRight, v3Data);
                        break;
                    }
                default:
                    {
                        Debug.LogWarning("MultiplayerSyncPlayerTransformMessage:Vector3Process, unkown key:" + eKey.ToString());
                        break;
                    }
            }
        }

        /// <summary>
        /// Dictionary.Add throws when the key already exists, so unpacking a second packet with the
        /// same custom key into one instance requires clearing customTransformData first.
        /// </summary>
        protected void AddCustomObject(string szName, object obj)
        {
            if (this.customTransformData == null)
                this.customTransformData = new Dictionary<string, object>();
            this.customTransformData.Add(szName, obj);
        }

        /// <summary>
        /// Rebuilds typed objects from custom byte blocks. Generic becomes AvatarFacialData and
        /// each hand-pose key becomes AvatarHandPoseData; each is unpacked and then added under its
        /// original key. Null byte arrays are ignored and unknown keys are only logged.
        /// </summary>
        public override void ConvertCustomData(string szKey, byte[] btArray)
        {
            if (btArray == null)
            {
                return;
            }

            if (szKey.Equals(_szGeneric))
            {
                VRMeeting.Data.AvatarFacialData meetingFace = new VRMeeting.Data.AvatarFacialData();
                meetingFace.UnPack(btArray);
                this.AddCustomObject(szKey, meetingFace);
            }
            else if (szKey.Equals(_szLeftHandPose))
            {
                VRMeeting.Data.AvatarHandPoseData exDataOjb = new VRMeeting.Data.AvatarHandPoseData();
                exDataOjb.UnPack(btArray);
                this.AddCustomObject(szKey, exDataOjb);
            }
            else if (szKey.Equals(_szRightHandPose))
            {
                VRMeeting.Data.AvatarHandPoseData exDataOjb = new VRMeeting.Data.AvatarHandPoseData();
                exDataOjb.UnPack(btArray);
                this.AddCustomObject(szKey, exDataOjb);
            }
            else
            {
                Debug.LogWarning("MultiplayerSyncPlayerTransformMessage:ConvertCustomData, unkown key:" + szKey);
            }
        }
    }
}
