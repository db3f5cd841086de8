/*
 * Messages for working with placed models: registering and unregistering an object, starting and
 * stopping interaction, setting its mode, resetting parts of its transform, locking its idle timer
 * and reporting a control status change by model id. Most of them carry the target GameObject in a
 * readonly field. The registration flags and the unregister id stay writable.
 */
using UnityEngine;

namespace VRMeeting.Events.ModelInteraction
{
    public class LockInteractionIdleTimerEvent
    {
        public readonly GameObject targetObject;
        public readonly bool lockTimer;

        public LockInteractionIdleTimerEvent(GameObject obj, bool lockTimer)
        {
            targetObject = obj;
            this.lockTimer = lockTimer;
        }
    }

    public class ModelRequestControlStatusChangedEvent
    {
        public readonly long modelId;

        public ModelRequestControlStatusChangedEvent(long inModelId)
        {
            modelId = inModelId;
        }
    }

    public class RegisterGeneralModelInteractionEvent
    {
        public readonly GameObject targetObject;

        /// <summary>
        /// isOriginalModel and scaleFactor are public and writable, unlike targetObject, so a
        /// handler can change them after the event is built.
        /// </summary>
        public bool isOriginalModel;
        public float scaleFactor;

        public RegisterGeneralModelInteractionEvent(
            GameObject targetObj,
            bool isOriginalModel,
            float scaleFactor)
        {
            targetObject = targetObj;
            this.isOriginalModel = isOriginalModel;
            this.scaleFactor = scaleFactor;
        }
    }

    public class ResetModelEvent
    {   
        public readonly string modelControlOwner;
        public readonly GameObject targetObject;

        /// <summary>
        /// Each reset flag is independent, so any mix of position, rotation and scale can be
        /// requested in one event.
        /// </summary>
        public readonly bool resetPosition;
        public readonly bool resetRotation;
        public readonly bool resetScaling;

        public ResetModelEvent(string modelControlOwner, GameObject targetObj, bool resetPosition, bool resetRotation, bool resetScaling)
        {
            this.modelControlOwner = modelControlOwner;
            targetObject = targetObj;
            this.resetPosition = resetPosition;
            this.resetRotation = resetRotation;
            this.resetScaling = resetScaling;
        }
    }
    
    public class SetGeneralModelInteractionModeEvent
    {
        public readonly GameObject targetObject;

        /// <summary>
        /// global:: is required because inside VRMeeting.Events.ModelInteraction the bare name
        /// ModelInteraction would bind to this namespace instead of the outer one that holds
        /// GeneralInteractionMode.
        /// </summary>
        public readonly global::ModelInteraction.GeneralInteractionMode generalInteractionMode;

        public SetGeneralModelInteractionModeEvent(GameObject obj, global::ModelInteraction.GeneralInteractionMode mode)
        {
            targetObject = obj;
            generalInteractionMode = mode;
        }
    }

    public class StartModelInteractionEvent
    {
        public readonly GameObject interactionObject;

        public StartModelInteractionEvent(GameObject obj)
        {
            interactionObject = obj;
        }
    }

    public class StopModelInteractionEvent
    {
        public readonly GameObject interactionObject;

        public StopModelInteractionEvent(GameObject obj)
        {
            interactionObject = obj;
        }
    }

    public class UnregisterGeneralModelInteractionEvent
    {
        public string instanceId;

        /// <summary>
        /// A bare null literal does not compile here, since it fits both the string and the
        /// GameObject overloads.
        /// </summary>
        public UnregisterGeneralModelInteractionEvent(string id)
        {
            instanceId = id;
        }

        /// <summary>
        /// Turns the object's Unity instance id into its decimal string, so -1234 becomes "-1234",
        /// matching what a caller holding only the id string passes; a null object throws here.
        /// </summary>
        public UnregisterGeneralModelInteractionEvent(GameObject obj)
        {
            instanceId = obj.GetInstanceID().ToString();
        }
    } 
}
