/*
 * Writes and reads a keyed binary sync packet in which each value is a one-byte eSyncPacketKey
 * followed by its data. The packet is framed by PacketBegin and a version byte, an optional
 * timestamp, ObjBegin, and finally PacketEnd. Packing runs StartPack, then the Pack methods with
 * the writer it returns, then EndPack and GetPackedData, which returns the bytes and closes the
 * stream. Unpacking is one StartUnPack call that walks the keys and passes each value to the
 * abstract handlers a subclass supplies. The stream, writer and reader are instance fields, so one
 * instance handles one pack or unpack at a time.
 */
using System;
using System.IO;
using UnityEngine;

namespace CommonComponent.Multiplayer
{
    public class SyncPackOption
    {
        public bool bAddTimestamp { get; set; }
    }
    [System.Serializable]
    public class PackObjectBase : IPackObject
    {
        /// <summary>
        /// Non-ASCII characters don't survive the ASCII encoding used below; each one becomes '?'.
        /// </summary>
        private string szId = "123";

        public virtual void UnPack(byte[] btArray)
        {
            try
            {
                // A failed decode is logged and leaves the previous id in place.
                szId = System.Text.Encoding.ASCII.GetString(btArray);
            }
            catch (System.Exception ex)
            {
                Debug.Log("PackObjectBase:UnPack(), failed.");
                Debug.Log("ex: " + ex.StackTrace);
            }
        }

        public virtual byte[] PackData()
        {
            return System.Text.Encoding.ASCII.GetBytes(szId);
        }
    }

    [System.Serializable]
    public abstract class MultiplayerSyncMessagePacker
    {
        /// <summary>
        /// Timestamps count milliseconds since this UTC instant, the Unix epoch.
        /// </summary>
        private static readonly DateTime _UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Not serialized, so a deserialized packer starts with no open stream.
        /// </summary>
        [System.NonSerialized]
        private MemoryStream m_msStream;
        [System.NonSerialized]
        private BinaryWriter m_bwPacker;
        [System.NonSerialized]
        private BinaryReader m_bwReader;

        /// <summary>
        /// Written as the byte right after PacketBegin; the default is 1, and SetBasePackVersion
        /// changes it.
        /// </summary>
        protected byte m_PackVersion = 1;

        public abstract void TransformDataProcess(eSyncPacketKey eKey, TransformData tdData);

        public abstract void StringDataProcess(eSyncPacketKey eKey, string szData);

        public abstract void Vector3Process(eSyncPacketKey eKey, Vector3 v3Data);

        public abstract void ConvertCustomData(string szKey, byte[] btArray);

        public static long GetCurrentUnixTimestampMillis()
        {
            // Example: 1.5 s after the epoch gives 1500; the cast cuts off any fraction of a
            // millisecond.
            return (long)(DateTime.UtcNow - _UnixEpoch).TotalMilliseconds;
        }

        public void SetBasePackVersion(byte ver)
        {
            this.m_PackVersion = ver;
        }

        public BinaryWriter StartPack(SyncPackOption packOption = null )
        {
            try
            {
                // Each call starts a new stream, so a pack not yet taken with GetPackedData is
                // lost.
                m_msStream = new MemoryStream();
                m_bwPacker = new BinaryWriter(m_msStream);

                m_bwPacker.Write((Byte)eSyncPacketKey.PacketBegin);
                m_bwPacker.Write(this.m_PackVersion);
                // Any non-null option adds the timestamp key followed by an 8-byte little-endian
                // millisecond count.
                if (packOption != null)
                {
                    long ts = MultiplayerSyncMessagePacker.GetCurrentUnixTimestampMillis();
                    m_bwPacker.Write((Byte)eSyncPacketKey.nTimestamp);
                    m_bwPacker.Write( ts );
                }
                // The header is 1 + 1 + 1 + 8 + 1 = 12 bytes with a timestamp and 3 bytes without
                // one.
                m_bwPacker.Write((Byte)eSyncPacketKey.ObjBegin);

            }
            catch (System.Exception ex)
            {
                Debug.Log("MultiplayerSyncMessagePacker:StartPack(), failed.");
                Debug.Log("ex: " + ex.StackTrace);
                
                // On failure both are closed and cleared and null is returned, so the Pack methods
                // called with that writer log errors instead of writing.
                if (m_msStream != null)
                {
                    m_msStream.Close();
                    m_msStream = null;
                }
                if (m_bwPacker != null)
                {
                    m_bwPacker.Close();
                    m_bwPacker = null;
                }
            }

            return m_bwPacker;
        }

