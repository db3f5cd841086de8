/*
 * Copies blend-shape weights from a face mesh onto same-named shapes of up to three other meshes.
 * The constructor pairs the shapes by name once. UpdateBlendShapes then replays those pairs, so it
 * must be called after the face's weights change for the followers to keep up.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Makes the eyebrow, teeth and mouth meshes of a blend-shape face follow the face mesh: each of their blend shapes
    /// named like one of the face's takes the face's weight.
    /// </summary>
    public class VRMeetingFacialExpressionBlendShapeFollower
    {
        private readonly SkinnedMeshRenderer face;
        /// <summary>
        /// Each entry maps a face shape index to a follower renderer and that follower's index for
        /// the same-named shape. For example, follower shape 3 named like face shape 7 gives (7,
        /// (follower, 3)).
        /// </summary>
        private readonly List<KeyValuePair<int, KeyValuePair<SkinnedMeshRenderer, int>>> links = new List<KeyValuePair<int, KeyValuePair<SkinnedMeshRenderer, int>>>();

        public VRMeetingFacialExpressionBlendShapeFollower(SkinnedMeshRenderer face, SkinnedMeshRenderer eyebrow, SkinnedMeshRenderer teeth, SkinnedMeshRenderer mouth)
        {
            this.face = face;
            // With no face or face mesh, the links stay empty, so UpdateBlendShapes never touches
            // the face.
            if (face == null || face.sharedMesh == null) {
                return;
            }
            foreach (SkinnedMeshRenderer follower in new SkinnedMeshRenderer[] { eyebrow, teeth, mouth }) {
                if (follower == null || follower.sharedMesh == null) {
                    continue;
                }
                for (int i = 0; i < follower.sharedMesh.blendShapeCount; i++) {
                    int faceIndex = face.sharedMesh.GetBlendShapeIndex(follower.sharedMesh.GetBlendShapeName(i));
                    // GetBlendShapeIndex gives -1 when the face has no shape of that name, so such
                    // shapes are skipped.
                    if (faceIndex >= 0) {
                        links.Add(new KeyValuePair<int, KeyValuePair<SkinnedMeshRenderer, int>>(faceIndex, new KeyValuePair<SkinnedMeshRenderer, int>(follower, i)));
                    }
                }
            }
        }

        public void UpdateBlendShapes()
        {
            foreach (KeyValuePair<int, KeyValuePair<SkinnedMeshRenderer, int>> link in links) {
                link.Value.Key.SetBlendShapeWeight(link.Value.Value, face.GetBlendShapeWeight(link.Key));
            }
        }
    }
}
