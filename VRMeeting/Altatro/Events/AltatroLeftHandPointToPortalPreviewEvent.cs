/*
 * Tells listeners whether the left controller's ray now rests on the portal preview.
 */
namespace VRMeeting.Altatro.Events
{
    public class AltatroLeftHandPointToPortalPreviewEvent
    {
        public readonly bool isPoint;

        public AltatroLeftHandPointToPortalPreviewEvent(bool isPoint)
        {
            this.isPoint = isPoint;
        }
    }
}
