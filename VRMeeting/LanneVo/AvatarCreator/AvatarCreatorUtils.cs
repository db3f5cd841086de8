/*
 * Small conversions the decorator relies on: html colour strings to colours, base64 images to
 * textures, and rebinding a part prefab's skinned meshes onto the avatar's skeleton.
 * RebindBoneToTarget matches bones by name only. A part therefore follows any avatar whose
 * skeleton uses the same bone names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanneVo.AvatarCreator
{
    public static class AvatarCreatorUtils
    {
        /// <summary>An html colour string (with or without '#') as a colour; white when it is empty or not a colour.</summary>
        public static Color GetColor(string htmlColor)
        {
            if (string.IsNullOrEmpty(htmlColor))
            {
                return Color.white;
            }
            // 'ff8800' becomes '#ff8800' before parsing. A string Unity cannot parse, such as
            // 'blue!', gives white instead of an error.
            return ColorUtility.TryParseHtmlString(htmlColor.StartsWith("#") ? htmlColor : "#" + htmlColor, out Color color) ? color : Color.white;
        }

        /// <summary>A base64 image (the face texture of the model data) as a texture; null when there is none.</summary>
        public static Texture2D GetTexture(string base64Image)
        {
            if (string.IsNullOrEmpty(base64Image))
            {
                return null;
            }
            // The 2x2 size is only a start, because LoadImage resizes the texture to the decoded
            // image. Convert.FromBase64String throws FormatException on text that is not valid
            // base64.
            var texture = new Texture2D(2, 2);
            texture.LoadImage(Convert.FromBase64String(base64Image));
            return texture;
        }

        /// <summary>Gives the lower detail renderer the bones of the main one (a LOD mesh shares the skeleton).</summary>
        public static void MergeMeshLod(SkinnedMeshRenderer mainRenderer, SkinnedMeshRenderer lodRenderer)
        {
            // Only the bones and the root bone are copied; each renderer keeps its own mesh. The
            // bone order of both meshes has to match for the LOD mesh to deform correctly.
            lodRenderer.bones = mainRenderer.bones;
            lodRenderer.rootBone = mainRenderer.rootBone;
        }

        /// <summary>
        /// Binds every skinned renderer under rendererRoot to the bones of the target skeleton (the bones of
        /// skeletonSource, found under targetRoot by name), so a part prefab moves with the avatar; the renderers
        /// go under targetRoot (the loaded part's copy is destroyed after).
        /// </summary>
        public static void RebindBoneToTarget(Transform targetRoot, SkinnedMeshRenderer skeletonSource, Transform rendererRoot)
        {
            // The source renderer's bones are entered first. On a name clash they win over the
            // other transforms of that name found under targetRoot in the next loop.
            var bonesByName = new Dictionary<string, Transform>();
            foreach (var bone in skeletonSource.bones ?? new Transform[0])
            {
                if (bone != null)
                {
                    bonesByName[bone.name] = bone;
                }
            }
            foreach (var t in targetRoot.GetComponentsInChildren<Transform>(true))
            {
                if (!bonesByName.ContainsKey(t.name))
                {
                    bonesByName[t.name] = t;
                }
            }
            foreach (var renderer in rendererRoot.GetComponentsInChildren<SkinnedMeshRenderer>(true))
            {
                var bones = renderer.bones ?? new Transform[0];
                var rebound = new Transform[bones.Length];
                for (int i = 0; i < bones.Length; i++)
                {
                    // A bone with no same-named entry keeps its old transform reference. A null
                    // slot stays null.
                    rebound[i] = bones[i] != null && bonesByName.TryGetValue(bones[i].name, out Transform target) ? target : bones[i];
                }
                renderer.bones = rebound;
                // The root bone is kept when its name has no match.
                if (renderer.rootBone != null && bonesByName.TryGetValue(renderer.rootBone.name, out Transform root))
                {
                    renderer.rootBone = root;
                }
            }
            // Passing worldPositionStays false keeps the renderer root's local position, rotation
            // and scale, so it sits relative to targetRoot as it sat in the prefab.
            if (rendererRoot.parent != targetRoot)
            {
                rendererRoot.SetParent(targetRoot, false);
            }
        }
    }
}
