/*
 * Attaches glasses and hair parts to a built avatar, with one decorator per avatar style behind
 * the abstract AvatarDecoratorByType. Each loader asks the AvatarAssetProvider for a model and
 * instantiates it. It reads the bone, model and renderer roots from the ModelPrefabStructureMarker
 * on that copy and reparents those roots onto the AvatarBase's head bone, model root or hair bone
 * root. Pose and scale then come from per-gender constants, and in the realistic style also from
 * the measured head size. Extra hair LODs are merged under the first LOD's renderer root, and
 * every temporary copy is destroyed once its parts have been moved out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LanneVo.Model;
using LanneVo.AvatarCreator.AssetProvider;

namespace LanneVo.AvatarCreator.Decorator
{
    /// <summary>
    /// Contract for style-specific part loaders. Both loaders return the transform that acts as the
    /// part's root in the avatar, or null when the provider has no model for the request.
    /// </summary>
    public abstract class AvatarDecoratorByType : MonoBehaviour
    {
        public abstract Transform LoadGlasses(
            string assetId,
            AvatarBase avatarBase,
            AvatarGender gender,
            AvatarGenerateLod generateLod,
            AvatarType type,
            AvatarPartsType partsType,
            AvatarAssetProvider assetProvider);

        public abstract Transform LoadHair(
            string assetId,
            AvatarBase avatarBase,
            AvatarGender gender,
            AvatarGenerateLod generateLod,
            AvatarType type,
            AvatarPartsType partsType,
            AvatarAssetProvider assetProvider);

        /// <summary>
        /// By default every hair asset may be recoloured; the realistic decorator overrides this to
        /// exclude one asset id.
        /// </summary>
        public virtual bool IsColorModifiableHair(string assetId)
        {
            return true;
        }
    }

    /// <summary>
    /// Plain data record returned by AvatarAssetProvider.LoadNftPartDecorationData; the attribute
    /// lets Unity serialize its three public string fields.
    /// </summary>
    [Serializable]
    public class PartDecorationData
    {
        public string color1;
        public string color2;
        public string patternStyle;
    }

    /// <summary>
    /// Decorator for realistic avatars. Unlike the stylized one, it widens glasses by the measured
    /// head width and scales hair by the head mesh bounds. It also restyles the existing hair for
    /// one asset id.
    /// </summary>
    public class RealisticAvatarDecorator : AvatarDecoratorByType
    {
        public override Transform LoadGlasses(
            string assetId,
            AvatarBase avatarBase,
            AvatarGender gender,
            AvatarGenerateLod generateLod,
            AvatarType type,
            AvatarPartsType partsType,
            AvatarAssetProvider assetProvider)
        {
            // AvatarLod.None requests a single model, so glasses ignore generateLod.
            GameObject prefab = assetProvider.LoadAvatarPartsModelAsset(assetId, gender, type, partsType, AvatarLod.None);
            if (prefab == null)
            {
                return null;
            }

            Vector3 offset = (gender == AvatarGender.Male) ? maleGlassesPosition : femaleGlassesPosition;

            // Works on a copy so the provider's asset is never reparented or destroyed; the copy's
            // roots are moved out below and its leftover shell is destroyed at the end.
            var instance = Instantiate(prefab);
            // The copy must carry a ModelPrefabStructureMarker with boneRoot and modelRoot
            // assigned, otherwise the following lines throw.
            var structure = instance.GetComponent<ModelPrefabStructureMarker>();

            var boneRoot = structure.boneRoot;
            var modelRoot = structure.modelRoot;
            modelRoot.name = "Glasses";

            // With the bone root under the head bone, the glasses follow head motion, and the
            // rotation, scale and position set below are relative to that bone.
            boneRoot.SetParent(avatarBase.HeadBone);
            modelRoot.SetParent(avatarBase.ModelRoot);

            // rotation
            boneRoot.localRotation = avatarBase.HeadTopBone.localRotation;

            // get head min / max on X-axis
            var headVertices = avatarBase.HeadModelRoot.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh.vertices;
            // Starting from the opposite extremes lets the first vertex set both bounds. The loop
            // relies on a SkinnedMeshRenderer with a shared mesh somewhere under HeadModelRoot.
            float headMinX = float.MaxValue;
            float headMaxX = float.MinValue;
            for (int i = 0; i < headVertices.Length; i++)
            {
                headMinX = Mathf.Min(headMinX, headVertices[i].x);
                headMaxX = Mathf.Max(headMaxX, headVertices[i].x);
            }
            float headWidth = headMaxX - headMinX;
            // Current head width relative to AvatarBase.OriginalHeadWidth; for example, a width of
            // 0.198 against an original of 0.18 gives a ratio of 1.1.
            float headRatioX = headWidth / avatarBase.OriginalHeadWidth;

            Debug.Log($"[RealisticAvatarDecorator::LoadGlasses] head min X: {headMinX}, head max X: {headMaxX}, headWidth: {headWidth}, head ratio X: {headRatioX}");

            // scale
            var scale = (gender == AvatarGender.Male) ? maleGlassesScale : femaleGlassesScale;
            // Only X follows the head width, so wider heads get wider frames without changing
            // height or depth. With a female head ratio of 1.1, the scale becomes (1.012, 0.92,
            // 0.95).
            boneRoot.localScale = new Vector3(headRatioX * scale.x, 1f * scale.y, 1f * scale.z);

            // position
            boneRoot.localPosition = offset;

            // The bone and model roots have already been moved onto the avatar, so destroying the
            // copy removes only what is left of it.
            Destroy(instance);
            // The returned model root now sits under avatarBase.ModelRoot and is named Glasses.
            return modelRoot;
        }

        /// <summary>
        /// Builds hair from up to three LOD models and returns the transform holding the hair
        /// renderers. It returns null when no LOD loads. For one specific asset id it restyles the
        /// hair already on the model instead.
        /// </summary>
        public override Transform LoadHair(
            string assetId,
            AvatarBase avatarBase,
            AvatarGender gender,
            AvatarGenerateLod generateLod,
            AvatarType type,
            AvatarPartsType partsType,
            AvatarAssetProvider assetProvider)
        {
            // For this id nothing is loaded; the existing child named Hair under ModelRoot gets a
            // new alpha-blended material, so a Hair child with a Renderer must already exist.
            if (assetId == "hairstyles_id_avatarsdk_generated")
            {
                // These settings put the Standard shader into blended transparency with depth
                // writes off and no gloss. Render queue 3000 is Unity's transparent queue, so the
                // hair draws after opaque geometry.
                Material mat = new Material(Shader.Find("Standard"));
                mat.SetFloat("_Mode", 2);
                mat.SetOverrideTag("RenderType", "Transparent");
                mat.SetFloat("_SrcBlend", (float)UnityEngine.Rendering.BlendMode.SrcAlpha);
                mat.SetFloat("_DstBlend", (float)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                mat.SetFloat("_ZWrite", 0);
                mat.SetFloat("_Glossiness", 0.0f);
                mat.DisableKeyword("_ALPHATEST_ON");
                mat.EnableKeyword("_ALPHABLEND_ON");
                mat.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                mat.renderQueue = 3000;

                var hair = avatarBase.ModelRoot.Find("Hair");
                Renderer rend = hair.GetComponentInChildren<Renderer>();
                Color darkerColor = new Color(1, 1, 1, 1f);
                // The current texture is carried over before the material is swapped; a white
                // colour with full alpha leaves the texture untinted.
                mat.mainTexture = rend.sharedMaterial.mainTexture;
                mat.SetColor("_Color", darkerColor);
                // Assigning sharedMaterial replaces the renderer's shared material rather than a
                // per-renderer copy.
                rend.sharedMaterial = mat;

                return hair;
            }

            List<GameObject> lodList = new List<GameObject>();

            // Instantiates one LOD when the provider has it and skips it otherwise, so the list
            // may hold fewer entries than the flags requested.
            void AddLODObject(AvatarLod lod)
            {
                GameObject newPartsObj = assetProvider.LoadAvatarPartsModelAsset(assetId, gender, type, partsType, lod);
                if (newPartsObj != null)
                {
                    GameObject tempPartsObj = Instantiate(newPartsObj);
                    lodList.Add(tempPartsObj);

                    Debug.Log($"[AvatarGenerator::GenerateAvatarPartsById] Load {lod}");
                }
            }

            SkinnedMeshRenderer headRenderer = avatarBase.HeadModelRoot.GetChild(0).GetComponent<SkinnedMeshRenderer>();

            // LODs are tried in the order Lod1, Lod2, Lod3, so the first level that loads becomes
            // lodList[0], the base that receives the others. With flags Lod2|Lod3 only, Lod2 is
            // the base.
            if ((generateLod & AvatarGenerateLod.Lod1) != 0)
            {
                AddLODObject(AvatarLod.Lod1);
            }

            if ((generateLod & AvatarGenerateLod.Lod2) != 0)
            {
                AddLODObject(AvatarLod.Lod2);
            }

            if ((generateLod & AvatarGenerateLod.Lod3) != 0)
            {
                AddLODObject(AvatarLod.Lod3);
            }

            if (lodList.Count == 0)
            {
                return null;
            }
            SkinnedMeshRenderer[] renderers = avatarBase.HeadModelRoot.GetComponentsInChildren<SkinnedMeshRenderer>(true);

            // The first loaded LOD supplies the bone and renderer roots that stay in the avatar;
            // later LODs only contribute renderers.
            GameObject prefab = lodList[0];

            var structure = prefab.GetComponent<ModelPrefabStructureMarker>();
            Transform boneRoot = structure.boneRoot;
            Transform rendererRoot = structure.rendererRoot;

            bool isMale = gender == AvatarGender.Male;
            // Exactly two children at the instance root mark merged hair, which keeps its own bone
            // root. Any other count is treated as hair attached to the avatar's hair bone root.
            bool isMergedHair = prefab.transform.childCount == 2;

            float boundRatio = isMale ? maleHairScale : femaleHairScale;
            Vector3 baseBounds = maleHeadBaseBounds;

            // renderers[0] is the first skinned renderer under HeadModelRoot, inactive ones
            // included, and its bounds are recalculated before the size is read.
            Mesh tempHeadGeom = renderers[0].sharedMesh;
            tempHeadGeom.RecalculateBounds();

            Bounds bounds = tempHeadGeom.bounds;
            var ratioX = bounds.size.x / baseBounds.x;
            var ratioY = bounds.size.y / baseBounds.y;
            var ratioZ = bounds.size.z / baseBounds.z;

            // Including 1f means a small head never shrinks the hair; only the largest axis ratio
            // above the base bounds enlarges it. For example, a head sized (0.22, 0.34, 0.24)
            // gives ratios of about (1.11, 0.98, 0.98), so a male boundRatio becomes 1.07 × 1.11 ≈
            // 1.19.
            var ratio = Mathf.Max(ratioX, ratioY, ratioZ, 1f);
            boundRatio *= ratio;

            // Merged hair keeps its bone root under the head bone, with the per-gender offset, the
            // bound ratio as uniform scale and a fixed Euler rotation. Its renderers sit under
            // ModelRoot.
            if (isMergedHair)
            {
                boneRoot.SetParent(avatarBase.HeadBone);
                rendererRoot.SetParent(avatarBase.ModelRoot);
                boneRoot.localPosition = isMale ? maleHairPosition : femaleHairPosition;
                boneRoot.localScale = new Vector3(1f, 1f, 1f) * boundRatio;
                boneRoot.localRotation = Quaternion.Euler(new Vector3(-90f, 90f, 0f));
            }
            else
            {
                Transform bone = null;

                // A first child with more than one child is taken to carry a reference bone at
                // index 1, which is used below to align the hair vertically with the head.
                bool hasBone = prefab.transform.GetChild(0).childCount > 1;
                if (hasBone)
                {
                    bone = prefab.transform.GetChild(0).GetChild(1);
                    var localPosition = bone.localPosition;

                    // The bone is moved under the renderer root with its local position restored,
                    // so it follows that root once the root is placed.
                    bone.SetParent(rendererRoot);

                    bone.localPosition = localPosition;
                    bone.localScale = Vector3.one;
                }

                var hairBoneRoot = structure.modelRoot;
                // The renderer root takes modelRoot's local position and rotation from the copy,
                // now relative to HairBoneRoot, with the bound ratio as uniform scale.
                rendererRoot.SetParent(avatarBase.HairBoneRoot);
                rendererRoot.localPosition = hairBoneRoot.localPosition;
                rendererRoot.localRotation = hairBoneRoot.localRotation;
                rendererRoot.localScale = new Vector3(1f, 1f, 1f) * boundRatio;

                if (hasBone)
                {
                    // Baking the head's skinned mesh captures its current posed shape; the
                    // temporary mesh is destroyed once its bounds are read.
                    Mesh tempHat = new Mesh();
                    avatarBase.HeadModelRoot.GetChild(0).GetComponent<SkinnedMeshRenderer>().BakeMesh(tempHat);
                    tempHat.name = "tmpMesh";
                    tempHat.RecalculateBounds();

                    Bounds meshBounds = tempHat.bounds;
                    Destroy(tempHat);

                    // Lowers the renderer root by the gap between the bone's world Y and the top
                    // of the baked head bounds. For example, a bone at 1.80 against a bound top of
                    // 1.75 lowers it by 0.05. The bone is then destroyed, having served only as
                    // this marker.
                    float diff = bone.position.y - meshBounds.max.y;
                    Vector3 localPosition = rendererRoot.localPosition;
                    localPosition.y -= diff;
                    rendererRoot.localPosition = localPosition;

                    Destroy(bone.gameObject);
                }
            }

            // setup lod
            for (int i = 1; i < lodList.Count; i++)
            {
                // Each LOD after the base hands its renderer to the base renderer root; with only
                // one LOD loaded, the loop does nothing.
                GameObject additionalLodPrefab = lodList[i];
                structure = additionalLodPrefab.GetComponent<ModelPrefabStructureMarker>();

                Transform lodBoneRoot = structure.boneRoot;
                Transform lodRendererRoot = structure.rendererRoot;

                if (isMergedHair)
                {
                    // For merged hair, the rebind call gets the base renderer root, that root's
                    // first skinned renderer and this LOD's renderer root. The LOD's first child
                    // is then moved under the base renderer root.
                    AvatarCreatorUtils.RebindBoneToTarget(rendererRoot, rendererRoot.GetChild(0).GetComponent<SkinnedMeshRenderer>(), lodRendererRoot);

                    lodRendererRoot.GetChild(0).SetParent(rendererRoot);

                    // Keeping the LOD renderer root under its LOD copy lets the Destroy below
                    // remove it together with the copy.
                    lodRendererRoot.SetParent(additionalLodPrefab.transform);
                }
                else
                {
                    // Non-merged LOD renderers get zero local position, identity rotation and unit
                    // scale, so they take the base renderer root's placement and bound scale.
                    Transform lodAccessoryRenderer = lodRendererRoot.GetChild(0);
                    lodAccessoryRenderer.SetParent(rendererRoot);
                    lodAccessoryRenderer.localPosition = Vector3.zero;
                    lodAccessoryRenderer.localRotation = Quaternion.identity;
                    lodAccessoryRenderer.localScale = Vector3.one;
                }

                Destroy(additionalLodPrefab);
            }

            // destroy
            Destroy(prefab);

            // The base copy has been destroyed after its roots were moved out, and the returned
            // renderer root now holds every LOD renderer.
            return rendererRoot;
        }

        public override bool IsColorModifiableHair(string assetId)
        {
            // Returns false only for the id that LoadHair restyles in place; every other id may be
            // recoloured.
            return assetId != "hairstyles_id_avatarsdk_generated";
        }

        /// <summary>
        /// Per-gender local positions of the glasses bone root under the head bone.
        /// </summary>
        private Vector3 maleGlassesPosition = new Vector3(1.565f, -0.005f, 0f);
        private Vector3 femaleGlassesPosition = new Vector3(1.473f, -0.002f, 0f);

        private Vector3 maleGlassesScale = Vector3.one;
        /// <summary>
        /// Per-axis scale multiplied in after X has been widened by the head ratio.
        /// </summary>
        private Vector3 femaleGlassesScale = new Vector3(0.92f, 0.92f, 0.95f);

        /// <summary>
        /// Per-gender local positions of the merged-hair bone root under the head bone.
        /// </summary>
        private Vector3 maleHairPosition = new Vector3(-0.105f, 0.015f, 0f);
        private Vector3 femaleHairPosition = new Vector3(-0.065f, 0.016f, 0f);

        /// <summary>
        /// Base hair scale per gender, multiplied by the head bounds ratio in LoadHair.
        /// </summary>
        private float maleHairScale = 1.07f;
        private float femaleHairScale = 0.99f;
        
        /// <summary>
        /// Reference head size; LoadHair divides the measured head bounds by it to get the axis
        /// ratios.
        /// </summary>
        private Vector3 maleHeadBaseBounds = new Vector3(0.1982048f, 0.3482577f, 0.2452468f);
        private Vector3 femaleHeadBaseBounds = new Vector3(0.1682048f, 0.3382577f, 0.2452468f);
    }

    /// <summary>
    /// Decorator for stylized avatars. It uses the same attachment steps as the realistic one, but
    /// glasses and hair get only fixed per-gender scales, with no head measurement and no special
    /// hair id.
    /// </summary>
    public class StylizedAvatarDecorator : AvatarDecoratorByType
    {
        public override Transform LoadGlasses(
            string assetId,
            AvatarBase avatarBase,
            AvatarGender gender,
            AvatarGenerateLod generateLod,
            AvatarType type,
            AvatarPartsType partsType,
            AvatarAssetProvider assetProvider)
        {
            GameObject prefab = assetProvider.LoadAvatarPartsModelAsset(assetId, gender, type, partsType, AvatarLod.None);
            if (prefab == null)
            {
                return null;
            }

            // The offset becomes the bone root's local position under the head bone; scale here is
            // a single uniform factor per gender.
            Vector3 offset = (gender == AvatarGender.Male) ? maleGlassesPosition : femaleGlassesPosition;

            // Copy of the provider's asset; its roots are moved out and the remaining shell is
            // destroyed at the end.
            var instance = Instantiate(prefab);

            ModelPrefabStructureMarker structure = instance.GetComponent<ModelPrefabStructureMarker>();

            var boneRoot = structure.boneRoot;
            var modelRoot = structure.modelRoot;
            modelRoot.name = "Glasses";

            boneRoot.SetParent(avatarBase.HeadBone);
            modelRoot.SetParent(avatarBase.ModelRoot);
            // Children of the model root are renamed Glasses_LOD1, Glasses_LOD2 and so on, in
            // child order.
            for (int i = 0; i < modelRoot.childCount; i++)
            {
                modelRoot.GetChild(i).name = "Glasses_LOD" + (i + 1);
            }

            // rotation
            boneRoot.localRotation = avatarBase.HeadTopBone.localRotation;

            // scale
            boneRoot.localScale = new Vector3(1f, 1f, 1f) * ((gender == AvatarGender.Male) ? maleGlassesScale : femaleGlassesScale);

            // position

            boneRoot.localPosition = offset;

            // Only the shell of the copy is destroyed, since the bone and model roots now belong
            // to the avatar.
            Destroy(instance);
            return modelRoot;
        }

        /// <summary>
        /// Loads up to three hair LODs as the realistic decorator does, without the special asset
        /// id. Returns the renderer root, or null when none load.
        /// </summary>
        public override Transform LoadHair(
            string assetId,
            AvatarBase avatarBase,
            AvatarGender gender,
            AvatarGenerateLod generateLod,
            AvatarType type,
            AvatarPartsType partsType,
            AvatarAssetProvider assetProvider)
        {
            List<GameObject> lodList = new List<GameObject>();

            SkinnedMeshRenderer headRenderer = avatarBase.HeadModelRoot.GetChild(0).GetComponent<SkinnedMeshRenderer>();

            // Requested LODs load in the order Lod1, Lod2, Lod3, and missing ones leave no entry,
            // so the first entry becomes the base.
            if ((generateLod & AvatarGenerateLod.Lod1) != 0)
            {
                var prefab = assetProvider.LoadAvatarPartsModelAsset(assetId, gender, type, partsType, AvatarLod.Lod1);
                if (prefab != null)
                {
                    GameObject lod1Obj = Instantiate(prefab);
                    lodList.Add(lod1Obj);

                    Debug.Log("[AvatarGenerator::GenerateAvatarPartsById] Load LOD1");
                }
            }

            if ((generateLod & AvatarGenerateLod.Lod2) != 0)
            {
                var prefab = assetProvider.LoadAvatarPartsModelAsset(assetId, gender, type, partsType, AvatarLod.Lod2);
                if (prefab != null)
                {
                    GameObject newPartsObj = Instantiate(prefab);
                    lodList.Add(newPartsObj);

                    Debug.Log("[AvatarGenerator::GenerateAvatarPartsById] Load LOD2");
                }
            }

            if ((generateLod & AvatarGenerateLod.Lod3) != 0)
            {
                var prefab = assetProvider.LoadAvatarPartsModelAsset(assetId, gender, type, partsType, AvatarLod.Lod3);
                if (prefab != null)
                {
                    GameObject newPartsObj = Instantiate(prefab);
                    lodList.Add(newPartsObj);

                    Debug.Log("[AvatarGenerator::GenerateAvatarPartsById] Load LOD3");
                }

            }

            if (lodList.Count == 0)
            {
                return null;
            }

            // The base copy keeps its bone and renderer roots in the avatar; later entries only
            // give up their renderers.
            GameObject prefabGo = lodList[0];
            SkinnedMeshRenderer[] renderers = avatarBase.HeadModelRoot.GetComponentsInChildren<SkinnedMeshRenderer>(true);

            var structure = prefabGo.GetComponent<ModelPrefabStructureMarker>();
            Transform boneRoot = structure.boneRoot;
            Transform rendererRoot = structure.rendererRoot;

            bool isMale = gender == AvatarGender.Male;
            bool isMergedHair = prefabGo.transform.childCount == 2;
                
            // Hair scale is the per-gender constant alone, with no head-size ratio.
            float boundRatio = isMale ? maleHairScale : femaleHairScale;
            if (isMergedHair)
            {
                boneRoot.SetParent(avatarBase.HeadBone);
                rendererRoot.SetParent(avatarBase.ModelRoot);
                boneRoot.localPosition = isMale ? maleHairPosition : femaleHairPosition;
                boneRoot.localScale = new Vector3(1f, 1f, 1f) * boundRatio;
                boneRoot.localRotation = Quaternion.Euler(new Vector3(-90f, 90f, 0f));
            }
            else
            {
                Transform bone = null;

                // Reference-bone case as in the realistic decorator: the second child of the first
                // child aligns the hair with the top of the posed head and is then destroyed.
                bool hasBone = prefabGo.transform.GetChild(0).childCount > 1;
                if (hasBone)
                {
                    bone = prefabGo.transform.GetChild(0).GetChild(1);
                    var localPosition = bone.localPosition;

                    bone.SetParent(rendererRoot);

                    bone.localPosition = localPosition;
                    bone.localScale = Vector3.one;
                }

                var hairBoneRoot = structure.modelRoot;
                rendererRoot.SetParent(avatarBase.HairBoneRoot);
                rendererRoot.localPosition = hairBoneRoot.localPosition;
                rendererRoot.localRotation = hairBoneRoot.localRotation;
                rendererRoot.localScale = new Vector3(1f, 1f, 1f) * boundRatio;

                if (hasBone)
                {
                    Mesh tempHat = new Mesh();
                    avatarBase.HeadModelRoot.GetChild(0).GetComponent<SkinnedMeshRenderer>().BakeMesh(tempHat);
                    tempHat.name = "tmpMesh";
                    tempHat.RecalculateBounds();

                    Bounds meshBounds = tempHat.bounds;
                    Destroy(tempHat);

                    // Lowers the renderer root by the bone's world Y minus the top of the baked
                    // head bounds.
                    float diff = bone.position.y - meshBounds.max.y;
                    Vector3 localPosition = rendererRoot.localPosition;
                    localPosition.y -= diff;
                    rendererRoot.localPosition = localPosition;

                    Destroy(bone.gameObject);
                }
            }

            // setup lod
            for (int i = 1; i < lodList.Count; i++)
            {
                // Each extra LOD moves its renderer under the base renderer root, and its copy is
                // then destroyed.
                GameObject additionalLodPrefab = lodList[i];
                structure = additionalLodPrefab.GetComponent<ModelPrefabStructureMarker>();

                Transform lodBoneRoot = structure.boneRoot;
                Transform lodRendererRoot = structure.rendererRoot;

                if (isMergedHair)
                {
                    AvatarCreatorUtils.RebindBoneToTarget(rendererRoot, rendererRoot.GetChild(0).GetComponent<SkinnedMeshRenderer>(), lodRendererRoot);

                    lodRendererRoot.GetChild(0).SetParent(rendererRoot);

                    lodRendererRoot.SetParent(additionalLodPrefab.transform);
                }
                else
                {
                    Transform lodAccessoryRenderer = lodRendererRoot.GetChild(0);
                    lodAccessoryRenderer.SetParent(rendererRoot);
                    lodAccessoryRenderer.localPosition = Vector3.zero;
                    lodAccessoryRenderer.localRotation = Quaternion.identity;
                    lodAccessoryRenderer.localScale = Vector3.one;
                }

                Destroy(additionalLodPrefab);
            }

            // destroy
            Destroy(prefabGo);

            // The returned renderer root holds all LOD renderers, and the base copy has been
            // destroyed.
            return rendererRoot;
        }

        /// <summary>
        /// Per-gender local position of the glasses bone root under the head bone.
        /// </summary>
        private Vector3 maleGlassesPosition = new Vector3(1.57f, -0.005f, 0f);
        private Vector3 femaleGlassesPosition = new Vector3(1.48f, 0f, 0f);

        /// <summary>
        /// Uniform glasses scale factors per gender.
        /// </summary>
        private float maleGlassesScale = 1f;
        private float femaleGlassesScale = 0.92f;

        private Vector3 maleHairPosition = new Vector3(-0.105f, 0.015f, 0f);
        private Vector3 femaleHairPosition = new Vector3(-0.062f, 0.015f, 0f);

        /// <summary>
        /// Uniform hair scale per gender, applied unchanged.
        /// </summary>
        private float maleHairScale = 1.07f;
        private float femaleHairScale = 0.97f;
    }
}
