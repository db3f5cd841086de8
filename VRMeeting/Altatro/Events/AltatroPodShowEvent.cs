/*
 * Immutable payload for the pod bus event. AltatroPortalDevice rebuilds the pod at podPositioner
 * when isShow is true, placing it in front of the HMD if podPositioner is null, and only hides the
 * pod when isShow is false.
 */
using VRMeeting.Altatro.UI;

namespace VRMeeting.Altatro.Events
{
    /// <summary>
    /// Shows the Altatro pod again (at its spot) or hides it.
    /// </summary>
    public class AltatroPodShowEvent
    {
        public readonly bool isShow;
        public readonly AltatroPodPositioner podPositioner;
        public readonly int orientationType;

        public AltatroPodShowEvent(bool isShow, AltatroPodPositioner podPositioner, int orientationType)
        {
            this.isShow = isShow;
            this.podPositioner = podPositioner;
            this.orientationType = orientationType;
        }
    }
}
