/*
 * Describes a laser pen hit on a viewer content window: the hit flag, the hit transform, the
 * cursor object, the pen id, the user name and the color.
 */
using UnityEngine;

namespace VRMeeting.Events.LaserPen
{
    public class ViewerContentWindowLaserPenCursorEvent
    {
        public bool isHit;
        public Transform hitTargetTrans;
        public GameObject cursorObject;
        public LaserPenColor cursorColor;

        public int laserPenInstanceId;
        public string userName;

        /// <summary>
        /// Only the first three arguments are required; the id defaults to -1, the name to empty
        /// and the color to Orange, and every field stays writable.
        /// </summary>
        public ViewerContentWindowLaserPenCursorEvent(bool isHit, Transform hitTargetTrans, GameObject cursorObject, int laserPenInstanceId = -1, string userName = "", LaserPenColor cursorColor = LaserPenColor.Orange)
        {
            this.isHit = isHit;
            this.hitTargetTrans = hitTargetTrans;
            this.cursorObject = cursorObject;
            this.laserPenInstanceId = laserPenInstanceId;
            this.userName = userName;
            this.cursorColor = cursorColor;
        }
    }
}
