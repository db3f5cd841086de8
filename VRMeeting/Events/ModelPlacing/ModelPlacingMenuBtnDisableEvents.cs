/*
 * Placement messages keyed by hand: BeginPlaceModel also carries the file data to place,
 * EndPlaceModel ends it, and two more report the placing menu becoming enabled or disabled for a
 * hand.
 */
using VRMeeting.Events.UI;
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Events.ModelPlacing
{
    public class BeginPlaceModelEvent
    {
        public readonly FileOpUiEvents.SingleFileData fileData;
        public readonly Hand handId;

        /// <summary>
        /// The hand comes first in the argument list even though fileData is declared first; Hand
        /// resolves through the CommonComponent using.
        /// </summary>
        public BeginPlaceModelEvent(Hand handId, FileOpUiEvents.SingleFileData fileData)
        {
            this.handId = handId;
            this.fileData = fileData;
        }
    }

    public class EndPlaceModelEvent
    {
        public readonly Hand handId;

        public EndPlaceModelEvent(Hand handId)
        {
            this.handId = handId;
        }
    }

    public class ModelPlacingMenuDisabledEvent
    {
        public readonly Hand handId;

        public ModelPlacingMenuDisabledEvent(Hand handId)
        {
            this.handId = handId;
        }
    }

    public class ModelPlacingMenuEnabledEvent
    {
        public readonly Hand handId;

        public ModelPlacingMenuEnabledEvent(Hand handId)
        {
            this.handId = handId;
        }
    }
}
