/*
 * Base for checks that decide an avatar's tracked inputs are missing or stale; subclasses
 * implement AbnormalDetected and share the missing-input test and the 3000 ms timeout.
 */
namespace LanneVo
{
    /// <summary>Finds an avatar's tracked inputs missing or stale, for the state modifier to fall back to idle poses.</summary>
    public abstract class InputTransformAbnormalDetector
    {
        /// <summary>Milliseconds an input may be missing or silent before it counts as abnormal.</summary>
        protected const long TimeOutThreshold = 3000;

        public abstract bool AbnormalDetected(LanneVoController avatarController);

        /// <summary>An input is missing when it has no object or its object is inactive (the device is not tracked).</summary>
        protected bool IsNoInputTransform(InputTransformData inputTransformData)
        {
            // Unity's overloaded == also counts a destroyed component as null here.
            return inputTransformData == null || !inputTransformData.gameObject.activeInHierarchy;
        }
    }
}