        public void PackString( string szData, eSyncPacketKey eKey, BinaryWriter bwPacker)
        {
            try
            {
                bwPacker.Write((Byte)eKey);
                // BinaryWriter prefixes the string's UTF-8 bytes with their length, which
                // ReadString in StartUnPack reads back.
                bwPacker.Write(szData);
            }
            catch (System.Exception ex)
            {
                Debug.Log("MultiplayerSyncMessagePacker:PackString(), failed.");
                Debug.Log("ex: " + ex.StackTrace);
            }
        }

        public bool PackTransformData(TransformData td, eSyncPacketKey eKey, BinaryWriter bwPacker)
        {
            bool bRet = false;
            Byte btKey = (Byte)eKey;
            try
            {
                // A transform is its key, then three sub-values each with its own key, then
                // ValueEnd: 1 + 13 + 17 + 13 + 1 = 45 bytes.
                bwPacker.Write(btKey);
                PackVector3(td.position, eSyncPacketKey.v3Pos, bwPacker);
                PackQuaternion(td.rotation, eSyncPacketKey.qtRotate, bwPacker);
                PackVector3(td.scale, eSyncPacketKey.v3Scale, bwPacker);

                bwPacker.Write((Byte)eSyncPacketKey.ValueEnd);
                bRet = true;
            }
            catch (System.Exception ex)
            {
                Debug.Log("MultiplayerSyncMessagePacker:PackTransformData(), failed.");
                Debug.Log("ex: " + ex.StackTrace);
            }

            return bRet;
        }

        public bool PackVector3(Vector3 vec3, eSyncPacketKey eKey, BinaryWriter bwPacker)
        {
            bool bRet = false;
            Byte btKey = (Byte)eKey;
            try
            {
                // The key byte plus three 4-byte floats makes 13 bytes.
                bwPacker.Write(btKey);
                bwPacker.Write(vec3.x);
                bwPacker.Write(vec3.y);
                bwPacker.Write(vec3.z);

                bRet = true;
            }
            catch (System.Exception ex)
            {
                Debug.Log("MultiplayerSyncMessagePacker:PackVector3(), failed.");
                Debug.Log("ex: " + ex.StackTrace);
            }

            return bRet;
        }

        public bool PackQuaternion(Quaternion qt, eSyncPacketKey eKey, BinaryWriter bwPacker)
        {
            bool bRet = false;
            Byte btKey = (Byte)eKey;
            try
            {
                // The key plus x, y, z, w as floats in that order, 17 bytes; ReadQuat reads them
                // in the same order.
                bwPacker.Write(btKey);
                bwPacker.Write(qt.x);
                bwPacker.Write(qt.y);
                bwPacker.Write(qt.z);
                bwPacker.Write(qt.w);

                bRet = true;
            }
            catch (System.Exception ex)
            {
                Debug.Log("MultiplayerSyncMessagePacker:PackQuaternion(), failed.");
                Debug.Log("ex: " + ex.StackTrace);
            }

            return bRet;
        }

        public bool PackCustomBytes(string szKey, byte [] btArray, BinaryWriter bwPacker)
        {
            bool bRet = false;
            try
            {
                // Layout: ObjKV, the length-prefixed key string, a 4-byte data length, the data,
                // then ObjKVEnd, which ReadObjectData checks. A null array throws, is logged and
                // gives false.
                bwPacker.Write((Byte)eSyncPacketKey.ObjKV);
                bwPacker.Write(szKey);
                int len = btArray.Length;
                bwPacker.Write(len);
                bwPacker.Write(btArray);
                bwPacker.Write((Byte)eSyncPacketKey.ObjKVEnd);

                bRet = true;
            }
            catch (System.Exception ex)
            {
                Debug.Log("MultiplayerSyncMessagePacker:PackQuaternion(), failed.");
                Debug.Log("ex: " + ex.StackTrace);
            }

            return bRet;
        }

