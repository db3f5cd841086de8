/*
 * Builds a remote AvatarRig, gives it a looping one-second audio clip as the lip sync voice, and
 * stubs the eye tracker callbacks with a fixed blink weight and gaze. After the avatar appears,
 * the test reads the head mesh's blend shapes and the left eye bone to check that voice moves the
 * mouth, that stopping it rests the mouth, and that the tracker's data drives the eyes.
 */
using System.Collections.Generic;
using LanneVo;
using UnityEngine;
using ViveSR.anipal.Eye;
using Xunit;

namespace VRMeeting.Tests.Avatar
{
    public class AvatarFaceTests
    {
        [Fact]
        public void LipSyncAndEyeTracking_VoiceMovesTheMouthAndTheTrackerDrivesTheEyes()
        {
            UnityHost.Reset();
            var rig = new AvatarRig(isLocal: false);
            var voice = rig.Root.AddComponent<AudioSource>();
            // 48000 samples at 48000 Hz, one channel: one second, looped.
            voice.clip = AudioClip.Create("voice", 48000, 1, 48000, false);
            voice.loop = true;
            rig.Controller.LipSyncAudioSource = voice;
            rig.Controller.LipSyncType = LipSyncType.SalsaLipSyncV2;
            rig.Controller.EyeTrackingType = EyeTrackingType.SRanipal;
            // The tracker always reports itself available.
            rig.Controller.isEyeTrackingAvailableCallback = () => true;
            rig.Controller.getEyeDataFromDeviceCallback = (ref Dictionary<EyeShape_v2, float> weights, ref Vector3 gaze) =>
            {
                // A weight of 0.5 shows as 50 on the blend shape, whose frame weight is 100.
                weights[EyeShape_v2.Eye_Left_Blink] = 0.5f;
                gaze = Vector3.right;
            };
            rig.Activate();
            try
            {
                Assert.True(UnityHost.RunUntil(() => rig.Controller.IsAvatarAppeared, 300));

                // The voice plays at once (SALSA's audio source); while it plays the open mouth shows, after it the mouth rests.
                UnityHost.Run(2);
                Assert.Equal(8.6f, rig.BlendShape("FacialExpression.Detect_Mouth_Upper_Overturn"), 1);
                Assert.Equal(72f, rig.BlendShape("FacialExpression.Detect_Jaw_Open"), 1); // the open mouth's jaw, at its own maximum
                voice.Stop();
                UnityHost.Run(2);
                Assert.Equal(0f, rig.BlendShape("FacialExpression.Detect_Mouth_Upper_Overturn"));

                // The eye tracker's weights and gaze reach the eyes; SALSA adds no blink of its own meanwhile.
                Assert.Equal(50f, rig.BlendShape("Eye_Left_Blink"), 1);
                Assert.Equal(Vector3.right, rig.Controller.LeftEyeGazeDirection);
                // The left eye bone turned toward Vector3.right takes its forward axis to x = 1.
                Assert.Equal(1f, (rig.Controller.Animator.GetBoneTransform(HumanBodyBones.LeftEye).localRotation * Vector3.forward).x, 3);
                Assert.Equal(0f, rig.BlendShape("FacialExpression.Detect_Blink"));

            }
            finally
            {
                // Reset in finally, so a failed assertion leaves no objects behind for other
                // tests.
                UnityHost.Reset();
            }
        }
    }
}
