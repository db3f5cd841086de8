/*
 * Describes one laser pen hit for a mirror cursor: the hit flag, the hit object and the texture
 * coordinate, plus the pen id, user name and display group.
 */
using UnityEngine;

namespace VRMeeting.Events.LaserPen
{
    public class MirrorLaserPenCursorEvent
    {
        public bool isHit;
        public GameObject hitTarget;
        public Vector2 texcoord;

        public int laserPenInstanceId;
        public string userName;
        public MirrorCursorDisplayGroup.DisplayGroupTag mirrorCursorGroup;

        /// <summary>
        /// Only the first three arguments are required; the others default to id -1, an empty name
        /// and the BigScreen group, and every field stays writable.
        /// </summary>
        public MirrorLaserPenCursorEvent(bool isHit, GameObject hitTarget, Vector2 texcoord,int laserPenInstanceId = -1, string userName = "", MirrorCursorDisplayGroup.DisplayGroupTag mirrorCursorGroup = MirrorCursorDisplayGroup.DisplayGroupTag.BigScreen)
        {
            this.isHit = isHit;
            this.hitTarget = hitTarget;
            this.texcoord = texcoord;

            this.laserPenInstanceId = laserPenInstanceId;
            this.userName = userName;
            this.mirrorCursorGroup = mirrorCursorGroup;
        }
    }
}
