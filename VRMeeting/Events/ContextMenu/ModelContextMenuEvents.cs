/*
 * Three message classes, each holding one model GameObject fixed at construction by a readonly
 * field; the class type alone tells a listener whether the context menu was toggled, opened or
 * closed.
 */
using UnityEngine;

namespace VRMeeting.Events.ContextMenu
{
    public class ModelContextMenuClosedEvent
    {
        public readonly GameObject model;

        public ModelContextMenuClosedEvent(GameObject model)
        {
            this.model = model;
        }
    }

    public class ModelContextMenuOpenedEvent
    {
        public readonly GameObject model;

        public ModelContextMenuOpenedEvent(GameObject model)
        {
            this.model = model;
        }
    }

    public class ToggleModelContextMenuEvent
    {
        public readonly GameObject model;

        public ToggleModelContextMenuEvent(GameObject model)
        {
            this.model = model;
        }
    }
}