        public bool EndPack()
        {
            bool bRet = false;
            try
            {
                // Uses the writer from StartPack, so it must follow a successful StartPack;
                // without one it logs the error and returns false.
                m_bwPacker.Write((Byte)eSyncPacketKey.PacketEnd);
                bRet = true;
            }
            catch (System.Exception ex)
            {
                Debug.Log("MultiplayerSyncMessagePacker:EndPack(), failed.");
                Debug.Log("ex: " + ex.StackTrace);
            }
            return bRet;
        }

        public byte[] GetPackedData()
        {
            byte[] bytes = null;
            try
            {
                // BinaryWriter writes straight into the MemoryStream, so ToArray holds every byte
                // packed so far; the result is null when no pack was started.
                if (m_msStream != null)
                {
                    bytes = m_msStream.ToArray();
                }
            }
            catch (System.Exception ex)
            {
                Debug.Log("MultiplayerSyncMessagePacker:GetPackedData(), failed.");
                Debug.Log("ex: " + ex.StackTrace);
            }

            // The stream and writer are closed even when copying failed, so every packet needs a
            // new StartPack.
            if (m_msStream != null)
            {
                m_msStream.Close();
                m_msStream = null;
            }
            if (m_bwPacker != null)
            {
                m_bwPacker.Close();
                m_bwPacker = null;
            }
            return bytes;
        }

        private void TrackElapsedTime(long ts, long ts2)
        {
            long diff = ts2 - ts;
            Debug.LogFormat("MultiplayerSyncMessagePacker: Pack-Unpack Time diff:{0} ms", diff);
        }

