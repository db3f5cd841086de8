/*
 * Keeps three scene transforms, grouped under one root object made per avatar, at the head and
 * hand targets. Update computes them from the avatar's final HMD and controller transforms plus
 * the offsets in the avatar data. OnPostUpdate listeners run only after all three are placed.
 * Deinitialize destroys the root, and the three children go with it.
 */
using System;
using UnityEngine;

namespace LanneVo
{
    /// <summary>
    /// Maps the final head and controller poses onto where the avatar's head and hand bones must be: the head at the
    /// HMD plus the head-to-HMD offset, each hand at its controller plus the hand-to-anchor offset.
    /// </summary>
    public class LimbsMapping
    {
        private readonly LanneVoController avatarController;
        private readonly GameObject root;

        public Transform MappedHead { get; }
        public Transform MappedLeftHand { get; }
        public Transform MappedRightHand { get; }
        public Action OnPostUpdate { get; set; }

        public LimbsMapping(LanneVoController avatarController)
        {
            this.avatarController = avatarController;
            // The root is a new top-level object and is not parented to the avatar, so only
            // Deinitialize removes it.
            root = new GameObject(avatarController.name + " Limbs Mapping");
            MappedHead = CreateTransform("Mapped Head");
            MappedLeftHand = CreateTransform("Mapped Left Hand");
            MappedRightHand = CreateTransform("Mapped Right Hand");
        }

        private Transform CreateTransform(string name)
        {
            Transform t = new GameObject(name).transform;
            t.parent = root.transform;
            return t;
        }

        public void Update()
        {
            var data = avatarController.AvatarData;
            Transform hmd = avatarController.FinalHmd;
            // TransformPoint applies the offset in the HMD's local space, so it turns with the
            // head, and the rotation offset is multiplied on the right, in HMD axes; e.g. an
            // offset of (0, 0, -0.1) lies 0.1 units behind the HMD along its own forward axis.
            MappedHead.SetPositionAndRotation(hmd.TransformPoint(data.HeadToHmdPosition), hmd.rotation * data.HeadToHmdRotation);
            Transform left = avatarController.FinalLeftController;
            MappedLeftHand.SetPositionAndRotation(left.TransformPoint(data.LeftHandToAnchorPosition), left.rotation * data.LeftHandToAnchorRotation);
            Transform right = avatarController.FinalRightController;
            MappedRightHand.SetPositionAndRotation(right.TransformPoint(data.RightHandToAnchorPosition), right.rotation * data.RightHandToAnchorRotation);
            // Invoked after all three targets are set, so listeners read head and hands from the
            // same update.
            OnPostUpdate?.Invoke();
        }

        public void Deinitialize()
        {
            if (root != null)
            {
                UnityEngine.Object.Destroy(root);
            }
        }
    }
}
