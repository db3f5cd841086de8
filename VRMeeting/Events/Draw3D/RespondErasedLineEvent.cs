/*
 * Event carrying the erased line ids packed into one string, not as a list.
 */
namespace VRMeeting.Events.Draw3D
{
    /// <summary>The lines another player erased locally.</summary>
    public class RespondErasedLineEvent
    {
        public readonly string lineIds;

        public RespondErasedLineEvent(string lineIds)
        {
            this.lineIds = lineIds;
        }
    }
}
