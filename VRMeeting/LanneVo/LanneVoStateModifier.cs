using UnityEngine;

namespace LanneVo
{
    public class LanneVoStateModifier : MonoBehaviour
    {
        private AvatarPoseState? stateToChange;
        private AvatarPoseState? currentAvatarState;
        private LanneVoController avatarController;
        private LanneVoPoseModifier poseModifier;

        private InputTransformAbnormalDetector noInputTransformDetector =
            new NoInputTransformDetector();
        private InputTransformAbnormalDetector inputTransformTimeoutDetector =
            new InputTransformTimeoutDetector();

        public AvatarPoseState StateToChange
        {
            set
            {
                stateToChange = value;
            }
        }
        public LanneVoController AvatarController { set { avatarController = value; } }
        public LanneVoPoseModifier PoseModifier { set { poseModifier = value; } }

        void OnDestroy()
        {
            if (noInputTransformDetector != null)
            {
                noInputTransformDetector = null;
            }

            if (inputTransformTimeoutDetector != null)
            {
                inputTransformTimeoutDetector = null;
            }
        }

        private bool PoseAbnormalDetected()
        {
            bool isNoInputTrans = noInputTransformDetector.AbnormalDetected(avatarController);
            bool isTimeoutTrans = inputTransformTimeoutDetector.AbnormalDetected(avatarController);
            return isNoInputTrans || isTimeoutTrans;
        }

        private void Update()
        {
            if (!stateToChange.HasValue)
            {
                return;
            }

            AvatarPoseState? modifyState = stateToChange;
            if (stateToChange == AvatarPoseState.FreeState ||
                stateToChange == AvatarPoseState.LeftHandFreezeState)
            {
                if (PoseAbnormalDetected())
                {
                    modifyState = AvatarPoseState.StandIdleState;
                }
            }
            else if (stateToChange == AvatarPoseState.SitState)
            {
                if (PoseAbnormalDetected())
                {
                    modifyState = AvatarPoseState.SitIdleState;
                }
            }
            else
            {
                modifyState = stateToChange;
            }

            if (modifyState != currentAvatarState)
            {
                Debug.Log("[LanneVoStateModifier::Update] Change state: " + modifyState);
                poseModifier.SetState(modifyState.Value);
                currentAvatarState = modifyState;
            }
        }
    }
}
