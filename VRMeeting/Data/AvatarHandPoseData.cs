/*
 * Serializes a hand pose as fourteen little-endian floats: palm position, palm rotation, ray
 * position, ray rotation. PackData and UnPack walk the fields in the same order; the vector
 * helpers are also used by AvatarFacialData, so changing them changes its layout too.
 */
using System.IO;
using CommonComponent.Multiplayer;
using UnityEngine;

namespace VRMeeting.Data
{
    /// <summary>
    /// A tracked hand's pose sent with the player's transform sync: the palm and the hand ray, each a position and a rotation.
    /// </summary>
    public class AvatarHandPoseData : IPackObject
    {
        public Vector3 palmPosition;
        /// <summary>
        /// Rotations default to identity so an unset pose is not the all-zero quaternion, which is
        /// no valid rotation.
        /// </summary>
        public Quaternion palmRotation = Quaternion.identity;
        public Vector3 handRayPosition;
        public Quaternion handRayRotation = Quaternion.identity;

        /// <summary>
        /// Always 56 bytes: 3 + 4 + 3 + 4 floats of 4 bytes each.
        /// </summary>
        public byte[] PackData()
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                WriteVector3(writer, palmPosition);
                WriteQuaternion(writer, palmRotation);
                WriteVector3(writer, handRayPosition);
                WriteQuaternion(writer, handRayRotation);
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// A shorter array makes the reader throw at the end of the stream.
        /// </summary>
        public void UnPack(byte[] btArray)
        {
            using (BinaryReader reader = new BinaryReader(new MemoryStream(btArray)))
            {
                palmPosition = ReadVector3(reader);
                palmRotation = ReadQuaternion(reader);
                handRayPosition = ReadVector3(reader);
                handRayRotation = ReadQuaternion(reader);
            }
        }

        internal static void WriteVector3(BinaryWriter writer, Vector3 v)
        {
            writer.Write(v.x);
            writer.Write(v.y);
            writer.Write(v.z);
        }

        internal static Vector3 ReadVector3(BinaryReader reader)
        {
            return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        }

        /// <summary>
        /// Components go in x, y, z, w order, the same order the Quaternion constructor in
        /// ReadQuaternion takes them.
        /// </summary>
        private static void WriteQuaternion(BinaryWriter writer, Quaternion q)
        {
            writer.Write(q.x);
            writer.Write(q.y);
            writer.Write(q.z);
            writer.Write(q.w);
        }

        private static Quaternion ReadQuaternion(BinaryReader reader)
        {
            return new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        }
    }
}
