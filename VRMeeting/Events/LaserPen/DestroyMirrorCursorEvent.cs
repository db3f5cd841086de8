/*
 * Identifies a mirror cursor by laser pen instance id; the field stays writable after
 * construction.
 */
namespace VRMeeting.Events.LaserPen
{
    public class DestroyMirrorCursorEvent
    {
        public int laserPenInstanceId;

        public DestroyMirrorCursorEvent(int laserPenInstanceId)
        {
            this.laserPenInstanceId = laserPenInstanceId;
        }
    }
}
