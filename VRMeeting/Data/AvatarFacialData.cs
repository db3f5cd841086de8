/*
 * Packs and unpacks a player's gaze directions and eye and lip shape weights as one byte array for
 * the network. Both vectors go first as three floats each, then each dictionary as an int count
 * followed by int key and float weight pairs. UnPack must read in exactly the order PackData
 * writes, or every later value is misread.
 */
using System.Collections.Generic;
using System.IO;
using CommonComponent.Multiplayer;
using UnityEngine;
using ViveSR.anipal.Eye;
using ViveSR.anipal.Lip;

namespace VRMeeting.Data
{
    /// <summary>
    /// The player's face sent with the transform sync: where each eye looks and the eye and lip shape weights.
    /// </summary>
    public class AvatarFacialData : IPackObject
    {
        public Vector3 leftEyeGazeDirection;
        public Vector3 rightEyeGazeDirection;
        public Dictionary<EyeShape_v2, float> eyeWeightings = new Dictionary<EyeShape_v2, float>();
        public Dictionary<LipShape_v2, float> lipWeightings = new Dictionary<LipShape_v2, float>();

        public byte[] PackData()
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                AvatarHandPoseData.WriteVector3(writer, leftEyeGazeDirection);
                AvatarHandPoseData.WriteVector3(writer, rightEyeGazeDirection);
                // A null dictionary is written as count 0, so the reader sees it as empty rather
                // than failing.
                writer.Write(eyeWeightings == null ? 0 : eyeWeightings.Count);
                if (eyeWeightings != null)
                {
                    // Each entry takes 8 bytes: two eye weights and no lip weights give 12 + 12 +
                    // 4 + 16 + 4 = 48 bytes in all.
                    foreach (KeyValuePair<EyeShape_v2, float> weighting in eyeWeightings)
                    {
                        writer.Write((int)weighting.Key);
                        writer.Write(weighting.Value);
                    }
                }
                writer.Write(lipWeightings == null ? 0 : lipWeightings.Count);
                if (lipWeightings != null)
                {
                    foreach (KeyValuePair<LipShape_v2, float> weighting in lipWeightings)
                    {
                        writer.Write((int)weighting.Key);
                        writer.Write(weighting.Value);
                    }
                }
                // Flushed before ToArray so every written byte is in the stream.
                writer.Flush();
                return stream.ToArray();
            }
        }

        public void UnPack(byte[] btArray)
        {
            using (BinaryReader reader = new BinaryReader(new MemoryStream(btArray)))
            {
                leftEyeGazeDirection = AvatarHandPoseData.ReadVector3(reader);
                rightEyeGazeDirection = AvatarHandPoseData.ReadVector3(reader);
                // Fresh dictionaries replace the old ones, so weights absent from this packet do
                // not linger; a key read twice keeps its later weight.
                eyeWeightings = new Dictionary<EyeShape_v2, float>();
                int eyeCount = reader.ReadInt32();
                for (int i = 0; i < eyeCount; i++)
                {
                    eyeWeightings[(EyeShape_v2)reader.ReadInt32()] = reader.ReadSingle();
                }
                lipWeightings = new Dictionary<LipShape_v2, float>();
                int lipCount = reader.ReadInt32();
                for (int i = 0; i < lipCount; i++)
                {
                    lipWeightings[(LipShape_v2)reader.ReadInt32()] = reader.ReadSingle();
                }
            }
        }
    }
}
