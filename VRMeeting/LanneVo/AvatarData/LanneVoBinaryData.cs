/*
 * Pairs a downloaded payload with the update time it belongs to, both as public fields.
 */
using UnityEngine;

namespace LanneVo.AvatarData
{
    public class LanneVoBinaryData
    {
        public long updateTime;
        public byte[] binaryData;

        public LanneVoBinaryData(long updateTime, byte[] binaryData)
        {
            this.updateTime = updateTime;
            this.binaryData = binaryData;
        }
    }
}
