/*
 * Drives a LanneVoController on an AvatarRig through its pose states, frame by frame with
 * UnityHost and without starting the program: the avatar appears, is calibrated, sits with a
 * chair, sits idle holding its head, stands, and falls into standing idle once the headset is
 * lost. Reset at the start and in finally keeps scene objects and the real-time setting from
 * reaching other tests.
 */
using LanneVo;
using UnityEngine;
using Xunit;

namespace VRMeeting.Tests.Avatar
{
    public class AvatarDriveTests
    {
        [Fact]
        public void DriveAvatar_InitializeCalibrateAndSitStandIdleThroughThePoseModifier()
        {
            UnityHost.Reset();
            var chair = UnityHost.NewPrefab("Chair");
            // The chair prefab the pose modifier instantiates when sitting; its "(Clone)" is what
            // must be gone after standing.
            LanneVoManager.instance.ChairPrefab = chair;
            LanneVoManager.instance.IsEnableSittingPose = false;
            var rig = new AvatarRig(isLocal: true);
            rig.Controller.CalibrationType = CalibrationType.UniformScale;
            rig.Activate();

            // Start runs Initialize; the avatar appears after its delay.
            Assert.True(UnityHost.RunUntil(() => rig.Controller.IsAvatarAppeared, 300));
            Assert.Equal(AvatarPoseState.FreeState, rig.Controller.AvatarPoseState);

            // Calibration scales the avatar so its eyes are at the user's height less the male skeleton's 0.15 m.
            rig.Controller.CalibrateAvatar(1.9f);
            // Eye height 1.9 − 0.15 = 1.75 m; the rig's eyes sit at 1.7 m, so the expected scale
            // is 1.75 / 1.7 ≈ 1.029.
            Assert.Equal(1.75f / 1.7f, rig.Root.transform.localScale.y, 3);

            // Sitting brings the chair; sitting idle (no input) keeps it and holds the head where it was.
            rig.Controller.AvatarPoseState = AvatarPoseState.SitState;
            UnityHost.Run(2);
            Assert.Equal(AvatarPoseState.SitState, rig.Controller.AvatarPoseState);
            Assert.NotNull(rig.Controller.GetComponent<LanneVoPoseModifier>().ChairContainer.ChairObj);
            Assert.Equal("Base Layer.SitDefault", rig.Controller.Animator.currentStateName);

            rig.Controller.AvatarPoseState = AvatarPoseState.SitIdleState;
            UnityHost.Run(2);
            // Moves the headset from 1.7 to 2.7 m; in sit idle the final head must stay at 1.7.
            rig.Hmd.position += Vector3.up;
            UnityHost.Run(2);
            Assert.Equal(AvatarPoseState.SitIdleState, rig.Controller.AvatarPoseState);
            Assert.Equal(1.7f, rig.Controller.FinalHmd.position.y, 3);

            // Standing: the chair goes, the avatar follows the headset again.
            rig.Controller.AvatarPoseState = AvatarPoseState.FreeState;
            UnityHost.Run(2);
            Assert.Null(GameObject.Find("Chair(Clone)"));
            // Standing again, the final head follows the headset, now at 2.7 m.
            Assert.Equal(2.7f, rig.Controller.FinalHmd.position.y, 3);

            // A headset that stops being tracked for 3 s turns the free pose into standing idle.
            rig.Hmd.gameObject.SetActive(false);
            // Real time, so the 3 s of untracked headset can actually pass; finally switches it
            // back.
            UnityHost.RealTime = true;
            try
            {
                Assert.True(UnityHost.RunUntil(() => rig.Controller.AvatarPoseState == AvatarPoseState.StandIdleState, 400));
            }
            finally
            {
                UnityHost.RealTime = false;
                UnityHost.Reset();
            }
        }
    }
}
