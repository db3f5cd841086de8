/*
 * Reports an avatar's inputs as stale when their last timestamp is over 3000 ms old, honouring the
 * hand mode.
 */
using System;

namespace LanneVo
{
    /// <summary>With input timestamps on, an input whose last pose is older than the threshold is abnormal.</summary>
    public class InputTransformTimeoutDetector : InputTransformAbnormalDetector
    {
        public override bool AbnormalDetected(LanneVoController avatarController)
        {
            if (!avatarController.IsEnableInputTimestampDetection)
            {
                return false;
            }
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            // Left mode skips the right controller and Right mode skips the left; Both checks all
            // three inputs.
            return IsStale(avatarController.HmdInputTransformData, now)
                || (avatarController.HandMode != HandMode.Left && IsStale(avatarController.RightControllerInputTransformData, now))
                || (avatarController.HandMode != HandMode.Right && IsStale(avatarController.LeftControllerInputTransformData, now));
        }

        private static bool IsStale(InputTransformData data, long now)
        {
            // A null input never counts as stale. Example: now 10000, Timestamp 6500 gives 3500 >
            // 3000, stale; an unset Timestamp of 0 is stale at once.
            return data != null && now - data.Timestamp > TimeOutThreshold;
        }
    }
}
