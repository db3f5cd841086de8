/*
 * Pairs a model GameObject with one float scale; readonly fixes which object and which value the
 * event holds, though the GameObject itself can still change.
 */
using UnityEngine;

namespace VRMeeting.Events.ModelInteraction
{
    // A model's scale changed (ModelControl raises it; the model context menu shows the new ratio).
    public class ModelScaleChangedEvent
    {
        public readonly GameObject model;
        public readonly float scale;

        public ModelScaleChangedEvent(GameObject model, float scale)
        {
            this.model = model;
            this.scale = scale;
        }
    }
}
