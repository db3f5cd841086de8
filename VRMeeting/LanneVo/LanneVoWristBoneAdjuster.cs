/*
 * When initialized, hooks each IK hand's parent bone so that after every solve it takes half of
 * the hand's local rotation, while the hand keeps its solved world rotation.
 */
using UnityEngine;

namespace LanneVo
{
    /// <summary>For avatars of other users: spreads the hand's twist over the wrist bone after each IK solve.</summary>
    public class LanneVoWristBoneAdjuster : MonoBehaviour
    {
        private const float TwistShare = 0.5f;

        public void Initialize(LanneVoController avatarController)
        {
            var ik = avatarController.LanneVoIK;
            Adjust(ik, ik.references.leftHand);
            Adjust(ik, ik.references.rightHand);
        }

        private static void Adjust(LanneVoIK ik, Transform hand)
        {
            if (hand == null || hand.parent == null)
            {
                return;
            }
            Transform wrist = hand.parent;
            // Captured once at hook time and used as the base of every later blend.
            Quaternion wristDefault = wrist.localRotation;
            ik.solver.OnPostUpdate += () =>
            {
                // Turning the wrist would carry the hand with it, so the hand's world rotation is
                // saved here and restored after; TwistShare 0.5 turns the wrist halfway from rest
                // toward rest times the hand's local rotation.
                Quaternion handWorld = hand.rotation;
                wrist.localRotation = Quaternion.Slerp(wristDefault, wristDefault * hand.localRotation, TwistShare);
                hand.rotation = handWorld;
            };
        }
    }
}
