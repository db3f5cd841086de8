/*
 * Tells listeners whether the right controller's ray now rests on the portal preview.
 */
namespace VRMeeting.Altatro.Events
{
    public class AltatroRightHandPointToPortalPreviewEvent
    {
        public readonly bool isPoint;

        public AltatroRightHandPointToPortalPreviewEvent(bool isPoint)
        {
            this.isPoint = isPoint;
        }
    }
}
