/*
 * Builds in code the avatar a prefab would hold: a chain of bones named like the humanoid bones, a
 * head mesh carrying only the named facial blend shapes, and the Animator, AvatarBase and
 * LanneVoController. The headset and controller objects stand apart from the avatar, so tests move
 * them as tracking input. The root stays inactive while the components are added and wired, and
 * Activate switches it on, so LanneVoController's start-up runs only once everything is in place.
 * BlendShape reads back weights by name on the 0–100 scale of the mesh's frames.
 */
using LanneVo;
using LanneVo.AvatarCreator;
using UnityEngine;

namespace VRMeeting.Tests.Avatar
{
    /// <summary>An avatar as its prefab holds it: a humanoid skeleton (bones named as the humanoid bones), a head mesh
    /// with the facial blend shapes, the Animator, AvatarBase and LanneVoController wired to a headset and two controllers.</summary>
    internal sealed class AvatarRig
    {
        public readonly GameObject Root;
        public readonly LanneVoController Controller;
        /// <summary>
        /// Tracking objects live outside Root, so moving them is input and does not move the avatar
        /// itself.
        /// </summary>
        public readonly Transform Hmd;
        public readonly Transform LeftController;
        public readonly Transform RightController;
        public readonly SkinnedMeshRenderer Head;

        public AvatarRig(bool isLocal)
        {
            Root = new GameObject("Avatar");
            // Components on an inactive object do not start, so the controller waits until
            // Activate.
            Root.SetActive(false);
            // Hips 1.0, Spine 1.1, Chest 1.25, UpperChest 1.4, Neck 1.5, Head 1.6, and eyes 0.1
            // higher at 1.7, the same height as Hmd.
            Transform hips = Bone("Hips", Root.transform, 0f, 1f, 0f);
            Transform chest = Bone("Chest", Bone("Spine", hips, 0f, 0.1f, 0f), 0f, 0.15f, 0f);
            Transform neck = Bone("Neck", Bone("UpperChest", chest, 0f, 0.15f, 0f), 0f, 0.1f, 0f);
            Transform head = Bone("Head", neck, 0f, 0.1f, 0f);
            Bone("LeftEye", head, -0.03f, 0.1f, 0.08f);
            Bone("RightEye", head, 0.03f, 0.1f, 0.08f);
            foreach (var side in new[] { "Left", "Right" })
            {
                // x mirrors the left side's offsets onto the right.
                float x = side == "Left" ? -1f : 1f;
                Transform upperLeg = Bone(side + "UpperLeg", hips, 0.1f * x, -0.05f, 0f);
                Transform foot = Bone(side + "Foot", Bone(side + "LowerLeg", upperLeg, 0f, -0.45f, 0f), 0f, -0.42f, 0f);
                Bone(side + "Toes", foot, 0f, -0.05f, 0.12f);
                Transform upperArm = Bone(side + "UpperArm", Bone(side + "Shoulder", chest, 0.05f * x, 0.2f, 0f), 0.12f * x, 0f, 0f);
                Transform lowerArm = Bone(side + "LowerArm", upperArm, 0.28f * x, 0f, 0f);
                Transform hand = Bone(side + "Hand", Bone(side + "Wrist", lowerArm, 0.2f * x, 0f, 0f), 0.05f * x, 0f, 0f);
                Bone(side + "ThumbDistal", hand, 0.03f * x, 0f, 0.04f);
                Bone(side + "MiddleDistal", hand, 0.1f * x, 0f, 0f);
            }

            var mesh = new Mesh();
            foreach (var shape in new[] { "FacialExpression.Detect_SaySmall", "FacialExpression.Detect_Mouth_O_Shape", "FacialExpression.Detect_SayMedium",
                "FacialExpression.Detect_Mouth_Upper_Overturn", "FacialExpression.Detect_Jaw_Open", "FacialExpression.Detect_SayLarge", "FacialExpression.Detect_Blink", "Eye_Left_Blink" })
            {
                // Full weight at frame weight 100, so weights run 0–100; null deltas change no
                // vertices, only names and weights matter.
                mesh.AddBlendShapeFrame(shape, 100f, null, null, null);
            }
            var headObject = new GameObject("Head");
            headObject.transform.SetParent(Root.transform, false);
            Head = headObject.AddComponent<SkinnedMeshRenderer>();
            Head.sharedMesh = mesh;

            Hmd = new GameObject("HMD").transform;
            // Hmd starts at the eyes' place: y 1.7 and z 0.08, like the eye offset.
            Hmd.position = new Vector3(0f, 1.7f, 0.08f);
            LeftController = new GameObject("Left Controller").transform;
            LeftController.position = new Vector3(-0.3f, 1.0f, 0.3f);
            RightController = new GameObject("Right Controller").transform;
            RightController.position = new Vector3(0.3f, 1.0f, 0.3f);

            Root.AddComponent<Animator>();
            Root.AddComponent<AvatarBase>().Type = AvatarType.Stylized;
            Controller = Root.AddComponent<LanneVoController>();
            Controller.OriginHmd = Hmd;
            Controller.OriginLeftController = LeftController;
            Controller.OriginRightController = RightController;
            Controller.IsLocal = isLocal;
            // Matches the eyes' offset from the Head bone (0, 0.1, 0.08).
            Controller.AvatarData.EyeCenterOffset = new Vector3(0f, 0.1f, 0.08f);
            // headSkinnedMesh is private, so it is set by reflection to the head renderer.
            Controller.GetType().GetField("headSkinnedMesh", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Controller, Head);
        }

        /// <summary>Puts the avatar in the scene; its head is found as the prefab's editor set-up does.</summary>
        public void Activate()
        {
            Root.SetActive(true);
            // DetectHead runs on the active hierarchy, after the root is switched on.
            Controller.AvatarData.DetectHead(Root.transform);
        }

        private static Transform Bone(string name, Transform parent, float x, float y, float z)
        {
            Transform bone = new GameObject(name).transform;
            // With false, SetParent keeps the local values, so localPosition is the offset from
            // the parent bone.
            bone.SetParent(parent, false);
            bone.localPosition = new Vector3(x, y, z);
            return bone;
        }

        public float BlendShape(string name)
        {
            // Looks up the shape's index by name and reads its current weight.
            return Head.GetBlendShapeWeight(Head.sharedMesh.GetBlendShapeIndex(name));
        }
    }
}
