using System;
using UnityEngine;

namespace LanneVo
{
    public class NoInputTransformDetector : InputTransformAbnormalDetector
    {
        private long noInputDataTimeStamp;

        public NoInputTransformDetector()
        {
            noInputDataTimeStamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        public override bool AbnormalDetected(LanneVoController avatarController)
        {
            long timeStamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            if (NoInputTransformDetected(avatarController))
            {
                if (timeStamp - noInputDataTimeStamp > TimeOutThreshold)
                {
                    return true;
                }
            }
            else
            {
                noInputDataTimeStamp = timeStamp;
            }
            return false;
        }

        private bool NoInputTransformDetected(LanneVoController avatarController)
        {
            switch (avatarController.HandMode)
            {
                case HandMode.Right:
                    return IsNoInputTransform(avatarController.HmdInputTransformData) ||
                           IsNoInputTransform(avatarController.RightControllerInputTransformData);
                case HandMode.Left:
                    return IsNoInputTransform(avatarController.HmdInputTransformData) ||
                           IsNoInputTransform(avatarController.LeftControllerInputTransformData);
                case HandMode.Both:
                default:
                    return IsNoInputTransform(avatarController.HmdInputTransformData) ||
                           IsNoInputTransform(avatarController.RightControllerInputTransformData) ||
                           IsNoInputTransform(avatarController.LeftControllerInputTransformData);
            }
        }
    }
}
