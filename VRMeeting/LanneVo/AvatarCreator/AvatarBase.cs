/*
 * Records, on a generated avatar's root, its kind, the LOD flags it was generated with, and the
 * model and bone transforms that the decorator reads. It also keeps one model root for each worn
 * part type. Part roots change only through SetModelRootForAvatarParts, which destroys the part
 * being replaced, so the table never holds two roots for one part type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanneVo.AvatarCreator
{
    /// <summary>
    /// Put on a generated avatar's root: what kind of avatar it is, the detail level it was generated at, and the
    /// places of its model the decorator fills (model roots of the head, jaw and parts; the bones parts hang on).
    /// </summary>
    public class AvatarBase : MonoBehaviour
    {
        [SerializeField] private AvatarType type;
        [SerializeField] private AvatarGenerateLod generatedLod;
        [SerializeField] private Transform modelRoot;
        [SerializeField] private Transform headModelRoot;
        [SerializeField] private Transform jawModelRoot;
        [SerializeField] private Transform hipsBone;
        [SerializeField] private Transform headBone;
        [SerializeField] private Transform headTopBone;
        [SerializeField] private Transform hairBoneRoot;
        [SerializeField] private Transform leftEyeBone;
        [SerializeField] private Transform rightEyeBone;
        [SerializeField] private Renderer leftEyeRenderer;
        [SerializeField] private Renderer rightEyeRenderer;
        [SerializeField] private float originalHeadWidth = 0.16f;

        /// <summary>
        /// Worn part roots keyed by part type. Only SetModelRootForAvatarParts fills and empties
        /// this table, and because Upperbody and UpperBody have the same value they share one
        /// entry.
        /// </summary>
        private readonly Dictionary<AvatarPartsType, Transform> partsModelRoots = new Dictionary<AvatarPartsType, Transform>();
        /// <summary>
        /// Roots the decorator registers for hair and glasses, with no nulls and no repeats (see
        /// AddCullingTransform).
        /// </summary>
        private readonly List<Transform> cullingTransforms = new List<Transform>();

        public AvatarType Type { get => type; set => type = value; }
        public AvatarGenerateLod GeneratedLod { get => generatedLod; set => generatedLod = value; }
        public Transform ModelRoot => modelRoot;
        public Transform HeadModelRoot => headModelRoot;
        public Transform JawModelRoot => jawModelRoot;
        public Transform HipsBone => hipsBone;
        public Transform HeadBone => headBone;
        public Transform HeadTopBone => headTopBone;
        public Transform HairBoneRoot => hairBoneRoot;
        public Transform LeftEyeBone => leftEyeBone;
        public Transform RightEyeBone => rightEyeBone;
        public Renderer LeftEyeRenderer => leftEyeRenderer;
        public Renderer RightEyeRenderer => rightEyeRenderer;
        /// <summary>Width of the head mesh the part prefabs were made for (hats and glasses are scaled by the ratio).</summary>
        public float OriginalHeadWidth => originalHeadWidth;

        /// <summary>
        /// Returns null when no root is stored for the type, for example before any hair has been
        /// put on.
        /// </summary>
        public Transform GetAvatarPartsModelRoot(AvatarPartsType partsType)
        {
            return partsModelRoots.TryGetValue(partsType, out Transform root) ? root : null;
        }

        public void SetModelRootForAvatarParts(AvatarPartsType partsType, Transform root)
        {
            // The part worn before (the old hair, glasses or clothes) is taken off.
            Transform worn = GetAvatarPartsModelRoot(partsType);
            // Only a different transform is destroyed, so a caller can store the same root again
            // without losing it. Object.Destroy waits until the end of the current update loop, so
            // the old part still exists until then.
            if (worn != null && worn != root)
            {
                Destroy(worn.gameObject);
            }
            // A null root takes the part off. The old root is destroyed above and the entry is
            // removed here, so GetAvatarPartsModelRoot returns null afterwards.
            if (root == null)
            {
                partsModelRoots.Remove(partsType);
            }
            else
            {
                partsModelRoots[partsType] = root;
            }
        }

        public void AddCullingTransform(Transform transform)
        {
            // List.Contains scans the whole list. Null and an already listed root are ignored, so
            // each root appears only once.
            if (transform != null && !cullingTransforms.Contains(transform))
            {
                cullingTransforms.Add(transform);
            }
        }
    }
}
