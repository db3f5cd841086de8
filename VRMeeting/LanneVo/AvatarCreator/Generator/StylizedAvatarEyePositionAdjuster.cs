/*
 * Places and sizes the two eyeball bones of a stylized avatar from its head mesh. The head's
 * current shape is baked, and two eye-corner vertices per eye are looked up by index, using the
 * index set for the avatar's generated LOD. Each eye's world center and corner distance come from
 * those vertices. RepositionEyes then moves each eye bone to its center plus an offset that
 * differs for male and female, and scales it by the corner distance times a gender-specific
 * factor.
 */
using UnityEngine;

namespace LanneVo.AvatarCreator.Generator
{
    public class StylizedAvatarEyePositionAdjuster
    {
        /// <summary>
        /// Vertex indices of the eye corners in the head mesh, one set per LOD, because each LOD's
        /// mesh numbers its vertices differently.
        /// </summary>
        public static EyeCornerIndex EyeCornerLod1 = new EyeCornerIndex
        {
            rightEyeRightCornerIndex = 409,
            rightEyeLeftCornerIndex = 580,
            leftEyeRightCornerIndex = 1649,
            leftEyeLeftCornerIndex = 1546
        };
        public static EyeCornerIndex EyeCornerLod2 = new EyeCornerIndex
        {
            rightEyeRightCornerIndex = 302,
            rightEyeLeftCornerIndex = 262,
            leftEyeRightCornerIndex = 677,
            leftEyeLeftCornerIndex = 965
        };
        public static EyeCornerIndex EyeCornerLod3 = new EyeCornerIndex
        {
            rightEyeRightCornerIndex = 68,
            rightEyeLeftCornerIndex = 236,
            leftEyeRightCornerIndex = 428,
            leftEyeLeftCornerIndex = 309
        };

        /// <summary>
        /// Multiplied by the corner-distance value from GetEyeCenter to give the eye bone's uniform
        /// local scale.
        /// </summary>
        public static float FemaleEyeBallScaleFactor { get; set; } = 0.5f;

        public static float MaleEyeBallScaleFactor { get; set; } = 0.42f;

        /// <summary>
        /// Offsets are in the head's local space and are converted to world space before they are
        /// added to the eye center.
        /// </summary>
        public static Vector3 MaleOffset { get; set; } = new Vector3(0, 0.005f, -0.014f);

        public static Vector3 FemaleOffset { get; set; } = new Vector3(0, 0.005f, -0.013f);

        public struct EyeCornerIndex
        {
            public int rightEyeRightCornerIndex;
            public int rightEyeLeftCornerIndex;
            public int leftEyeRightCornerIndex;
            public int leftEyeLeftCornerIndex;
        }

        /// <summary>
        /// 计算and赋值 眼睛的坐标(4通道为半径)
        /// </summary>
        public void RepositionEyes(AvatarBase avatarBase, SkinnedMeshRenderer headMesh, bool isMale)
        {
            var bakeMesh = new Mesh();
            // Baking captures the head as it is currently deformed, so the corner positions follow
            // the generated face shape.
            headMesh.BakeMesh(bakeMesh);
            var eyeIndexInfo = new EyeCornerIndex();
            // Any LOD value not listed here leaves all four indices at zero.
            switch (avatarBase.GeneratedLod)
            {
                case AvatarGenerateLod.Lod1:
                case AvatarGenerateLod.Lod1_2:
                case AvatarGenerateLod.Lod1_3:
                case AvatarGenerateLod.Lod1_2_3:
                    eyeIndexInfo = EyeCornerLod1;
                    break;
                case AvatarGenerateLod.Lod2:
                case AvatarGenerateLod.Lod2_3:
                    eyeIndexInfo = EyeCornerLod2;
                    break;
                case AvatarGenerateLod.Lod3:
                    eyeIndexInfo = EyeCornerLod3;
                    break;
            }

            var leftEyeCenter = GetEyeCenter(headMesh.transform, bakeMesh, eyeIndexInfo.leftEyeLeftCornerIndex,
                eyeIndexInfo.leftEyeRightCornerIndex);
            var rightEyeCenter = GetEyeCenter(headMesh.transform, bakeMesh, eyeIndexInfo.rightEyeLeftCornerIndex,
                eyeIndexInfo.rightEyeRightCornerIndex);
            var leftEyeBone = avatarBase.LeftEyeBone;
            var rightEyeBone = avatarBase.RightEyeBone;
            // TransformVector applies the head's rotation and scale, so the offset stays fixed
            // relative to the face.
            rightEyeBone.position = (Vector3) rightEyeCenter +
                                    headMesh.transform.TransformVector(isMale ? MaleOffset : FemaleOffset);
            // Example: corners 0.03 units apart give w = 3, so a male eye gets a scale of 0.42 × 3
            // = 1.26.
            rightEyeBone.localScale = Vector3.one * (isMale ? MaleEyeBallScaleFactor : FemaleEyeBallScaleFactor) *
                                      rightEyeCenter.w;
            leftEyeBone.position =
                (Vector3) leftEyeCenter + headMesh.transform.TransformVector(isMale ? MaleOffset : FemaleOffset);
            leftEyeBone.localScale = Vector3.one * (isMale ? MaleEyeBallScaleFactor : FemaleEyeBallScaleFactor) *
                                     leftEyeCenter.w;
        }

        /// <summary>
        /// 获取眼睛位置(4通道为半径)
        /// </summary>
        private Vector4 GetEyeCenter(Transform root, Mesh mesh, int leftCornerVertexId, int rightCornerVertexId)
        {
            var leftPos = root.TransformPoint(mesh.vertices[leftCornerVertexId]);
            var rightPos = root.TransformPoint(mesh.vertices[rightCornerVertexId]);
            var ret = (Vector4) ((leftPos + rightPos) * 0.5f);
            // The w channel carries the corner distance times 100, which is the value
            // RepositionEyes scales the eyeballs by.
            ret.w = Vector3.Distance(leftPos, rightPos) * 100;
            return ret;
        }
    }
}
