/*
 * Builds avatar clothing, hair and glasses from model data and then restyles them. Each part
 * prefab is loaded per LOD from one of three asset providers chosen by AssetSource. The LOD copies
 * are merged into one skinned mesh, bound to the avatar's skeleton and added to the avatar's
 * LODGroup. A texture is then composed on the GPU from albedo, masks and parsed colors and put on
 * every renderer of the part. GenerateAllParts runs the parts in a fixed order, one frame apart,
 * and ends with body-shape blendshapes. InitializeAssetProvider and InitAvatarTypeDecorator must
 * run first, because the methods here read the provider fields and the per-type decorator
 * dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LanneVo.AvatarData;
using LanneVo.AvatarCreator.AssetProvider;

namespace LanneVo.AvatarCreator.Decorator
{
    // Modify Mesh and Tetxure by AvatarData
    public class AvatarDecorator: MonoBehaviour
    {
        private const AssetSource defaultAssetSource = AssetSource.Local;

        /// <summary>
        /// Filled by InitAvatarTypeDecorator. SetHair, SetGlasses and SetHairColor read it with the
        /// indexer, so an avatar type that was never registered (for example AvatarType.None)
        /// throws KeyNotFoundException there.
        /// </summary>
        private Dictionary<AvatarType, AvatarDecoratorByType> avatarDecoratorByTypeDict = new Dictionary<AvatarType, AvatarDecoratorByType>();

        /// <summary>
        /// Returned for AssetSource.Local and for any unmatched source. The eyeball textures, lip
        /// mask, icons and NFT decoration data are always loaded through this provider, whatever
        /// source the caller picks.
        /// </summary>
        private AvatarAssetProvider localAssetProvider;

        private AvatarAssetProvider assetBundleAssetProvider;

        private AvatarAssetProvider nftAssetProvider;

        /// <summary>
        /// The body blendshape names below are never used bare: each use prefixes them with
        /// "Upper." or "Lower.", so the meshes must name their shapes that way (e.g.
        /// "Upper.BodyType_Fat").
        /// </summary>
        private readonly string headFatThinBlendshapeName = "Wolf3D.Face_Chubby";
        private readonly string bodyTypeFatBlendshapeName = "BodyType_Fat";
        private readonly string bodyTypeSkinnyBlendshapeName = "BodyType_Skinny";
        private readonly string bodyTypeStrongBlendshapeName = "BodyType_Strong";


        /// <summary>
        /// Lazily loaded by SetEyesColor on its first call and reused afterwards. A field stays
        /// null only if its load returned null, and in that case the next call loads it again.
        /// </summary>
        private Texture2D eyeballAlbedoTexture;
        private Texture2D eyeballColorMask;

        /// <summary>
        /// Initializes the asset providers.
        /// </summary>
        /// <param name="localAssetProvider"></param>
        /// <param name="assetBundleAssetProvider"></param>
        /// <param name="nftAssetProvider"></param>
        public void InitializeAssetProvider(AvatarAssetProvider localAssetProvider, AvatarAssetProvider assetBundleAssetProvider, AvatarAssetProvider nftAssetProvider)
        {
            // No value is checked here. A null provider is stored as is, and only SetEyesColor,
            // SetHairColor and SetFacialDecoration test for null before use; the other paths would
            // throw NullReferenceException when they call into it.
            this.localAssetProvider = localAssetProvider;
            this.assetBundleAssetProvider = assetBundleAssetProvider;
            this.nftAssetProvider = nftAssetProvider;
        }

        /// <summary>
        /// Registers the decorators for each avatar type
        /// </summary>
        public void InitAvatarTypeDecorator()
        {
            // Call this once per GameObject. A second call adds two more decorator components, and
            // Dictionary.Add then throws ArgumentException because the key already exists.
            var realisticAvatarDecorator = gameObject.AddComponent<RealisticAvatarDecorator>();
            this.avatarDecoratorByTypeDict.Add(AvatarType.Realistic, realisticAvatarDecorator);

            var stylizedAvatarDecorator = gameObject.AddComponent<StylizedAvatarDecorator>();
            this.avatarDecoratorByTypeDict.Add(AvatarType.Stylized, stylizedAvatarDecorator);
        }

        /// <summary>
        /// Maps the enum to the stored provider. Any value not listed falls through to the local
        /// provider, so the result is null only if the chosen field was never set.
        /// </summary>
        private AvatarAssetProvider GetCorrespondingAssetProvider(AssetSource assetSource)
        {
            switch (assetSource)
            {
                case AssetSource.Local:
                    return localAssetProvider;

                case AssetSource.AssetBundle:
                    return assetBundleAssetProvider;

                case AssetSource.Nft:
                    return nftAssetProvider;
            }
            return localAssetProvider;
        }

        /// <summary>
        /// Generate avatar parts
        /// </summary>
        /// <param name="assetId"></param>
        /// <param name="avatarBase"></param>
        /// <param name="gender"></param>
        /// <param name="generateLod"></param>
        /// <param name="type"></param>
        /// <param name="partsType"></param>
        /// <param name="assetProvider"></param>
        /// <returns></returns>
        public Transform GenerateAvatarPartsById(string assetId, AvatarBase avatarBase, AvatarGender gender, AvatarGenerateLod generateLod, AvatarType type, AvatarPartsType partsType, AvatarAssetProvider assetProvider)
        {
            // Holds one instantiated copy per loaded LOD. Index 0 becomes the merge target and the
            // source of the renderer root. The head's first child SkinnedMeshRenderer is read
            // below, before anything is loaded, and RebindBoneToTarget later receives it together
            // with ModelRoot.
            List<GameObject> loadedPartsList = new List<GameObject>();

            // Get Base Skeleton form avatar
            var modelRootSkeleton = avatarBase.HeadModelRoot.GetChild(0).GetComponent<SkinnedMeshRenderer>();

            // Load LOD1
            if ((generateLod & AvatarGenerateLod.Lod1) != 0)
            {
                // generateLod is tested bit by bit, so a value such as Lod1 | Lod3 loads two
                // prefabs. Because Lod1, Lod2 and Lod3 are checked in that order, index 0 always
                // holds the lowest LOD that actually loaded. A null prefab from the provider skips
                // that level without a log.
                GameObject lod1Parts = assetProvider.LoadAvatarPartsModelAsset(assetId, gender, type, partsType, AvatarLod.Lod1);
                if (lod1Parts != null)
                {
                    var inst = Instantiate<GameObject>(lod1Parts);
                    loadedPartsList.Add(inst);

                    Debug.Log("[AvatarDecorator::GenerateAvatarPartsById] Load LOD1");
                }
            }


            // Load LOD2
            if ((generateLod & AvatarGenerateLod.Lod2) != 0)
            {
                // Same as the Lod1 branch. If Lod1 was requested but missing, this copy moves to
                // index 0 and becomes the merge target.
                GameObject lod2Parts = assetProvider.LoadAvatarPartsModelAsset(assetId, gender, type, partsType, AvatarLod.Lod2);
                if (lod2Parts != null)
                {
                    var inst = Instantiate<GameObject>(lod2Parts);
                    loadedPartsList.Add(inst);
                    Debug.Log("[AvatarDecorator::GenerateAvatarPartsById] Load LOD2");
                }
            }


            // Load LOD3
            if ((generateLod & AvatarGenerateLod.Lod3) != 0)
            {
                GameObject lod3Parts = assetProvider.LoadAvatarPartsModelAsset(assetId, gender, type, partsType, AvatarLod.Lod3);
                if (lod3Parts != null)
                {
                    var inst = Instantiate<GameObject>(lod3Parts);
                    loadedPartsList.Add(inst);
                    Debug.Log("[AvatarDecorator::GenerateAvatarPartsById] Load LOD3");
                }
            }

            // Load None
            if (generateLod == AvatarGenerateLod.None)
            {
                // Reached only when generateLod equals None exactly; any combination that includes
                // a LOD flag goes through the branches above instead.
                GameObject partsObj = assetProvider.LoadAvatarPartsModelAsset(assetId, gender, type, partsType, AvatarLod.None);
                if (partsObj != null)
                {
                    var inst = Instantiate<GameObject>(partsObj);
                    loadedPartsList.Add(inst);
                    Debug.Log("[AvatarDecorator::GenerateAvatarPartsById] Load None");
                }
            }

            // Nothing loaded means no renderer root. Callers such as SetUpperbody test for null
            // and skip coloring, and the LODGroup and the part's model root are left as they were.
            if (loadedPartsList.Count == 0)
            {
                return null;
            }

            // Merge meshes of LODs
            if (loadedPartsList.Count > 1)
            {
                // The first SkinnedMeshRenderer of each extra copy is merged into copy 0's first
                // one, and the extra copy is destroyed. With Lod1 | Lod2 | Lod3 that is two merges
                // and two destroys, leaving one object with the combined LOD data. A prefab with
                // no SkinnedMeshRenderer makes the [0] index throw.
                var skinnedMeshRenderer0 = loadedPartsList[0].transform.GetComponentsInChildren<SkinnedMeshRenderer>()[0];
                for (int i = 1; i < loadedPartsList.Count; ++i)
                {
                    var obj = loadedPartsList[i];
                    var skinnedMeshRenderer = obj.transform.GetComponentsInChildren<SkinnedMeshRenderer>()[0];
                    AvatarCreatorUtils.MergeMeshLod(skinnedMeshRenderer0, skinnedMeshRenderer);

                    GameObject.Destroy(obj);
                }
            }

            // The provider locates the renderer root inside copy 0. That root is what gets rebound
            // to the avatar's bones, registered in the LODGroup and returned to the caller.
            Transform generatedRendererRoot = assetProvider.GetAvatarPartsRenderersRoot(loadedPartsList[0]);

            // Rebind with bone in Prefab
            AvatarCreatorUtils.RebindBoneToTarget(avatarBase.ModelRoot, modelRootSkeleton, generatedRendererRoot);

            // Destroy LOD0
            GameObject.Destroy(loadedPartsList[0].gameObject);

            // Object.Destroy on copy 0 just above takes effect at the end of the frame, so the
            // renderer root can still be registered in the LODGroup here in the same frame.
            AddRenderersToLODGroup(avatarBase, partsType, generatedRendererRoot);

            return generatedRendererRoot;
        }

        /// <summary>
        /// Stores rendererRoot as the model root for this part, then appends one renderer per LOD
        /// level: child i for level i, or the last child once the children run out. With 3 levels
        /// and 2 children, level 0 gets child 0 and levels 1 and 2 both get child 1. Renderers
        /// already in each level are kept. A root with no children makes GetChild(-1) throw.
        /// </summary>
        private void AddRenderersToLODGroup(AvatarBase avatarBase, AvatarPartsType partsType, Transform rendererRoot)
        {
            avatarBase.SetModelRootForAvatarParts(partsType, rendererRoot);

            LODGroup lodGroup = avatarBase.ModelRoot.gameObject.GetComponent<LODGroup>();
            LOD[] lods = lodGroup.GetLODs();
            for (int i = 0; i < lods.Length; i++)
            {
                List<Renderer> renderers = new List<Renderer>(lods[i].renderers);

                Transform tr = i < rendererRoot.childCount ? rendererRoot.GetChild(i) : rendererRoot.GetChild(rendererRoot.childCount - 1);
                renderers.Add(tr.GetComponent<Renderer>());
                lods[i].renderers = renderers.ToArray();
            }

            // GetLODs returns a copy of the array, so the edited entries have no effect until they
            // are written back with SetLODs.
            lodGroup.SetLODs(lods);
        }


        /// <summary>
        /// Clears the part slot before a replacement is loaded. Only hair and glasses call this;
        /// the other parts pass their new root straight to SetModelRootForAvatarParts in
        /// AddRenderersToLODGroup.
        /// </summary>
        private void RemoveAvatarParts(AvatarBase avatarBase, AvatarPartsType partsType)
        {
            avatarBase.SetModelRootForAvatarParts(partsType, null);
        }

        /// <summary>
        /// Generate all parts of avartar by AvatarData
        /// </summary>
        /// <param name="avatarData"></param>
        /// <param name="avatarBase"></param>
        /// <param name="generateLod"></param>
        public IEnumerator GenerateAllParts(LanneVoData avatarData, AvatarBase avatarBase, AvatarGenerateLod generateLod, AssetSource assetSource, System.Action<AvatarBase> finishCallback)
        {
            // Runs as a coroutine: hand, upper body, lower body, feet, glasses, hair, then the
            // fat, thin and muscle blendshapes, with yield return null after each step. The
            // blendshape step reads the UpperBody and LowerBody model roots, so it must stay after
            // SetUpperbody and SetLowerbody. Every part is loaded from the provider for
            // assetSource, while the LOD set and the avatar type come from avatarBase.
            var assetProvider = GetCorrespondingAssetProvider(assetSource);

            var type = avatarBase.Type;
            var modelData = avatarData.ModelData.CustomizationData;
            var gender = modelData.gender;

            // hand
            this.SetHand(avatarBase, modelData, assetSource);
            // Each yield waits one frame, so a full build takes at least seven frames. The
            // deferred Destroy calls from the previous part have completed before the next part
            // starts.
            yield return null;

            // upperbody
            this.SetUpperbody(avatarBase, modelData, assetSource);
            yield return null;

            // lowerbody
            this.SetLowerbody(avatarBase, modelData, assetSource);
            yield return null;

            // feet
            this.SetFeet(avatarBase, modelData, assetSource);
            yield return null;

            // glasses
            this.SetGlasses(avatarBase, modelData, assetSource);
            yield return null;

            // hair
            SetHair(avatarBase, modelData, assetSource);
            yield return null;

            // fat thin and muscle rate
            SetFatThinAndMuscleRateFromData(avatarBase, modelData);
            yield return null;
            
            // The callback runs only if the coroutine gets this far. An exception in any step ends
            // the coroutine, and then finishCallback is never invoked.
            finishCallback?.Invoke(avatarBase);
        }

        /// <summary>
        /// Always uses the local provider, whatever source the avatar was built from. The eye color
        /// is baked into a new texture built from the cached albedo and mask, and the same texture
        /// goes on both eyes. Reading Renderer.material gives each renderer its own material
        /// instance, so the change does not spread to other avatars that share the asset material.
        /// </summary>
        public void SetEyesColor(AvatarBase avatarBase, LanneVoModelData avatarModelData)
        {
            var leftEye = avatarBase.LeftEyeRenderer;
            var rightEye = avatarBase.RightEyeRenderer;

            var assetProvider = GetCorrespondingAssetProvider(AssetSource.Local);
            if (assetProvider == null)
            {
                Debug.LogError("[AvatarDecorator::SetEyesColor] Local AvatarAssetProvider not found!");
                return;
            }
            // The color is parsed before any texture work, and it is only used by
            // GenerateEyeBallTexture below.
            Color color = AvatarCreatorUtils.GetColor(avatarModelData.eyeColor);

            if (eyeballAlbedoTexture == null)
            {
                eyeballAlbedoTexture = assetProvider.LoadEyeballAlbedoTexture();
            }
            if (eyeballColorMask == null)
            {
                eyeballColorMask = assetProvider.LoadEyeballColorMaskTexture();
            }

            // If composition fails, the method logs and returns early, so both eyes keep their
            // previous texture and shader.
            var tex = AvatarTextureUtils.GenerateEyeBallTexture(eyeballAlbedoTexture, eyeballColorMask, color);
            if (tex == null)
            {
                Debug.LogError("[AvatarDecorator::SetEyesColor] GenerateEyeBallTexture failed!");
                return;
            }

            leftEye.material.mainTexture = tex;
            rightEye.material.mainTexture = tex;
            
            // Quality is read at call time. The shader is only ever swapped to the low-quality one
            // and never back, so a later switch to high quality does not revert eyes that were
            // already changed.
            if(AvatarCreatorManager.Quality == RenderingQuality.LowQuality)
            {
                leftEye.material.shader = Shader.Find("AvatarSDK/Bumped Diffuse");
                rightEye.material.shader = Shader.Find("AvatarSDK/Bumped Diffuse");
            }
        }

        /// <summary>
        /// Loads the upper body part for the avatar's own LOD set and type, then colors it.
        /// Coloring only happens when a part actually loaded; otherwise nothing in the scene
        /// changes.
        /// </summary>
        public void SetUpperbody(AvatarBase avatarBase, LanneVoModelData modelData, AssetSource assetSource = AssetSource.Local)
        {
            var assetProvider = GetCorrespondingAssetProvider(assetSource);

            var renderRoot = GenerateAvatarPartsById(modelData.upperBodyStyle, avatarBase, (AvatarGender)modelData.gender, avatarBase.GeneratedLod, avatarBase.Type, AvatarPartsType.UpperBody, assetProvider);
            if (renderRoot != null)
            {
                var upperbodyRenderers = renderRoot.GetComponentsInChildren<Renderer>();
                SetUpperbodyColor(avatarBase, modelData, upperbodyRenderers, assetSource);
            }
        }

        /// <summary>
        /// Composes one texture for all upper body renderers. The base inputs are albedo, a skin
        /// mask and two color masks from the style id. The pattern field then selects one of three
        /// cases, described at the branch below.
        /// </summary>
        private void SetUpperbodyColor(AvatarBase avatarBase, LanneVoModelData avatarModelData, Renderer[] upperbodyRenderers, AssetSource assetSource = AssetSource.Local)
        {
            if (avatarBase.Type != AvatarType.Stylized && avatarBase.Type != AvatarType.Realistic)
            {
                Debug.LogError("[AvatarDecorator::SetUpperbodyColor] SetUpperbodyColor does not support the type of avatar: " + avatarBase.Type.ToString());
                return;
            }

            var upperbodyIdString = avatarModelData.upperBodyStyle;
            var upperbodyColorString = avatarModelData.upperBodyColor;
            var upperbodyColor2String = avatarModelData.upperBodyColor2;
            // These two locals hold the first and second upper body pattern ids. Their names are
            // kept as they stand.
            var String = avatarModelData.upperBodyPatternStyle;
            var String2 = avatarModelData.upperBodyPatternStyle2;
            var skinColorString = avatarModelData.skinColor;

            AvatarAssetProvider assetProvider = GetCorrespondingAssetProvider(assetSource);

            // Load Texture
            var albedo = assetProvider.LoadAvatarPartsTextureAsset(upperbodyIdString, (AvatarGender)(avatarModelData.gender), avatarBase.Type, AvatarPartsType.UpperBody, AvatarBodyPartTextureType.AlbedoMap);
            // The skin mask and both color masks come from the same style id and gender as the
            // albedo. Mask index 1 pairs with upperColor and mask index 2 with upperColor2 in the
            // composition call.
            var skinMask = assetProvider.LoadAvatarPartsTextureAsset(upperbodyIdString, (AvatarGender)(avatarModelData.gender), avatarBase.Type, AvatarPartsType.UpperBody, AvatarBodyPartTextureType.SkinMask);
            var colorMask1 = assetProvider.LoadAvatarPartsTextureAsset(upperbodyIdString, (AvatarGender)(avatarModelData.gender), avatarBase.Type, AvatarPartsType.UpperBody, AvatarBodyPartTextureType.ColorMask, 1);
            var colorMask2 = assetProvider.LoadAvatarPartsTextureAsset(upperbodyIdString, (AvatarGender)(avatarModelData.gender), avatarBase.Type, AvatarPartsType.UpperBody, AvatarBodyPartTextureType.ColorMask, 2);

            // The two skin pattern inputs are never assigned in this method, so
            // GenerateBodyPartTexture always receives null for them here.
            Texture2D skinPattern = null, skinPattern2 = null, colorMaskPattern = null, colorMaskPattern2 = null;

            var upperColor = AvatarCreatorUtils.GetColor(upperbodyColorString);
            var upperColor2 = AvatarCreatorUtils.GetColor(upperbodyColor2String);
            // upperPatternColor is white in every path of this method, including the integer
            // pattern path, which sets it to white again.
            var upperPatternColor = Color.white;
            var skinColor = AvatarCreatorUtils.GetColor(skinColorString);

            // A pattern id containing "upperbody_pattern_id" is loaded as a texture asset into
            // both color-mask pattern slots. The second id is loaded as well, even if it is empty.
            // The solid colors stay as parsed.
            if (!string.IsNullOrEmpty(String) && String.Contains("upperbody_pattern_id"))
            {
                colorMaskPattern = assetProvider.LoadAvatarTextureAsset(String);
                colorMaskPattern2 = assetProvider.LoadAvatarTextureAsset(String2);
            }
            else if(!string.IsNullOrEmpty(String))
            {
                // Any other non-empty value must be an integer index. For example "3" loads
                // PatternAlbedoMap 3 in place of the plain albedo. A non-numeric value such as
                // "stripe" makes int.Parse throw FormatException. Null or empty skips both
                // branches and keeps the plain albedo with the parsed colors.
                var patternId = int.Parse(String);
                albedo = assetProvider.LoadAvatarPartsTextureAsset(upperbodyIdString, (AvatarGender)(avatarModelData.gender), avatarBase.Type, AvatarPartsType.UpperBody, AvatarBodyPartTextureType.PatternAlbedoMap, patternId);
                // All tints are forced to white so the baked pattern albedo shows without any
                // recoloring.
                upperColor = Color.white;
                upperColor2 = Color.white;
                upperPatternColor = Color.white;
            }


            // The arguments are grouped as albedo and skin mask, then mask 1 with its pattern and
            // color, then mask 2 with its pattern and color, then the two skin patterns, the
            // pattern color and the skin color.
            var generatedTex = AvatarTextureUtilsComputeShader.GenerateBodyPartTexture(albedo, skinMask, colorMask1, colorMaskPattern, upperColor, colorMask2, colorMaskPattern2, upperColor2, skinPattern, skinPattern2, upperPatternColor, skinColor);

            // A null result leaves every renderer with its current texture, and the low-quality
            // shader switch is skipped as well.
            if (generatedTex != null)
            {
                for (int i = 0; i < upperbodyRenderers.Length; i++)
                {
                    // One generated texture object is shared by all renderers of the part, which
                    // includes every LOD level that AddRenderersToLODGroup registered.
                    upperbodyRenderers[i].material.mainTexture = generatedTex;
                    if (AvatarCreatorManager.Quality == RenderingQuality.LowQuality)
                    {
                        upperbodyRenderers[i].material.shader = Shader.Find("AvatarSDK/Bumped Diffuse");
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as SetUpperbody, using the lower body style id and the LowerBody part type.
        /// </summary>
        public void SetLowerbody(AvatarBase avatarBase, LanneVoModelData modelData, AssetSource assetSource = AssetSource.Local)
        {
            var assetProvider = GetCorrespondingAssetProvider(assetSource);

            var renderRoot = GenerateAvatarPartsById(modelData.lowerBodyStyle, avatarBase, (AvatarGender)modelData.gender, avatarBase.GeneratedLod, avatarBase.Type, AvatarPartsType.LowerBody, assetProvider);
            if (renderRoot != null)
            {
                var lowerbodyRenderers = renderRoot.GetComponentsInChildren<Renderer>();
                SetLowerbodyColor(avatarBase, modelData, lowerbodyRenderers, assetSource);
            }
        }

        /// <summary>
        /// Mirrors SetUpperbodyColor with a single pattern. The second color-mask pattern stays
        /// null, and the second tint is always white, because the model data has only one lower
        /// body color.
        /// </summary>
        private void SetLowerbodyColor(AvatarBase avatarBase, LanneVoModelData avatarModelData, Renderer[] lowerbodyRenderers, AssetSource assetSource = AssetSource.Local)
        {
            if (avatarBase.Type != AvatarType.Stylized && avatarBase.Type != AvatarType.Realistic)
            {
                Debug.LogError("[AvatarDecorator::SetLowerbodyColor] SetLowerbodyColor does not support the type of avatar: " + avatarBase.Type.ToString());
                return;
            }

            var lowerbodyIdString = avatarModelData.lowerBodyStyle;
            var lowerbodyColorString = avatarModelData.lowerBodyColor;
            // This local holds the lower body pattern id. Its name is kept as it stands.
            var String = avatarModelData.lowerBodyPatternStyle;
            var skinColorString = avatarModelData.skinColor;

            AvatarAssetProvider assetProvider = GetCorrespondingAssetProvider(assetSource);

            // Load Texture
            var pantsAlbedoMap = assetProvider.LoadAvatarPartsTextureAsset(lowerbodyIdString, (AvatarGender)(avatarModelData.gender), avatarBase.Type, AvatarPartsType.LowerBody, AvatarBodyPartTextureType.AlbedoMap);
            // Mask index 1 pairs with pantsColor, and mask index 2 with pantsColor2, which is
            // white.
            var pantsSkinMask = assetProvider.LoadAvatarPartsTextureAsset(lowerbodyIdString, (AvatarGender)(avatarModelData.gender), avatarBase.Type, AvatarPartsType.LowerBody, AvatarBodyPartTextureType.SkinMask);
            var pantsColorMask1 = assetProvider.LoadAvatarPartsTextureAsset(lowerbodyIdString, (AvatarGender)(avatarModelData.gender), avatarBase.Type, AvatarPartsType.LowerBody, AvatarBodyPartTextureType.ColorMask, 1);
            var pantsColorMask2 = assetProvider.LoadAvatarPartsTextureAsset(lowerbodyIdString, (AvatarGender)(avatarModelData.gender), avatarBase.Type, AvatarPartsType.LowerBody, AvatarBodyPartTextureType.ColorMask, 2);


            // Both skin patterns and the second color-mask pattern are never assigned here, so
            // they reach the texture composition as null.
            Texture2D skinPattern = null, skinPattern2 = null, colorMaskPattern = null, colorMaskPattern2 = null;

            var pantsColor = AvatarCreatorUtils.GetColor(lowerbodyColorString);
            var pantsColor2 = Color.white;
            var pantsPatternColor = Color.white;
            var skinColor = AvatarCreatorUtils.GetColor(skinColorString);

            // An id containing "lowerbody_pattern_id" fills only the first color-mask pattern
            // slot; pantsColor still tints it.
            if (!string.IsNullOrEmpty(String) && String.Contains("lowerbody_pattern_id"))
            {
                colorMaskPattern = assetProvider.LoadAvatarTextureAsset(String);
            }
            else if(!string.IsNullOrEmpty(String))
            {
                // Any other non-empty value is parsed as an integer pattern index, and a
                // non-numeric value throws FormatException. The pattern albedo then replaces the
                // plain albedo, and all tints become white.
                var patternId = int.Parse(String);
                pantsAlbedoMap = assetProvider.LoadAvatarPartsTextureAsset(lowerbodyIdString, (AvatarGender)(avatarModelData.gender), avatarBase.Type, AvatarPartsType.LowerBody, AvatarBodyPartTextureType.PatternAlbedoMap, patternId);
                pantsColor = Color.white;
                pantsColor2 = Color.white;
                pantsPatternColor = Color.white;
            }

            // Same argument layout as the upper body call, with colorMaskPattern2 always null in
            // this method.
            var generatedTex = AvatarTextureUtilsComputeShader.GenerateBodyPartTexture(pantsAlbedoMap, pantsSkinMask, pantsColorMask1, colorMaskPattern, pantsColor, pantsColorMask2, colorMaskPattern2, pantsColor2, skinPattern, skinPattern2, pantsPatternColor, skinColor);

            // Skipped entirely when composition fails; the renderers keep their old texture and
            // shader.
            if (generatedTex != null)
            {
                for (int i = 0; i < lowerbodyRenderers.Length; i++)
                {
                    lowerbodyRenderers[i].material.mainTexture = generatedTex;

                    if (AvatarCreatorManager.Quality == RenderingQuality.LowQuality)
                    {
                        lowerbodyRenderers[i].material.shader = Shader.Find("AvatarSDK/Bumped Diffuse");
                    }
                }
            }
        }

        /// <summary>
        /// The hand part has no style: an empty id is passed, so the provider resolves hands from
        /// gender, type and LOD alone.
        /// </summary>
        public void SetHand(AvatarBase avatarBase, LanneVoModelData modelData, AssetSource assetSource = AssetSource.Local)
        {
            var assetProvider = GetCorrespondingAssetProvider(assetSource);

            // Hands go through the same LOD merge, rebind and LODGroup steps as the clothing
            // parts.
            var renderRoot = GenerateAvatarPartsById("", avatarBase, (AvatarGender)modelData.gender, avatarBase.GeneratedLod, avatarBase.Type, AvatarPartsType.Hand, assetProvider);
            if (renderRoot != null)
            {
                var handRenderers = renderRoot.GetComponentsInChildren<Renderer>();

                SetHandColor(avatarBase, modelData, handRenderers, assetSource);
            }
        }

        /// <summary>
        /// Hand coloring only applies skin color. Both color tints and the pattern color are white,
        /// and no pattern textures are loaded.
        /// </summary>
        private void SetHandColor(AvatarBase avatarBase, LanneVoModelData avatarModelData, Renderer[] handRenderers, AssetSource assetSource = AssetSource.Local)
        {
            if (avatarBase.Type != AvatarType.Stylized && avatarBase.Type != AvatarType.Realistic)
            {
                Debug.LogError("[AvatarDecorator::SetHandColor] SetHandColor does not support the type of avatar: " + avatarBase.Type.ToString());
                return;
            }

            // Matches the empty id used when loading the hand model, so the textures resolve to
            // the same hand asset.
            var handIdString = "";
            var skinColorString = avatarModelData.skinColor;

            AvatarAssetProvider assetProvider = GetCorrespondingAssetProvider(assetSource);

            // Load Texture
            var albedo = assetProvider.LoadAvatarPartsTextureAsset(handIdString, (AvatarGender)(avatarModelData.gender), avatarBase.Type, AvatarPartsType.Hand, AvatarBodyPartTextureType.AlbedoMap);
            var skinMask = assetProvider.LoadAvatarPartsTextureAsset(handIdString, (AvatarGender)(avatarModelData.gender), avatarBase.Type, AvatarPartsType.Hand, AvatarBodyPartTextureType.SkinMask);
            var colorMask1 = assetProvider.LoadAvatarPartsTextureAsset(handIdString, (AvatarGender)(avatarModelData.gender), avatarBase.Type, AvatarPartsType.Hand, AvatarBodyPartTextureType.ColorMask, 1);
            var colorMask2 = assetProvider.LoadAvatarPartsTextureAsset(handIdString, (AvatarGender)(avatarModelData.gender), avatarBase.Type, AvatarPartsType.Hand, AvatarBodyPartTextureType.ColorMask, 2);

            // None of these are assigned later, so the composition gets null for every pattern
            // input.
            Texture2D skinPattern = null, skinPattern2 = null, colorMaskPattern = null, colorMaskPattern2 = null;

            // With all tints white, only skinColor through the skin mask changes the result.
            var color = Color.white;
            var color2 = Color.white;
            var patternColor = Color.white;
            var skinColor = AvatarCreatorUtils.GetColor(skinColorString);

            // Uses the same argument layout as the clothing parts, with white tints and null
            // patterns.
            var generatedTex = AvatarTextureUtilsComputeShader.GenerateBodyPartTexture(albedo, skinMask, colorMask1, colorMaskPattern, color, colorMask2, colorMaskPattern2, color2, skinPattern, skinPattern2, patternColor, skinColor);

            // A failed composition leaves the hand renderers unchanged.
            if (generatedTex != null)
            {
                for (int i = 0; i < handRenderers.Length; i++)
                {
                    handRenderers[i].material.mainTexture = generatedTex;
                    if (AvatarCreatorManager.Quality == RenderingQuality.LowQuality)
                    {
                        handRenderers[i].material.shader = Shader.Find("AvatarSDK/Bumped Diffuse");
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as SetUpperbody for the feet style id, with coloring done by SetFeetColor.
        /// </summary>
        public void SetFeet(AvatarBase avatarBase, LanneVoModelData modelData, AssetSource assetSource = AssetSource.Local)
        {
            var assetProvider = GetCorrespondingAssetProvider(assetSource);

            var renderRoot = GenerateAvatarPartsById(modelData.feetStyle, avatarBase, (AvatarGender)modelData.gender, avatarBase.GeneratedLod, avatarBase.Type, AvatarPartsType.Feet, assetProvider);
            if (renderRoot != null)
            {
                var feetRenderers = renderRoot.GetComponentsInChildren<Renderer>();
                SetFeetColor(avatarBase, modelData, feetRenderers, assetSource);
            }
        }

        /// <summary>
        /// Mirrors SetLowerbodyColor for feet, with one solid color, a white second tint and one
        /// optional pattern.
        /// </summary>
        private void SetFeetColor(AvatarBase avatarBase, LanneVoModelData avatarModelData, Renderer[] feetRenderers, AssetSource assetSource = AssetSource.Local)
        {
            if (avatarBase.Type != AvatarType.Stylized && avatarBase.Type != AvatarType.Realistic)
            {
                Debug.LogError("[AvatarDecorator::SetFeetColor] SetFeetColor does not support the type of avatar: " + avatarBase.Type.ToString());
                return;
            }

            var feetIdString = avatarModelData.feetStyle;
            var feetColorString = avatarModelData.feetColor;
            // This local holds the feet pattern id. Its name is kept as it stands.
            var String = avatarModelData.feetPatternStyle;
            var skinColorString = avatarModelData.skinColor;

            AvatarAssetProvider assetProvider = GetCorrespondingAssetProvider(assetSource);

            // Load Texture
            var albedo = assetProvider.LoadAvatarPartsTextureAsset(feetIdString, (AvatarGender)(avatarModelData.gender), avatarBase.Type, AvatarPartsType.Feet, AvatarBodyPartTextureType.AlbedoMap);
            // Mask index 1 pairs with the feet color, and mask index 2 with white.
            var skinMask = assetProvider.LoadAvatarPartsTextureAsset(feetIdString, (AvatarGender)(avatarModelData.gender), avatarBase.Type, AvatarPartsType.Feet, AvatarBodyPartTextureType.SkinMask);
            var colorMask1 = assetProvider.LoadAvatarPartsTextureAsset(feetIdString, (AvatarGender)(avatarModelData.gender), avatarBase.Type, AvatarPartsType.Feet, AvatarBodyPartTextureType.ColorMask, 1);
            var colorMask2 = assetProvider.LoadAvatarPartsTextureAsset(feetIdString, (AvatarGender)(avatarModelData.gender), avatarBase.Type, AvatarPartsType.Feet, AvatarBodyPartTextureType.ColorMask, 2);

            // Skin patterns and the second color-mask pattern stay null for feet.
            Texture2D skinPattern = null, skinPattern2 = null, colorMaskPattern = null, colorMaskPattern2 = null;

            // Only the first tint comes from the data. The second tint and the pattern color are
            // fixed to white.
            var color = AvatarCreatorUtils.GetColor(feetColorString);
            var color2 = Color.white;
            var patternColor = Color.white;
            var skinColor = AvatarCreatorUtils.GetColor(skinColorString);

            // An id containing "feet_pattern_id" is loaded as a color-mask pattern and tinted by
            // the feet color.
            if (!string.IsNullOrEmpty(String) && String.Contains("feet_pattern_id"))
            {
                colorMaskPattern = assetProvider.LoadAvatarTextureAsset(String);
            }
            else if(!string.IsNullOrEmpty(String))
            {
                // Otherwise a non-empty value must parse as an integer, and the pattern albedo
                // then replaces the plain one. For example "2" loads PatternAlbedoMap 2 with all
                // tints white.
                var patternId = int.Parse(String);
                albedo = assetProvider.LoadAvatarPartsTextureAsset(feetIdString, (AvatarGender)(avatarModelData.gender), avatarBase.Type, AvatarPartsType.Feet, AvatarBodyPartTextureType.PatternAlbedoMap, patternId);
                color = Color.white;
                color2 = Color.white;
                patternColor = Color.white;
            }

            // Composes the feet texture with the same argument layout as the other body parts.
            var generatedTex = AvatarTextureUtilsComputeShader.GenerateBodyPartTexture(albedo, skinMask, colorMask1, colorMaskPattern, color, colorMask2, colorMaskPattern2, color2, skinPattern, skinPattern2, patternColor, skinColor);

            if (generatedTex != null)
            {
                for (int i = 0; i < feetRenderers.Length; i++)
                {
                    feetRenderers[i].material.mainTexture = generatedTex;

                    if (AvatarCreatorManager.Quality == RenderingQuality.LowQuality)
                    {
                        feetRenderers[i].material.shader = Shader.Find("AvatarSDK/Bumped Diffuse");
                    }
                }
            }
        }

        /// <summary>
        /// Hair is loaded by the avatar-type decorator rather than GenerateAvatarPartsById, so this
        /// method registers the LODGroup renderers itself. The hair slot is cleared first, so if
        /// LoadHair returns null the avatar is left with no hair root.
        /// </summary>
        public void SetHair(AvatarBase avatarBase, LanneVoModelData modelData, AssetSource assetSource = AssetSource.Local)
        {
            RemoveAvatarParts(avatarBase, AvatarPartsType.Hair);

            // Throws KeyNotFoundException if InitAvatarTypeDecorator has not run or the type is
            // not registered.
            AvatarDecoratorByType avatarDecorator = this.avatarDecoratorByTypeDict[avatarBase.Type];
            var assetProvider = GetCorrespondingAssetProvider(assetSource);

            var renderRoot = avatarDecorator.LoadHair(modelData.hairStyle, avatarBase, (AvatarGender)modelData.gender, avatarBase.GeneratedLod, avatarBase.Type, AvatarPartsType.Hair, assetProvider);
            if (renderRoot != null)
            {
                // The new root is added for culling before the renderers are collected and
                // colored.
                avatarBase.AddCullingTransform(renderRoot);

                var hairRenderers = renderRoot.GetComponentsInChildren<Renderer>();

                SetHairColor(avatarBase, modelData, hairRenderers, assetSource);

                // The texture is set first and then the renderers go into the LODGroup, so every
                // LOD level shows the colored hair.
                AddRenderersToLODGroup(avatarBase, AvatarPartsType.Hair, renderRoot);
            }
        }

        /// <summary>
        /// Composes hair color from albedo and color mask 1 only; every other input is null or
        /// white.
        /// </summary>
        private void SetHairColor(AvatarBase avatarBase, LanneVoModelData avatarModelData, Renderer[] hairRenderers, AssetSource assetSource = AssetSource.Local)
        {
            // Each guard logs and returns early, leaving the hair texture as loaded.
            if(avatarBase == null)
            {
                Debug.LogError("[AvatarDecorator::SetHairColor] avatarBase is null");
                return;
            }
            
            if (hairRenderers == null)
            {
                Debug.LogError("[AvatarDecorator::SetHairColor] hairRenderers is null");
                return;
            }

            // Only Stylized and Realistic avatars go on to the color step.
            if (avatarBase.Type != AvatarType.Stylized && avatarBase.Type != AvatarType.Realistic)
            {
                Debug.LogError("[AvatarDecorator::SetHairColor] SetHairColor does not support the type of avatar: " + avatarBase.Type.ToString());
                return;
            }

            var hairIdString = avatarModelData.hairStyle;
            Debug.Log("[AvatarDecorator::SetHairColor] hairIdString: " + hairIdString);

            // Hair that the type decorator marks as not color-modifiable keeps its own texture and
            // shader untouched. Only a plain log records the skip.
            if(!avatarDecoratorByTypeDict[avatarBase.Type].IsColorModifiableHair(hairIdString))
            {
                Debug.Log("Not color modifiable hair: " + hairIdString);
                return;
            }
            
            var hairColorString = avatarModelData.hairColor;
            Debug.Log("[AvatarDecorator::SetHairColor] hairColorString: " + hairColorString);

            // Unlike the body color methods, this one checks for a missing provider and logs
            // instead of throwing.
            AvatarAssetProvider assetProvider = GetCorrespondingAssetProvider(assetSource);
            if(assetProvider == null)
            {
                Debug.LogError("[AvatarDecorator::SetHairColor] assetProvider is null");
                return;
            }

            // Load Texture
            var albedo = assetProvider.LoadAvatarPartsTextureAsset(hairIdString, (AvatarGender)(avatarModelData.gender), avatarBase.Type, AvatarPartsType.Hair, AvatarBodyPartTextureType.AlbedoMap);
            // Hair uses a single color mask; mask index 2 is never loaded.
            var colorMask1 = assetProvider.LoadAvatarPartsTextureAsset(hairIdString, (AvatarGender)(avatarModelData.gender), avatarBase.Type, AvatarPartsType.Hair, AvatarBodyPartTextureType.ColorMask, 1);
            
            // The parsed hair color is the only tint applied to the mask; every other color passed
            // below is white.
            var hairColor = AvatarCreatorUtils.GetColor(hairColorString);

            // Skin mask, second mask, all patterns and the skin color are passed as null or white,
            // so only the mask 1 region takes the hair color.
            var generatedTex = AvatarTextureUtilsComputeShader.GenerateBodyPartTexture(albedo, null, colorMask1, null, hairColor, null, null, Color.white, null, null, Color.white, Color.white);

            // A failed composition leaves the hair with its loaded material.
            if (generatedTex != null)
            {
                for (int i = 0; i < hairRenderers.Length; i++)
                {
                    hairRenderers[i].material.mainTexture = generatedTex;
                
                    // Hair is the only part that sets a shader in both quality branches. High
                    // quality always switches to the double-sided standard shader, even if the
                    // material had another one.
                    if (AvatarCreatorManager.Quality == RenderingQuality.LowQuality)
                    {
                        hairRenderers[i].material.shader = Shader.Find("AvatarSDK/Bumped Diffuse");
                    }
                    else
                    {
                        // Shader.Find returns null when the named shader is not included in the
                        // build.
                        hairRenderers[i].material.shader = Shader.Find("Standard-DoubleSided");
                    }
                }
            }
        }

        /// <summary>
        /// Loads glasses through the avatar-type decorator, with no coloring step. The slot is
        /// cleared first, so a null result leaves the avatar without glasses.
        /// </summary>
        public void SetGlasses(AvatarBase avatarBase, LanneVoModelData modelData, AssetSource assetSource = AssetSource.Local)
        {
            RemoveAvatarParts(avatarBase, AvatarPartsType.Glasses);

            // Same dictionary lookup as SetHair; an unregistered type throws here.
            AvatarDecoratorByType avatarDecorator = this.avatarDecoratorByTypeDict[avatarBase.Type];
            var assetProvider = GetCorrespondingAssetProvider(assetSource);

            var renderRoot = avatarDecorator.LoadGlasses(modelData.glassesStyle, avatarBase, (AvatarGender)modelData.gender, avatarBase.GeneratedLod, avatarBase.Type, AvatarPartsType.Glasses, assetProvider);
            if (renderRoot != null)
            {
                // Culling and LODGroup registration happen only when glasses actually loaded.
                avatarBase.AddCullingTransform(renderRoot);

                AddRenderersToLODGroup(avatarBase, AvatarPartsType.Glasses, renderRoot);
            }
        }

        /// <summary>
        /// Splits the signed fat rate into two non-negative weights. For example 40 gives fat 40
        /// and thin 0, -25 gives fat 0 and thin 25, and 0 gives 0 for both. The muscle rate is
        /// passed through unchanged.
        /// </summary>
        public void SetFatThinAndMuscleRateFromData(AvatarBase avatarBase, LanneVoModelData modelData)
        {
            var fatValue = modelData.bodyTypeFatRate >= 0f ? modelData.bodyTypeFatRate : 0f;
            // At exactly 0 both comparisons hold, and both weights become 0.
            var thinValue = modelData.bodyTypeFatRate <= 0f ? -modelData.bodyTypeFatRate : 0f;
            // The muscle rate is not clamped or split, so it goes to the "Strong" shapes exactly
            // as stored.
            var muscleValue = modelData.bodyTypeMuscleRate;

            Debug.Log("[AvatarDecorator::SetFatThinAndMuscleRateFromData] fatValue:" + fatValue + " thinValue:" + thinValue + " muscleValue:" + muscleValue);

            // Head
            var headRenderers = avatarBase.HeadModelRoot.GetComponentsInChildren<SkinnedMeshRenderer>();
            // The head only takes the fat weight on its chubby shape. Thinness and muscle are
            // never applied to the head.
            for (int i = 0; i < headRenderers.Length; ++i)
            {
                // GetBlendShapeIndex returns -1 for a mesh without the shape, and such renderers
                // are skipped rather than treated as errors.
                var blendShapeIndex = headRenderers[i].sharedMesh.GetBlendShapeIndex(headFatThinBlendshapeName);
                if (blendShapeIndex != -1)
                {
                    headRenderers[i].SetBlendShapeWeight(blendShapeIndex, fatValue);
                }
            }

            // Upperbody
            SkinnedMeshRenderer[] upperbodyRenderers = avatarBase.GetAvatarPartsModelRoot(AvatarPartsType.UpperBody).GetComponentsInChildren<SkinnedMeshRenderer>();
            // Reads the upper body root set during part generation. If GetAvatarPartsModelRoot
            // returns null, this line throws, so the upper body must have been generated first.
            for (int i = 0; i < upperbodyRenderers.Length; ++i)
            {
                {
                    // Each inner block looks up one prefixed shape and sets its weight, so a mesh
                    // can carry any subset of the fat, skinny and strong shapes.
                    var blendShapeIndex = upperbodyRenderers[i].sharedMesh.GetBlendShapeIndex("Upper." + bodyTypeFatBlendshapeName);
                    if (blendShapeIndex != -1)
                    {
                        upperbodyRenderers[i].SetBlendShapeWeight(blendShapeIndex, fatValue);
                    }
                }

                {
                    var blendShapeIndex = upperbodyRenderers[i].sharedMesh.GetBlendShapeIndex("Upper." + bodyTypeSkinnyBlendshapeName);
                    if (blendShapeIndex != -1)
                    {
                        upperbodyRenderers[i].SetBlendShapeWeight(blendShapeIndex, thinValue);
                    }
                }

                {
                    var blendShapeIndex = upperbodyRenderers[i].sharedMesh.GetBlendShapeIndex("Upper." + bodyTypeStrongBlendshapeName);
                    if (blendShapeIndex != -1)
                    {
                        upperbodyRenderers[i].SetBlendShapeWeight(blendShapeIndex, muscleValue);
                    }
                }
            }

            // Lowerbody
            SkinnedMeshRenderer[] lowerbodyRenderers = avatarBase.GetAvatarPartsModelRoot(AvatarPartsType.LowerBody).GetComponentsInChildren<SkinnedMeshRenderer>();
            // Same three weights for the lower body, using the "Lower." prefix and the lower body
            // root.
            for (int i = 0; i < lowerbodyRenderers.Length; ++i)
            {
                {
                    var blendShapeIndex = lowerbodyRenderers[i].sharedMesh.GetBlendShapeIndex("Lower." + bodyTypeFatBlendshapeName);
                    if (blendShapeIndex != -1)
                    {
                        lowerbodyRenderers[i].SetBlendShapeWeight(blendShapeIndex, fatValue);
                    }
                }

                {
                    var blendShapeIndex = lowerbodyRenderers[i].sharedMesh.GetBlendShapeIndex("Lower." + bodyTypeSkinnyBlendshapeName);
                    if (blendShapeIndex != -1)
                    {
                        lowerbodyRenderers[i].SetBlendShapeWeight(blendShapeIndex, thinValue);
                    }
                }

                {
                    var blendShapeIndex = lowerbodyRenderers[i].sharedMesh.GetBlendShapeIndex("Lower." + bodyTypeStrongBlendshapeName);
                    if (blendShapeIndex != -1)
                    {
                        lowerbodyRenderers[i].SetBlendShapeWeight(blendShapeIndex, muscleValue);
                    }
                }
            }
        }

        /// <summary>
        /// Same fat and thin split as SetFatThinAndMuscleRateFromData, but for a live value. The
        /// "Strong" shapes are left as they are.
        /// </summary>
        public void SetFatThinRate(AvatarBase avatarBase, float fatThinValue)
        {
            // For example 30 gives fat 30 and thin 0, while -30 gives fat 0 and thin 30.
            var fatValue = fatThinValue >= 0f ? fatThinValue : 0f;
            var thinValue = fatThinValue <= 0f ? -fatThinValue : 0f;

            Debug.Log("[AvatarDecorator::SetFatThinRate] fatValue:" + fatValue + " thinValue:" + thinValue);

            // Head
            var headRenderers = avatarBase.HeadModelRoot.GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < headRenderers.Length; ++i)
            {
                var blendShapeIndex = headRenderers[i].sharedMesh.GetBlendShapeIndex(headFatThinBlendshapeName);
                if (blendShapeIndex != -1)
                {
                    headRenderers[i].SetBlendShapeWeight(blendShapeIndex, fatValue);
                }
            }

            // Upperbody
            SkinnedMeshRenderer[] upperbodyRenderers = avatarBase.GetAvatarPartsModelRoot(AvatarPartsType.UpperBody).GetComponentsInChildren<SkinnedMeshRenderer>();
            // Only the fat and skinny shapes are written on the upper body here.
            for (int i = 0; i < upperbodyRenderers.Length; ++i)
            {
                {
                    var blendShapeIndex = upperbodyRenderers[i].sharedMesh.GetBlendShapeIndex("Upper." + bodyTypeFatBlendshapeName);
                    if (blendShapeIndex != -1)
                    {
                        upperbodyRenderers[i].SetBlendShapeWeight(blendShapeIndex, fatValue);
                    }
                }

                {
                    
                    var blendShapeIndex = upperbodyRenderers[i].sharedMesh.GetBlendShapeIndex("Upper." + bodyTypeSkinnyBlendshapeName);
                    if (blendShapeIndex != -1)
                    {
                        upperbodyRenderers[i].SetBlendShapeWeight(blendShapeIndex, thinValue);
                    }
                }
            }

            // Lowerbody
            SkinnedMeshRenderer[] lowerbodyRenderers = avatarBase.GetAvatarPartsModelRoot(AvatarPartsType.LowerBody).GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < lowerbodyRenderers.Length; ++i)
            {
                {
                    var blendShapeIndex = lowerbodyRenderers[i].sharedMesh.GetBlendShapeIndex("Lower." + bodyTypeFatBlendshapeName);
                    if (blendShapeIndex != -1)
                    {
                        lowerbodyRenderers[i].SetBlendShapeWeight(blendShapeIndex, fatValue);
                    }
                }

                {
                    var blendShapeIndex = lowerbodyRenderers[i].sharedMesh.GetBlendShapeIndex("Lower." + bodyTypeSkinnyBlendshapeName);
                    if (blendShapeIndex != -1)
                    {
                        lowerbodyRenderers[i].SetBlendShapeWeight(blendShapeIndex, thinValue);
                    }
                }
            }
        }

        /// <summary>
        /// Writes only the "Strong" shapes on the upper and lower body. The head and the fat and
        /// thin shapes are left as they are.
        /// </summary>
        public void SetMuscleRate(AvatarBase avatarBase, float muscleValue)
        {
            Debug.Log("[AvatarDecorator::SetMuscleRate] muscleValue:" + muscleValue);

            // Upperbody
            var upperbodyRenderers = avatarBase.GetAvatarPartsModelRoot(AvatarPartsType.UpperBody).GetComponentsInChildren<SkinnedMeshRenderer>();
            // Renderers whose mesh lacks the prefixed "Strong" shape are skipped.
            for (int i = 0; i < upperbodyRenderers.Length; ++i)
            {
                var blendShapeIndex = upperbodyRenderers[i].sharedMesh.GetBlendShapeIndex("Upper." + bodyTypeStrongBlendshapeName);
                if (blendShapeIndex != -1)
                {
                    upperbodyRenderers[i].SetBlendShapeWeight(blendShapeIndex, muscleValue);
                }
            }

            // Lowerbody
            var lowerbodyRenderers = avatarBase.GetAvatarPartsModelRoot(AvatarPartsType.LowerBody).GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < lowerbodyRenderers.Length; ++i)
            {
                var blendShapeIndex = lowerbodyRenderers[i].sharedMesh.GetBlendShapeIndex("Lower." + bodyTypeStrongBlendshapeName);
                if (blendShapeIndex != -1)
                {
                    lowerbodyRenderers[i].SetBlendShapeWeight(blendShapeIndex, muscleValue);
                }
            }
        }

        /// <summary>
        /// Public entry for recoloring hair that is already loaded. It collects every renderer
        /// under hairRoot and uses the default Local source for the texture lookups.
        /// </summary>
        public void SetHairColor(AvatarBase avatarBase, LanneVoModelData modelData, Transform hairRoot)
        {
            var hairRenderers = hairRoot.GetComponentsInChildren<Renderer>();
            SetHairColor(avatarBase, modelData, hairRenderers);
        }

        /// <summary>
        /// Realistic avatars keep their face texture; only the material color is tinted with the
        /// skin tone. Inactive head renderers are included as well.
        /// </summary>
        private void SetRealisticAvatarFaceColor(AvatarBase avatarBase, LanneVoModelData modelData)
        {
            var headRenderers = avatarBase.HeadModelRoot.GetComponentsInChildren<SkinnedMeshRenderer>(true);
            // The skin tone is converted with AvatarModelUtils.GetUnityColor, while every other
            // color in this class is parsed with AvatarCreatorUtils.GetColor.
            var skinColor = AvatarModelUtils.GetUnityColor(modelData.skinTone);

            for (int i = 0; i < headRenderers.Length; i++)
            {
                headRenderers[i].material.color = skinColor;

                if(AvatarCreatorManager.Quality == RenderingQuality.LowQuality)
                {
                    headRenderers[i].material.shader = Shader.Find("AvatarSDK/Bumped Diffuse");
                }
            }

            // Set lower jaw material
            if (AvatarCreatorManager.Quality == RenderingQuality.LowQuality)
            {
                // The jaw is only touched in low quality, to match the head shader. Its color is
                // never tinted.
                var jawRenderers = avatarBase.JawModelRoot.GetComponentsInChildren<SkinnedMeshRenderer>(true);
                foreach (var renderer in jawRenderers)
                {
                    renderer.material.shader = Shader.Find("AvatarSDK/Bumped Diffuse");
                }
            }
        }

        /// <summary>
        /// Stylized faces are fully recomposed through SetFacialDecoration from the local provider.
        /// Realistic faces only get a color tint, and None does nothing.
        /// </summary>
        private void SetFaceColor(AvatarBase avatarBase, LanneVoModelData modelData)
        {
            switch (avatarBase.Type)
            {
                case AvatarType.Stylized:
                    SetFacialDecoration(avatarBase, modelData, AssetSource.Local);
                    break;
                case AvatarType.Realistic:
                    SetRealisticAvatarFaceColor(avatarBase, modelData);
                    break;
                case AvatarType.None:
                    break;
            }
        }

        /// <summary>
        /// Recolors parts that already exist without reloading them. Each part is found as a direct
        /// child of ModelRoot by the names "Hand", "UpperBody", "LowerBody" and "Feet", and a
        /// missing child is skipped. All lookups use the default Local source, whichever source the
        /// parts were built from.
        /// </summary>
        public void SetSkinColor(AvatarBase avatarBase, LanneVoModelData modelData)
        {
            SetFaceColor(avatarBase, modelData);

            {
                // The null-conditional makes a missing "Hand" child yield null, so the block is
                // skipped instead of throwing.
                var handRenderers = avatarBase.ModelRoot.Find("Hand")?.GetComponentsInChildren<Renderer>();
                if (handRenderers != null)
                {
                    SetHandColor(avatarBase, modelData, handRenderers);
                }
            }

            {
                // The UpperBody coloring reruns the full composition, so pattern choices and
                // clothing colors from modelData are applied again along with the new skin color.
                var bodyRenderers = avatarBase.ModelRoot.Find("UpperBody")?.GetComponentsInChildren<Renderer>();
                if (bodyRenderers != null)
                {
                    SetUpperbodyColor(avatarBase, modelData, bodyRenderers);
                }
            }

            {
                var bodyRenderers = avatarBase.ModelRoot.Find("LowerBody")?.GetComponentsInChildren<Renderer>();
                if (bodyRenderers != null)
                {
                    SetLowerbodyColor(avatarBase, modelData, bodyRenderers);
                }
            }

            {

                var bodyRenderers = avatarBase.ModelRoot.Find("Feet")?.GetComponentsInChildren<Renderer>();
                if (bodyRenderers != null)
                {
                    SetFeetColor(avatarBase, modelData, bodyRenderers);
                }
            }
        }

        /// <summary>
        /// Like SetRealisticAvatarFaceColor, but it also replaces the head texture with the one
        /// decoded from modelData.faceTexture before tinting.
        /// </summary>
        private void SetRealisticAvatarFaceTexture(AvatarBase avatarBase, LanneVoModelData modelData)
        {
            var headRenderers = avatarBase.HeadModelRoot.GetComponentsInChildren<SkinnedMeshRenderer>(true);
            var skinColor = AvatarModelUtils.GetUnityColor(modelData.skinTone);

            // Decoded once and shared by every head renderer in the loop below.
            var faceSkinTexture = AvatarCreatorUtils.GetTexture(modelData.faceTexture);

            for (int i = 0; i < headRenderers.Length; i++)
            {
                headRenderers[i].material.mainTexture = faceSkinTexture;
                headRenderers[i].material.color = skinColor;

                if(AvatarCreatorManager.Quality == RenderingQuality.LowQuality)
                {
                    headRenderers[i].material.shader = Shader.Find("AvatarSDK/Bumped Diffuse");
                }
            }

            // Set lower jaw material
            if (AvatarCreatorManager.Quality == RenderingQuality.LowQuality)
            {
                var jawRenderers = avatarBase.JawModelRoot.GetComponentsInChildren<SkinnedMeshRenderer>(true);
                foreach (var renderer in jawRenderers)
                {
                    renderer.material.shader = Shader.Find("AvatarSDK/Bumped Diffuse");
                }
            }
        }

        /// <summary>
        /// Mirrors SetFaceColor. A stylized face is recomposed the same way either way, and only
        /// the Realistic case differs between the two methods.
        /// </summary>
        public void SetFaceTexture(AvatarBase avatarBase, LanneVoModelData modelData)
        {
            switch (avatarBase.Type)
            {
                case AvatarType.Stylized:
                    SetFacialDecoration(avatarBase, modelData, AssetSource.Local);
                    break;
                case AvatarType.Realistic:
                    SetRealisticAvatarFaceTexture(avatarBase, modelData);
                    break;
                case AvatarType.None:
                    break;
            }
        }

        /// <summary>
        /// Icons always come from the local provider. Any exception during loading is swallowed and
        /// turned into null, so callers must handle a null sprite.
        /// </summary>
        public Sprite LoadAvatarPartsIcon(string assetId, string iconCustomizationString = "")
        {
            var sharedAssetProvider = GetCorrespondingAssetProvider(AssetSource.Local);

            try
            {
                return sharedAssetProvider.LoadAvatarPartsIcon(assetId, iconCustomizationString);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Also routed through the local provider. Exceptions become a null sprite.
        /// </summary>
        public Sprite LoadNftAvatarPartsIcon(string assetId, AvatarGender gender, string iconCustomizationString = "")
        {
            var sharedAssetProvider = GetCorrespondingAssetProvider(AssetSource.Local);

            try
            {
                return sharedAssetProvider.LoadNftAvatarPartsIcon(assetId, gender, iconCustomizationString);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null both when loading fails with an exception and when the provider itself
        /// returns null.
        /// </summary>
        public PartDecorationData[] LoadNftAvatarPartsDecoData(string assetId, AvatarGender gender)
        {
            var sharedAssetProvider = GetCorrespondingAssetProvider(AssetSource.Local);

            try
            {
                return sharedAssetProvider.LoadNftPartDecorationData(assetId, gender);
            }
            catch (System.Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Bakes beard, eyebrow, makeup and lip color into the stylized face texture, then puts it
        /// on all head renderers. Style textures come from the chosen provider and the lip mask
        /// from the local one. It returns true only when the composed texture was applied.
        /// </summary>
        public bool SetFacialDecoration(AvatarBase avatarBase, LanneVoModelData avatarModelData, AssetSource assetSource = AssetSource.Local)
        {
            // Realistic and None avatars are rejected with false and never reach texture work.
            if (avatarBase.Type != AvatarType.Stylized)
            {
                Debug.LogError("[AvatarDecorator::SetFacialDecoration] SetFacialDecoration does not support the type of avatar: " + avatarBase.Type.ToString());
                return false;
            }

            // Renderer is collected rather than only SkinnedMeshRenderer, so any renderer under
            // the head root gets the composed face.
            var headRenderers = avatarBase.HeadModelRoot.GetComponentsInChildren<Renderer>();

            var beardIdString = avatarModelData.beardStyle;
            var beardColorString = avatarModelData.beardColor;
            var eyeMakeupIdString = avatarModelData.makeupStyle;
            var eyeMakeupColorString = avatarModelData.makeupColor;
            var eyebrowIdString = avatarModelData.eyebrowStyle;
            var eyebrowColorString = avatarModelData.eyebrowColor;
            var lipColorString = avatarModelData.lipsColor;
            var hairColorString = avatarModelData.hairColor;

            // Both providers are checked because the style textures and the lip mask can come from
            // different sources.
            var assetProvider = GetCorrespondingAssetProvider(assetSource);
            if(assetProvider == null)
            {
                Debug.LogError("[AvatarDecorator::SetFacialDecoration] AvatarAssetProvider not found! AssetSource:" + assetSource.ToString());
                return false;
            }
            var localAssetProvider = GetCorrespondingAssetProvider(AssetSource.Local);
            if (localAssetProvider == null)
            {
                Debug.LogError("[AvatarDecorator::SetFacialDecoration] Local AvatarAssetProvider not found!");
                return false;
            }

            // Load Texture
            var beardAlbedoTexture = assetProvider.LoadAvatarTextureAsset(beardIdString);
            // Each style texture is paired with its own parsed color before composition.
            var beardColor = AvatarCreatorUtils.GetColor(beardColorString);

            var eyebrowAlbedoTexture = assetProvider.LoadAvatarTextureAsset(eyebrowIdString);
            var eyebrowColor = AvatarCreatorUtils.GetColor(eyebrowColorString);

            var makeupTexture = assetProvider.LoadAvatarTextureAsset(eyeMakeupIdString);
            var makeupColor = AvatarCreatorUtils.GetColor(eyeMakeupColorString);

            // The lip mask never depends on assetSource.
            var lipsColorMask = localAssetProvider.LoadLipColorMaskTexture();
            var lipsColor = AvatarCreatorUtils.GetColor(lipColorString);

            var hairColor = AvatarCreatorUtils.GetColor(hairColorString);

            // An empty face texture string ends the method before decoding, so the head keeps its
            // current material.
            if (string.IsNullOrEmpty(avatarModelData.faceTexture))
            {
                Debug.LogError("[AvatarDecorator::SetFacialDecoration] face texture is null or empty!!");
                return false;
            }

            // The face texture is decoded from the string stored in the model data.
            Texture2D faceBodyTexture = AvatarCreatorUtils.GetTexture(avatarModelData.faceTexture);

            // 랜덤으로 디폴트 스킨 들어가는 대응
            for (int retry = 0; retry < 10; retry++)
            {
                // The texture passes once either dimension reaches 30 pixels. For example 64x16
                // passes, while 8x8 triggers another decode. After ten retries the last result is
                // used anyway, however small it is.
                if (faceBodyTexture.width >= 30 || faceBodyTexture.height >= 30)
                {
                    break;
                }

                Debug.LogError("[AvatarDecorator::SetFacialDecoration] face texture is too small. Retry. Size: " + faceBodyTexture.width + " x " + faceBodyTexture.height);
                // The same string is decoded again on each retry; the loop only ends early when
                // the result is large enough.
                faceBodyTexture = AvatarCreatorUtils.GetTexture(avatarModelData.faceTexture);
            }

            var faceSkinColor = AvatarCreatorUtils.GetColor(avatarModelData.skinTone);
            var faceSkinAdditionalColor = faceSkinColor;
            // The added skin color is the same tone with alpha 0, while faceSkinColor keeps the
            // parsed alpha.
            faceSkinAdditionalColor.a = 0;

            // All layers go into a single GPU composition pass, and the result replaces each head
            // material's main texture.
            var composedTexture = AvatarTextureUtilsComputeShader.GenerateFaceTexture(faceBodyTexture, faceSkinColor, beardAlbedoTexture, beardColor, eyebrowAlbedoTexture, eyebrowColor, makeupTexture, makeupColor, lipsColorMask, lipsColor, faceSkinAdditionalColor);

            // On failure no head renderer is changed and false is returned.
            if (composedTexture == null)
            {
                Debug.LogError("[AvatarDecorator::SetFacialDecoration] GenerateFaceTexture failed!");
                return false;
            }

            // Every head renderer gets the same composed texture object.
            for (int i = 0; i < headRenderers.Length; i++)
            {
                headRenderers[i].material.mainTexture = composedTexture;

                if(AvatarCreatorManager.Quality == RenderingQuality.LowQuality)
                {
                    headRenderers[i].material.shader = Shader.Find("AvatarSDK/Bumped Diffuse");
                }
            }

            return true;
        }

        /// <summary>
        /// Not used (Use merged texture)
        /// </summary>
        /// <param name="avatarBase"></param>
        /// <param name="avatarModelData"></param>
        /// <param name="headRenderers"></param>
        /// <param name="assetSource"></param>
        public void SetBeard(AvatarBase avatarBase, LanneVoModelData avatarModelData, Renderer[] headRenderers, AssetSource assetSource = AssetSource.Local)
        {
            if (avatarBase.Type != AvatarType.Stylized)
            {
                Debug.LogError("[AvatarDecorator::SetBeard] Set beard does not support the type of avatar: " + avatarBase.Type.ToString());
                return;
            }

            var beardIdString = avatarModelData.beardStyle;
            var beardColorString = avatarModelData.beardColor;

            // The texture is set as a separate material property instead of being baked into the
            // face texture the way SetFacialDecoration does it.
            var beardAlbedoTexture = GetCorrespondingAssetProvider(assetSource).LoadAvatarTextureAsset(beardIdString);

            for (int i = 0; i < headRenderers.Length; i++)
            {
                // Only materials with shader properties named _BeardTex and _BeardColor show the
                // beard; the color is parsed again for each renderer.
                headRenderers[i].material.SetTexture("_BeardTex", beardAlbedoTexture);
                headRenderers[i].material.SetColor("_BeardColor", AvatarCreatorUtils.GetColor(beardColorString));
            }
        }

        /// <summary>
        /// Not used (Use merged texture)
        /// </summary>
        /// <param name="avatarBase"></param>
        /// <param name="avatarModelData"></param>
        /// <param name="headRenderers"></param>
        /// <param name="assetSource"></param>
        public void SetMakeup(AvatarBase avatarBase, LanneVoModelData avatarModelData, Renderer[] headRenderers, AssetSource assetSource = AssetSource.Local)
        {
            if (avatarBase.Type != AvatarType.Stylized)
            {
                Debug.LogError("[AvatarDecorator::SetMakeup] Set makeup does not support the type of avatar: " + avatarBase.Type.ToString());
                return;
            }

            var makeupIdString = avatarModelData.makeupStyle;
            var makeupColorString = avatarModelData.makeupColor;

            var makeupTexture = GetCorrespondingAssetProvider(assetSource).LoadAvatarTextureAsset(makeupIdString);

            for (int i = 0; i < headRenderers.Length; i++)
            {
                // Writes the makeup layer into the _MakeupTex and _MakeupColor material properties
                // of each head renderer.
                headRenderers[i].material.SetTexture("_MakeupTex", makeupTexture);
                headRenderers[i].material.SetColor("_MakeupColor", AvatarCreatorUtils.GetColor(makeupColorString));
            }
        }

        /// <summary>
        /// Not used (Use merged texture)
        /// </summary>
        /// <param name="avatarBase"></param>
        /// <param name="avatarModelData"></param>
        /// <param name="headRenderers"></param>
        /// <param name="assetSource"></param>
        public void SetEyebrow(AvatarBase avatarBase, LanneVoModelData avatarModelData, Renderer[] headRenderers, AssetSource assetSource = AssetSource.Local)
        {
            if (avatarBase.Type != AvatarType.Stylized)
            {
                Debug.LogError("[AvatarDecorator::SetEyebrow] Set eyebrow does not support the type of avatar: " + avatarBase.Type.ToString());
                return;
            }

            var eyebrowIdString = avatarModelData.eyebrowStyle;
            var eyebrowColorString = avatarModelData.eyebrowColor;

            var eyebrowTexture = GetCorrespondingAssetProvider(assetSource).LoadAvatarTextureAsset(eyebrowIdString);

            for (int i = 0; i < headRenderers.Length; i++)
            {
                // Writes the eyebrow layer into the _EyebrowTex and _EyebrowColor properties of
                // each head renderer.
                headRenderers[i].material.SetTexture("_EyebrowTex", eyebrowTexture);
                headRenderers[i].material.SetColor("_EyebrowColor", AvatarCreatorUtils.GetColor(eyebrowColorString));
            }
        }

        /// <summary>
        /// Sets only the _LipColor material property, without recomposing the face texture, so a
        /// later SetFacialDecoration bakes lips from the model data again.
        /// </summary>
        public void SetLipsColor(AvatarBase avatarBase, LanneVoModelData avatarModelData, Renderer[] headRenderers)
        {
            // Only Stylized avatars are handled; other types log an error and return.
            if (avatarBase.Type != AvatarType.Stylized)
            {
                Debug.LogError("[AvatarDecorator::SetLipsColor] Set lips does not support the type of avatar: " + avatarBase.Type.ToString());
                return;
            }

            var lipColorString = avatarModelData.lipsColor;
            var lipColor = AvatarCreatorUtils.GetColor(lipColorString);

            for (int i = 0; i < headRenderers.Length; i++)
            {
                // The color is parsed once and reused for every head renderer.
                headRenderers[i].material.SetColor("_LipColor", lipColor);
            }
        }
    }
}
