/*
 * Event carrying the drawn line as one data string rather than a line object.
 */
namespace VRMeeting.Events.Draw3D
{
    /// <summary>Another player drew a 3D line.</summary>
    public class DrawingLineDataEvent
    {
        public readonly string lineData;

        public DrawingLineDataEvent(string lineData)
        {
            this.lineData = lineData;
        }
    }
}
