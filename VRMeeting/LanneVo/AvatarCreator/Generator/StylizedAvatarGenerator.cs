/*
 * Builds a stylized avatar as a coroutine, spreading the work over several frames. It gathers the
 * head and jaw renderers, anchors their light probes at the hips bone, and applies facial
 * decoration. It then sets blend shape weights from the customization data's name-to-weight map,
 * and finally sets eye colour and eye position. If facial decoration fails, failedCallback is
 * called and the coroutine stops; otherwise successCallback receives the same avatarBase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using LanneVo.AvatarCreator.Decorator;
using LanneVo.AvatarData;

namespace LanneVo.AvatarCreator.Generator
{
    public class StylizedAvatarGenerator : AvatarGeneratorByType
    {
        public override IEnumerator GenerateAvatar(AvatarBase avatarBase, AvatarDecorator avatarDecorator,
            LanneVoData avatarData, Action<AvatarBase> successCallback, Action<string> failedCallback)
        {
            var headRenderers = avatarBase.HeadModelRoot.GetComponentsInChildren<Renderer>();
            var jawRenderers = avatarBase.JawModelRoot.GetComponentsInChildren<Renderer>();

            // Each yield hands control back for a frame, so the stages that follow run on later
            // frames.
            yield return null;

            SetHead(avatarBase.HipsBone, headRenderers);
            SetJaw(avatarBase.HipsBone, jawRenderers);
            // SetFacialDecoration is the only step whose result is checked; blend shapes and eyes
            // are applied only after it returns true.
            if (!avatarDecorator.SetFacialDecoration(avatarBase, avatarData.ModelData.CustomizationData, AssetSource.Local))
            {
                failedCallback("SetFacialDecoration failed!");
                yield break;
            }
            yield return null;

            ApplyBlendShapes(avatarData.ModelData.CustomizationData, headRenderers, jawRenderers);

            yield return null;
            avatarDecorator.SetEyesColor(avatarBase, avatarData.ModelData.CustomizationData);
            // Indexes headRenderers[0] directly, so this needs at least one renderer under
            // HeadModelRoot, or it throws here after the earlier stages have already run.
            SetEyesPosition(avatarBase, avatarData.ModelData.CustomizationData, headRenderers[0]);
            yield return null;

            successCallback?.Invoke(avatarBase);
        }

        private void SetHead(Transform hipsBoneTransform, Renderer[] headRenderers)
        {
            var anchor = hipsBoneTransform;
            for (var i = 0; i < headRenderers.Length; i++)
            {
                // With a shared probeAnchor, every head renderer samples light probes at the hips
                // position, so they light the same way as each other.
                headRenderers[i].probeAnchor = anchor;
            }
        }

        private void SetJaw(Transform hipsBoneTransform, Renderer[] jawRenderers)
        {
            var anchor = hipsBoneTransform;
            for (var i = 0; i < jawRenderers.Length; i++)
            {
                jawRenderers[i].probeAnchor = anchor;
                if (AvatarCreatorManager.Quality == RenderingQuality.LowQuality)
                {
                    // Reading .material gives this renderer its own material instance, so the
                    // shader swap does not touch the shared material.
                    jawRenderers[i].material.shader = Shader.Find("AvatarSDK/Bumped Diffuse");
                }
            }
        }

        private void ApplyBlendShapes(LanneVoModelData avatarModelData, Renderer[] headRenderers, Renderer[] jawRenderers)
        {
            var shapes = avatarModelData.blendShapes;
            if (shapes == null || shapes.Count <= 0)
            {
                Debug.LogWarning("[StylizedAvatarGenerator::ApplyBlendShapes] blendShapes is null or empty");
                return;
            }

            if (headRenderers != null)
            {
                for (var i = 0; i < headRenderers.Length; i++)
                {
                    var headMesh = headRenderers[i] as SkinnedMeshRenderer;
                    if (headMesh == null)
                    {
                        Debug.LogWarning($"[StylizedAvatarGenerator::ApplyBlendShapes] head mesh is not skinned-mesh: {headRenderers[i].name}");
                        continue;
                    }

                    // TryGetValue writes 0 on a miss, so any mesh shape missing from the data is
                    // reset to weight 0 rather than left as it was.
                    var shapeWeight = 0f;
                    for (var j = 0; j < headMesh.sharedMesh.blendShapeCount; j++)
                    {
                        var blendshapeName = headMesh.sharedMesh.GetBlendShapeName(j);
                        // The mesh's shape name is changed to the key form used by the data. For
                        // example, a name containing the prefix with a trailing '1' is looked up
                        // without that '1'.
                        blendshapeName = blendshapeName.Replace("Wolf3D1", "Wolf3D");
                        shapeWeight = 0f;
                        shapes.TryGetValue(blendshapeName, out shapeWeight);
                        headMesh.SetBlendShapeWeight(j, shapeWeight);
                    }
                }
            }

            if (jawRenderers != null)
            {
                for (var i = 0; i < jawRenderers.Length; i++)
                {
                    var jawMesh = jawRenderers[i] as SkinnedMeshRenderer;
                    if (jawMesh == null)
                    {
                        Debug.LogWarning($"[StylizedAvatarGenerator::ApplyBlendShapes] jaw mesh is not skinned-mesh: {jawRenderers[i].name}");
                        continue;
                    }

                    // Only these two data keys reach the jaw, each under its jaw-side shape name;
                    // a key absent from the data sets that jaw shape to 0.
                    SetJawBlendshapes(jawMesh, shapes, new Dictionary<string, string>()
                    {
                        {"Wolf3D.LipsPosition_Down", "JawWolf3D.LipsPosition_Down"},
                        {"Wolf3D.LipsPosition_Up", "JawWolf3D.LipsPosition_Up"}
                    });

                    // Fixed style weights: gender 1 gets 30, and any other value gets 100. Shapes
                    // the jaw mesh lacks are skipped by SetBlendShapeWeight.
                    SetBlendShapeWeight(jawMesh, "JawWolf3D.Style_Bobblehead", avatarModelData.gender == 1 ? 30 : 100);
                    SetBlendShapeWeight(jawMesh, "JawWolf3D.Style_White", 20);
                }
            }
        }

        private void SetJawBlendshapes(SkinnedMeshRenderer jawMesh, Dictionary<string, float> shapes, Dictionary<string, string> blendshapes)
        {
            foreach (var shape in blendshapes)
            {
                var shapeWeight = 0f;
                shapes.TryGetValue(shape.Key, out shapeWeight);
                SetBlendShapeWeight(jawMesh, shape.Value, shapeWeight);
            }
        }

        private void SetBlendShapeWeight(SkinnedMeshRenderer source, string name, float weight)
        {
            // GetBlendShapeIndex returns -1 for an unknown name, so that case is skipped rather
            // than raising an error.
            var meshIndex = source.sharedMesh.GetBlendShapeIndex(name);
            if (meshIndex >= 0)
            {
                source.SetBlendShapeWeight(meshIndex, weight);
            }
        }

        private void SetEyesPosition(AvatarBase avatarBase, LanneVoModelData avatarModelData, Renderer headRenderer)
        {
            var eyePositionAdjuster = new StylizedAvatarEyePositionAdjuster();
            // Only gender 1 counts as male. If the renderer is not a SkinnedMeshRenderer, the cast
            // passes null to RepositionEyes.
            var male = avatarModelData.gender == 1;
            eyePositionAdjuster.RepositionEyes(avatarBase, headRenderer as SkinnedMeshRenderer, male);
        }
    }
}