        public bool StartUnPack(byte [] btArray)
        {
            TransformData td = new TransformData();
            bool bRet    = true;
            bool bIsLoop = true;
            eSyncPacketKey eKey;
            Vector3 vec3 = new Vector3();
            var ts = MultiplayerSyncMessagePacker.GetCurrentUnixTimestampMillis();

            try
            {
                // Replaces m_msStream, so calling this between StartPack and GetPackedData drops
                // the packet being built.
                m_msStream = new MemoryStream(btArray);
                m_bwReader = new BinaryReader(m_msStream);

                while(bIsLoop)
                {
                    // Each pass reads one key byte; running out of bytes throws, and the catch
                    // below turns that into false.
                    eKey = (eSyncPacketKey)m_bwReader.ReadByte();
                    switch (eKey)
                    {
                        case eSyncPacketKey.PacketBegin:
                            {
                                // Read to keep the reader aligned with the next key.
                                byte ver = m_bwReader.ReadByte();
                                break;
                            }
                        case eSyncPacketKey.nTimestamp:
                            {
                                long ts2 = m_bwReader.ReadInt64();
                                break;
                            }
                        case eSyncPacketKey.szPlayerId:
                        case eSyncPacketKey.szObjId:
                            {
                                string exData = m_bwReader.ReadString();
                                // Both id keys carry a length-prefixed string as written by
                                // PackString.
                                this.StringDataProcess(eKey, exData);
                                break;
                            }
                        case eSyncPacketKey.PacketEnd:
                            {
                                bIsLoop = false;
                                break;
                            }
                        case eSyncPacketKey.tdCameraRig:
                        case eSyncPacketKey.tdHead:
                        case eSyncPacketKey.tdRightHand:
                        case eSyncPacketKey.tdLeftHand:
                        case eSyncPacketKey.tdGeneric:
                            {
                                // The same td is filled for every transform key, so a sub-value
                                // missing from a later transform keeps the value read for an
                                // earlier one.
                                bIsLoop = this.ReadTransformData(ref td);
                                this.TransformDataProcess(eKey, td);
                                break;
                            }
                        case eSyncPacketKey.v3Left:
                        case eSyncPacketKey.v3Right:
                        case eSyncPacketKey.v3Vec:
                            {
                                bIsLoop = this.ReadVec3(ref vec3);
                                this.Vector3Process(eKey, vec3);
                                break;
                            }
                        case eSyncPacketKey.ObjKV:
                            {
                                bIsLoop = this.ReadObjectData();
                                break;
                            }

                        // ObjBegin carries no data; it only marks where the values start.
                        case eSyncPacketKey.ObjBegin:
                            {
                                break;
                            }
                        default:
                            {
                                // An unknown key stops the loop; the result is false only when an
                                // exception reaches the catch below.
                                bIsLoop = false;
                                Debug.Log("MultiplayerSyncMessagePacker:StartUnPack(): Unknow Key: " + eKey.ToString() );
                                break;
                            }
                    }
                }

            }
            catch (System.Exception ex)
            {
                Debug.Log("MultiplayerSyncMessagePacker:StartUnPack(), failed.");
                Debug.Log("ex: " + ex.StackTrace);
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Reads sub-keys in any order until ValueEnd and stores each value found, so a missing
        /// sub-key leaves that field as it was. The result is the success of the last sub-value
        /// read.
        /// </summary>
        private bool ReadTransformData(ref TransformData tData)
        {
            bool bIsLoop = true;
            bool bRet = true;
            Vector3 vec3 = new Vector3();
            Quaternion qt = new Quaternion();

            while (bIsLoop)
            {
                // An unexpected key ends this transform after it has already been taken from the
                // stream.
                eSyncPacketKey eKey = (eSyncPacketKey)m_bwReader.ReadByte();
                switch (eKey)
                {
                    case eSyncPacketKey.v3Pos:
                        {
                            bRet = this.ReadVec3(ref vec3);
                            if (bRet)
                                tData.position = vec3;
                            break;
                        }
                    case eSyncPacketKey.v3Scale:
                        {
                            bRet = this.ReadVec3(ref vec3);
                            if (bRet)
                                tData.scale = vec3;
                            break;
                        }
                    case eSyncPacketKey.qtRotate:
                        {
                            bRet = this.ReadQuat(ref qt);
                            if (bRet)
                                tData.rotation = qt;
                            break;
                        }
                    case eSyncPacketKey.ValueEnd:
                        {
                            bIsLoop = false;
                            break;
                        }
                    default:
                        {
                            bIsLoop = false;
                            Debug.Log("MultiplayerSyncMessagePacker:ReadTransformData(): Endread:" + eKey.ToString() );
                            break;
                        }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Fails only when the stream ends before 12 bytes; the fields read so far stay set.
        /// </summary>
        private bool ReadVec3( ref Vector3 v3 )
        {
            bool bRet = false;

            try
            {
                v3.x = m_bwReader.ReadSingle();
                v3.y = m_bwReader.ReadSingle();
                v3.z = m_bwReader.ReadSingle();
                bRet = true;
            }
            catch (System.Exception ex)
            {
                Debug.Log("MultiplayerSyncMessagePacker:ReadVec3(), failed.");
                Debug.Log("ex: " + ex.StackTrace);
            }

            return bRet;
        }

        private bool ReadQuat(ref Quaternion qt)
        {
            bool bRet = false;

            try
            {
                qt.x = m_bwReader.ReadSingle();
                qt.y = m_bwReader.ReadSingle();
                qt.z = m_bwReader.ReadSingle();
                qt.w = m_bwReader.ReadSingle();
                bRet = true;
            }
            catch (System.Exception ex)
            {
                Debug.Log("MultiplayerSyncMessagePacker:ReadQuat(), failed.");
                Debug.Log("ex: " + ex.StackTrace);
            }

            return bRet;
        }

        private bool ReadObjectData()
        {
            bool bRet = false;

            try
            {
                string szKey = m_bwReader.ReadString();
                int nLen = m_bwReader.ReadInt32();
                // ReadBytes returns fewer bytes when the stream ends early, and the end-byte read
                // that follows then throws, which gives false.
                byte[] btArray = m_bwReader.ReadBytes(nLen);

                Byte btEnd = m_bwReader.ReadByte();

                // ConvertCustomData gets the data only when the closing byte matches; otherwise
                // the error is logged and false stops StartUnPack's loop.
                if (btEnd == (Byte)eSyncPacketKey.ObjKVEnd )
                {
                    this.ConvertCustomData(szKey, btArray);
                    bRet = true;
                }
                else
                {
                    Debug.LogError("MultiplayerSyncMessagePacker:ReadObjectData() unknow end key:" + btEnd.ToString());
                }

            }
            catch (System.Exception ex)
            {
                Debug.Log("MultiplayerSyncMessagePacker:ReadObjectData(), failed.");
                Debug.Log("ex: " + ex.StackTrace);
            }

            return bRet;
        }

        protected void CopyTransform(TransformData target, TransformData src)
        {
            target.position = src.position;
            target.rotation = src.rotation;
            target.scale = src.scale;

        }
    }
}
