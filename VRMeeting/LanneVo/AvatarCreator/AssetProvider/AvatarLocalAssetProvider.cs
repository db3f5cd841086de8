/*
 * Finds avatar assets bundled under Resources. Four JSON text assets, each parsed once on first
 * use, map asset ids to folders, and each folder's deco_settings JSON names its model, texture,
 * icon and data files relative to that folder. Ordinary decorations resolve straight through the
 * deco table. NFT entries point to a root folder whose gender_deco_id_path file picks a male or
 * female sub-folder. Head prefabs instead use fixed paths chosen by gender, type and detail level.
 * Ids missing from a table throw KeyNotFoundException, while missing files or keys mostly give
 * null.
 */
using System.Collections.Generic;
using UnityEngine;
using ItSeez3D.SimpleJSON;
using LanneVo;
using LanneVo.AvatarCreator.AssetProvider;
using LanneVo.AvatarCreator.Decorator;

namespace LanneVo.AvatarCreator.AssetProvider
{
    using JSONObject = ItSeez3D.SimpleJSON.JSONObject;
    /// <summary>
    /// Each public method overrides AvatarAssetProvider and returns a loaded asset or null. Folder
    /// paths are joined to file names by plain concatenation, so stored folder paths must end with
    /// '/' to name a file inside the folder.
    /// </summary>
    public class AvatarLocalAssetProvider : AvatarAssetProvider
    {
        //Male Stylized Avatar Head Prefab
        private const string StylizedMaleAvatarHeadLod1PrefabPath = "AvatarPrefabs/Head/Male/OblaRaMale_Head_Prefab_WithIK_LOD1";
        private const string StylizedMaleAvatarHeadLod2PrefabPath = "AvatarPrefabs/Head/Male/OblaRaMale_Head_Prefab_WithIK_LOD2";
        private const string StylizedMaleAvatarHeadLod3PrefabPath = "AvatarPrefabs/Head/Male/OblaRaMale_Head_Prefab_WithIK_LOD3";

        //Female Stylized Avatar Head Prefab
        private const string StylizedFemaleAvatarHeadLod1PrefabPath = "AvatarPrefabs/Head/Female/OblaRaFemale_Head_Prefab_WithIK_LOD1";
        private const string StylizedFemaleAvatarHeadLod2PrefabPath = "AvatarPrefabs/Head/Female/OblaRaFemale_Head_Prefab_WithIK_LOD2";
        private const string StylizedFemaleAvatarHeadLod3PrefabPath = "AvatarPrefabs/Head/Female/OblaRaFemale_Head_Prefab_WithIK_LOD3";

        //Male Realistic Avatar Head Prefab
        private const string RealisticMaleAvatarHeadLod1PrefabPath = "AvatarPrefabs/Head/Male/MaleAvatarItseez3D_WithIK_LOD1";
        private const string RealisticMaleAvatarHeadLod2PrefabPath = "AvatarPrefabs/Head/Male/MaleAvatarItseez3D_WithIK_LOD2";
        private const string RealisticMaleAvatarHeadLod3PrefabPath = "AvatarPrefabs/Head/Male/MaleAvatarItseez3D_WithIK_LOD3";

        //Female Realistic Avatar Head Prefab
        private const string RealisticFemaleAvatarHeadLod1PrefabPath = "AvatarPrefabs/Head/Female/FemaleAvatarItseez3D_WithIK_LOD1";
        private const string RealisticFemaleAvatarHeadLod2PrefabPath = "AvatarPrefabs/Head/Female/FemaleAvatarItseez3D_WithIK_LOD2";
        private const string RealisticFemaleAvatarHeadLod3PrefabPath = "AvatarPrefabs/Head/Female/FemaleAvatarItseez3D_WithIK_LOD3";

        //Hand Made Avatar Id Path Record
        private const string HandMadeAvatarIdPathRecordPath = "AvatarHandMadePrefabs/avatar_handmade_id_path";

        //Deco Asset Id Path Record
        private const string DecoAssetIdPathRecordPath = "AvatarPrefabs/avatar_deco_id_path";

        //Texture Id Path Record
        private const string TextureIdPathRecordPath = "AvatarTextures/avatar_texture_id_path";

        //Nft Deco Asset Id Path Record
        private const string NftDecoAssetIdPathRecordPath = "AvatarPrefabs/avatar_nft_deco_id_path";

        //Eyeball Albedo Texture Path
        private const string EyeballAlbedoTexturePath = "AvatarTextures/Eyeball/EyeballWhite";

        //Eyeball Color Mask Texture Path
        private const string EyeballColorMaskTexturePath = "AvatarTextures/Eyeball/EyeballMask";

        //Lip Color Mask Texture Path
        private const string LipColorMaskTexturePath = "AvatarTextures/Lip/LipMask";

        //hand made avatar asset id path map
        private JSONObject handMadeAvatarAssetIdPathMap;
        /// <summary>
        /// Parsed on first access and then kept for the provider's lifetime. If the text asset is
        /// missing, reading .text throws NullReferenceException and nothing is cached, so the next
        /// access tries again.
        /// </summary>
        private JSONObject HandMadeAvatarAssetIdPathMap
        {
            get
            {
                if (handMadeAvatarAssetIdPathMap == null)
                {
                    var fileContent = Resources.Load<TextAsset>(HandMadeAvatarIdPathRecordPath).text;
                    handMadeAvatarAssetIdPathMap = JSON.Parse(fileContent).AsObject;
                }

                return handMadeAvatarAssetIdPathMap;
            }
        }

        //deco asset id path map
        private JSONObject decoAssetIdPathMap;
        /// <summary>
        /// Same lazy load-and-cache as the hand-made table, for the ordinary decoration table
        /// checked first by the part loaders.
        /// </summary>
        private JSONObject DecoAssetIdPathMap
        {
            get
            {
                if (decoAssetIdPathMap == null)
                {
                    var fileContent = Resources.Load<TextAsset>(DecoAssetIdPathRecordPath).text;
                    decoAssetIdPathMap = JSON.Parse(fileContent).AsObject;
                }

                return decoAssetIdPathMap;
            }
        }

        //texture id path map
        private JSONObject textureIdPathMap;
        /// <summary>
        /// Same lazy load-and-cache, for the table used only by LoadAvatarTextureAsset.
        /// </summary>
        private JSONObject TextureIdPathMap
        {
            get
            {
                if (textureIdPathMap == null)
                {
                    var fileContent = Resources.Load<TextAsset>(TextureIdPathRecordPath).text;
                    textureIdPathMap = JSON.Parse(fileContent).AsObject;
                }

                return textureIdPathMap;
            }
        }

        //nft deco asset id path map
        private JSONObject nftDecoAssetIdPathMap;
        /// <summary>
        /// Same lazy load-and-cache, for the table of NFT root folders, which is searched after the
        /// deco table.
        /// </summary>
        private JSONObject NftDecoAssetIdPathMap
        {
            get
            {
                if (nftDecoAssetIdPathMap == null)
                {
                    var fileContent = Resources.Load<TextAsset>(NftDecoAssetIdPathRecordPath).text;
                    nftDecoAssetIdPathMap = JSON.Parse(fileContent).AsObject;
                }

                return nftDecoAssetIdPathMap;
            }
        }

        /// <summary>
        /// Returns null for a null or empty id and throws for an id missing from the table. An id
        /// mapped to an empty path returns null. Otherwise it loads the prefab at the mapped path,
        /// and Resources.Load gives null if no prefab is there.
        /// </summary>
        public override GameObject LoadHandMadeAvatarAsset(string handMadeAvatarId)
        {
            Debug.Log("[AvatarPrefebAssetProvider::LoadHandMadeAvatarAsset] Hand made avatar id: " + handMadeAvatarId);
            if (string.IsNullOrEmpty(handMadeAvatarId))
            {
                return null;
            }

            if (!HandMadeAvatarAssetIdPathMap.HasKey(handMadeAvatarId))
            {
                throw new KeyNotFoundException("Key " + handMadeAvatarId + " not in HandMadeAvatarAssetIdPathMap");
            }

            // SimpleJSON nodes convert implicitly to their string value.
            string assetPath = HandMadeAvatarAssetIdPathMap[handMadeAvatarId];
            if (string.IsNullOrEmpty(assetPath))
            {
                return null;
            }
            Debug.Log("[AvatarPrefebAssetProvider::LoadHandMadeAvatarAsset] Path: " + assetPath);
            return Resources.Load<GameObject>(assetPath);
        }

        /// <summary>
        /// Nested switches choose one of twelve fixed prefab paths by gender, then type, then
        /// detail level.
        /// </summary>
        public override GameObject LoadAvatarHeadAsset(AvatarGender gender, AvatarType type, AvatarLod lod)
        {
            Debug.Log("[AvatarPrefebAssetProvider::LoadAvatarHeadAsset] Gender: " + gender + ", Type: " + type + ", Lod: " + lod);

            // Stays empty when gender, type or lod matches none of the cases below, for example
            // AvatarLod.None.
            string path = string.Empty;
            switch(gender)
            {
                //Male
                case AvatarGender.Male:
                    switch (type)
                    {
                        //Stylized
                        case AvatarType.Stylized:
                            switch(lod)
                            {
                                case AvatarLod.Lod1:
                                    path = StylizedMaleAvatarHeadLod1PrefabPath;
                                    break;

                                case AvatarLod.Lod2:
                                    path = StylizedMaleAvatarHeadLod2PrefabPath;
                                    break;

                                case AvatarLod.Lod3:
                                    path = StylizedMaleAvatarHeadLod3PrefabPath;
                                    break;
                            }
                            break;

                        //Realistic
                        case AvatarType.Realistic:
                            switch (lod)
                            {
                                case AvatarLod.Lod1:
                                    path = RealisticMaleAvatarHeadLod1PrefabPath;
                                    break;

                                case AvatarLod.Lod2:
                                    path = RealisticMaleAvatarHeadLod2PrefabPath;
                                    break;

                                case AvatarLod.Lod3:
                                    path = RealisticMaleAvatarHeadLod3PrefabPath;
                                    break;
                            }
                            break;
                    }
                    break;

                //Female
                case AvatarGender.Female:
                    switch (type)
                    {
                        //Stylized
                        case AvatarType.Stylized:
                            switch (lod)
                            {
                                case AvatarLod.Lod1:
                                    path = StylizedFemaleAvatarHeadLod1PrefabPath;
                                    break;

                                case AvatarLod.Lod2:
                                    path = StylizedFemaleAvatarHeadLod2PrefabPath;
                                    break;

                                case AvatarLod.Lod3:
                                    path = StylizedFemaleAvatarHeadLod3PrefabPath;
                                    break;
                            }
                            break;

                        //Realistic
                        case AvatarType.Realistic:
                            switch (lod)
                            {
                                case AvatarLod.Lod1:
                                    path = RealisticFemaleAvatarHeadLod1PrefabPath;
                                    break;

                                case AvatarLod.Lod2:
                                    path = RealisticFemaleAvatarHeadLod2PrefabPath;
                                    break;

                                case AvatarLod.Lod3:
                                    path = RealisticFemaleAvatarHeadLod3PrefabPath;
                                    break;
                            }
                            break;
                    }
                    break;
                    
            }
            Debug.Log("[AvatarPrefebAssetProvider::LoadAvatarHeadAsset] Path: " + path);

            return Resources.Load<GameObject>(path);
        }

        /// <summary>
        /// Only hands have a default: Male gets the male hands id and every other gender gets the
        /// female one. Every other part gets an empty id, which the loaders then look up unchanged.
        /// </summary>
        private string GetDefaultAssetId(AvatarGender gender, AvatarType avatarType, AvatarPartsType partsType)
        {
            if (partsType == AvatarPartsType.Hand)
            {
                if (gender == AvatarGender.Male)
                {
                    return "hands_male_id_0";
                }
                else
                {
                    return "hands_female_id_0";
                }
            }

            return "";
        }

        /// <summary>
        /// Resolves the asset folder, reads that folder's deco_settings and loads the model named
        /// under the key for the detail level. For example, Lod2 reads ModelLod2Path and loads the
        /// folder path followed by that value.
        /// </summary>
        public override GameObject LoadAvatarPartsModelAsset(string assetId, AvatarGender gender, AvatarType avatarType, AvatarPartsType partsType, AvatarLod lod)
        {
            if (string.IsNullOrEmpty(assetId)) {
                assetId = GetDefaultAssetId(gender, avatarType, partsType); //in case of not receiving assetId from ui
            }

            string assetPath;
            // The deco table is checked first, so an id present in both tables resolves as an
            // ordinary decoration.
            if (DecoAssetIdPathMap.HasKey(assetId))
            {
                assetPath = DecoAssetIdPathMap[assetId];
                if (string.IsNullOrEmpty(assetPath))
                {
                    return null;
                }
            }
            else if (NftDecoAssetIdPathMap.HasKey(assetId))
            {
                string rootPath = NftDecoAssetIdPathMap[assetId];
                if (string.IsNullOrEmpty(rootPath))
                {
                    return null;
                }
                // Looks for gender_deco_id_path inside the NFT root. A missing file, gender key or
                // gender path ends this lookup with null.
                var fileContent = Resources.Load<TextAsset>(rootPath + "gender_deco_id_path");
                if (fileContent == null)
                {
                    Debug.LogError("[AvatarLocalAssetProvider::LoadAvatarPartsModelAsset] gender_deco_id_path file does not exist in: " + rootPath);
                    return null;
                }
                JSONObject genderAssetIdPathMap = JSON.Parse(fileContent.text).AsObject;
                // Any gender other than Male takes the female sub-folder.
                string genderKey = gender == AvatarGender.Male ? "MaleAssetPath" : "FemaleAssetPath";

                if (!genderAssetIdPathMap.HasKey(genderKey))
                {
                    return null;
                }
                string genderAssetPath = genderAssetIdPathMap[genderKey];
                if (string.IsNullOrEmpty(genderAssetPath))
                {
                    return null;
                }
                // Root and gender sub-folder are joined. For example, root a/ plus male/ gives
                // a/male/, and deco_settings is read from there.
                assetPath = rootPath + genderAssetPath;
            }
            else
            {
                throw new KeyNotFoundException("Key " + assetId + " not in PrefabIdPathMap");
            }
        

            if (string.IsNullOrEmpty(assetPath))
            {
                return null;
            }

            TextAsset settingsTextAsset = Resources.Load<TextAsset>(assetPath + "deco_settings");
            if (settingsTextAsset == null)
            {
                Debug.LogError("deco_settings file does not exist in: " + assetPath);
                return null;
            }
            JSONObject assetInfoJSON = JSON.Parse(settingsTextAsset.text).AsObject;

            string lodKey = "";
            // None shares Lod1's key, so a caller that gives no detail level gets the Lod1 model.
            switch (lod)
            {
                case AvatarLod.None:
                case AvatarLod.Lod1:
                    lodKey = "ModelLod1Path";
                    break;

                case AvatarLod.Lod2:
                    lodKey = "ModelLod2Path";
                    break;

                case AvatarLod.Lod3:
                    lodKey = "ModelLod3Path";
                    break;
            }

            // A missing model key throws, unlike missing texture or icon keys, which return null.
            // The message names the asset id rather than the missing key.
            if (!assetInfoJSON.HasKey(lodKey))
            {
                throw new KeyNotFoundException("Key " + assetId + " not in asset settings");
            }

            // The settings value is a path relative to the asset folder.
            string resPath = assetPath + assetInfoJSON[lodKey];
            if (string.IsNullOrEmpty(resPath))
            {
                return null;
            }

            return Resources.Load<GameObject>(resPath);
        }

        /// <summary>
        /// Resolves the folder exactly like LoadAvatarPartsModelAsset, then chooses a settings key
        /// from the texture type and index. A key missing from deco_settings returns null rather
        /// than throwing.
        /// </summary>
        public override Texture2D LoadAvatarPartsTextureAsset(string assetId, AvatarGender gender, AvatarType avatarType, AvatarPartsType partsType, AvatarBodyPartTextureType textureType, int textureIndex = -1)
        {
            if (string.IsNullOrEmpty(assetId))
            {
                assetId = GetDefaultAssetId(gender, avatarType, partsType); //in case of not receiving assetId from ui
            }

            string assetPath;
            if (DecoAssetIdPathMap.HasKey(assetId))
            {
                assetPath = DecoAssetIdPathMap[assetId];
                if (string.IsNullOrEmpty(assetPath))
                {
                    return null;
                }
            }
            else if (NftDecoAssetIdPathMap.HasKey(assetId))
            {
                string rootPath = NftDecoAssetIdPathMap[assetId];
                if (string.IsNullOrEmpty(rootPath))
                {
                    return null;
                }
                var fileContent = Resources.Load<TextAsset>(rootPath + "gender_deco_id_path");
                if (fileContent == null)
                {
                    Debug.LogError("[AvatarLocalAssetProvider::LoadAvatarPartsTextureAsset] gender_deco_settings file does not exist in: " + rootPath);
                    return null;
                }
                JSONObject genderAssetIdPathMap = JSON.Parse(fileContent.text).AsObject;
                string genderKey = gender == AvatarGender.Male ? "MaleAssetPath" : "FemaleAssetPath";

                if (!genderAssetIdPathMap.HasKey(genderKey))
                {
                    return null;
                }
                string genderAssetPath = genderAssetIdPathMap[genderKey];
                if (string.IsNullOrEmpty(genderAssetPath))
                {
                    return null;
                }
                assetPath = rootPath + genderAssetPath;
            }
            else
            {
                throw new KeyNotFoundException("Key " + assetId + " not in PrefabIdPathMap");
            }
            
            if (string.IsNullOrEmpty(assetPath))
            {
                return null;
            }

            TextAsset settingsTextAsset = Resources.Load<TextAsset>(assetPath + "deco_settings");
            if (settingsTextAsset == null)
            {
                Debug.LogError("deco_settings file does not exist in: " + assetPath);
                return null;
            }
            JSONObject assetInfoJSON = JSON.Parse(settingsTextAsset.text).AsObject;

            string textureKey = "";
            switch (textureType)
            {
                case AvatarBodyPartTextureType.AlbedoMap:
                    textureKey = "AlbedoMapPath";
                    break;
                case AvatarBodyPartTextureType.SkinMask:
                    textureKey = "SkinMaskPath";
                    break;
                case AvatarBodyPartTextureType.ColorMask:
                    // Index 1 uses the unnumbered ColorMaskPath key and every other index is
                    // numbered. For example, index 2 reads ColorMask2Path.
                    if (textureIndex == 1)
                    {
                        textureKey = "ColorMaskPath";
                    }
                    else
                    {
                        textureKey = "ColorMask" + textureIndex + "Path";
                    }
                    break;
                case AvatarBodyPartTextureType.PatternAlbedoMap:
                    // Pattern keys are always numbered. For example, index 3 gives
                    // PatternAlbedoMap3Path.
                    textureKey = "PatternAlbedoMap" + textureIndex + "Path";
                    break;
            }
            // Textures not listed in the settings file count as optional: the result is null, not
            // an exception.
            if (!assetInfoJSON.HasKey(textureKey))
            {
                return null;
            }

            string resPath = assetPath + assetInfoJSON[textureKey];
            if (string.IsNullOrEmpty(resPath))
            {
                return null;
            }

            return Resources.Load<Texture2D>(resPath);
        }

        /// <summary>
        /// Unlike the other id lookups, this one never throws. A null id, an unknown id and an
        /// empty mapped path all return null.
        /// </summary>
        public override Texture2D LoadAvatarTextureAsset(string assetId)
        {
            if (string.IsNullOrEmpty(assetId) || !TextureIdPathMap.HasKey(assetId))
            {
                return null;
            }

            string assetPath = TextureIdPathMap[assetId];
            if (!string.IsNullOrEmpty(assetPath))
            {
                return Resources.Load<Texture2D>(assetPath);
            }

            return null;
        }

        /// <summary>
        /// The part prefab must carry ModelPrefabStructureMarker on its root object. Otherwise
        /// GetComponent gives null and reading rendererRoot throws.
        /// </summary>
        public override Transform GetAvatarPartsRenderersRoot(GameObject partsGo)
        {
            return partsGo.GetComponent<LanneVo.Model.ModelPrefabStructureMarker>().rendererRoot;
        }

        /// <summary>
        /// The eyeball and lip textures come from fixed paths that do not depend on any asset id.
        /// </summary>
        public override Texture2D LoadEyeballAlbedoTexture()
        {
            return Resources.Load<Texture2D>(EyeballAlbedoTexturePath);
        }

        public override Texture2D LoadEyeballColorMaskTexture()
        {
            return Resources.Load<Texture2D>(EyeballColorMaskTexturePath);
        }

        public override Texture2D LoadLipColorMaskTexture()
        {
            return Resources.Load<Texture2D>(LipColorMaskTexturePath);
        }

        /// <summary>
        /// Searches only the ordinary deco table, so NFT ids throw here; LoadNftAvatarPartsIcon
        /// handles those ids.
        /// </summary>
        public override Sprite LoadAvatarPartsIcon(string assetId, string iconCustomizationString = "")
        {
            if (string.IsNullOrEmpty(assetId))
            {
                return null;
            }

            if (!DecoAssetIdPathMap.HasKey(assetId))
            {
                throw new KeyNotFoundException("Key " + assetId + " not in PrefabIdPathMap");
            }

            string assetPath = DecoAssetIdPathMap[assetId];
            if (string.IsNullOrEmpty(assetPath))
            {
                return null;
            }

            TextAsset settingsTextAsset = Resources.Load<TextAsset>(assetPath + "deco_settings");
            if (settingsTextAsset == null)
            {
                Debug.LogError("deco_settings file does not exist in: " + assetPath);
                return null;
            }
            JSONObject assetInfoJSON = JSON.Parse(settingsTextAsset.text).AsObject;

            string iconKey = "";

            // A customization string picks a variant key. For example, red gives IconPath_red, and
            // a missing variant returns null without falling back to IconPath.
            if (string.IsNullOrEmpty(iconCustomizationString))
            {
                iconKey = "IconPath";
            }
            else
            {
                iconKey = "IconPath_" + iconCustomizationString;
            }

            if (!assetInfoJSON.HasKey(iconKey))
            {
                return null;
            }

            string resPath = assetPath + assetInfoJSON[iconKey];
            if (string.IsNullOrEmpty(resPath))
            {
                return null;
            }

            return Resources.Load<Sprite>(resPath);
        }

        /// <summary>
        /// Follows the NFT root and gender sub-folder like the model and texture loaders. Unlike
        /// them, a missing gender key throws instead of returning null.
        /// </summary>
        public override Sprite LoadNftAvatarPartsIcon(string assetId, AvatarGender gender, string iconCustomizationString = "")
        {
            if (string.IsNullOrEmpty(assetId))
            {
                return null;
            }

            if (!NftDecoAssetIdPathMap.HasKey(assetId))
            {
                throw new KeyNotFoundException("Key " + assetId + " not in NftPrefabIdPathMap");
            }

            string rootPath = NftDecoAssetIdPathMap[assetId];
            Debug.Log("[AvatarLocalAssetProvider::LoadNftAvatarPartsIcon] assetPath: " + rootPath);
            if (string.IsNullOrEmpty(rootPath))
            {
                return null;
            }

            var fileContent = Resources.Load<TextAsset>(rootPath + "gender_deco_id_path");
            if (fileContent == null)
            {
                Debug.LogError("[AvatarLocalAssetProvider::LoadNftAvatarPartsIcon] gender_deco_settings file does not exist in: " + rootPath);
                return null;
            }
            JSONObject genderAssetIdPathMap = JSON.Parse(fileContent.text).AsObject;
            string genderKey = gender == AvatarGender.Male ? "MaleAssetPath" : "FemaleAssetPath";
            Debug.Log("[AvatarLocalAssetProvider::LoadNftAvatarPartsIcon] genderKey: " + genderKey);
            if (!genderAssetIdPathMap.HasKey(genderKey))
            {
                throw new KeyNotFoundException("Key " + genderKey + " not in NftPrefabIdPathMap");
            }

            string genderAssetPath = genderAssetIdPathMap[genderKey];
            Debug.Log("[AvatarLocalAssetProvider::LoadNftAvatarPartsIcon] genderAssetPath: " + genderAssetPath);
            if (string.IsNullOrEmpty(genderAssetPath))
            {
                return null;
            }

            // deco_settings and the icon file are both resolved under the root plus the gender
            // sub-folder.
            TextAsset settingsTextAsset = Resources.Load<TextAsset>(rootPath + genderAssetPath + "deco_settings");
            if (settingsTextAsset == null)
            {
                Debug.LogError("[AvatarLocalAssetProvider::LoadNftAvatarPartsIcon] deco_settings file does not exist in: " + rootPath + genderAssetPath);
                return null;
            }
            JSONObject assetInfoJSON = JSON.Parse(settingsTextAsset.text).AsObject;

            string iconKey = "";

            if (string.IsNullOrEmpty(iconCustomizationString))
            {
                iconKey = "IconPath";
            }
            else
            {
                iconKey = "IconPath_" + iconCustomizationString;
            }

            if (!assetInfoJSON.HasKey(iconKey))
            {
                return null;
            }

            string resPath = rootPath + genderAssetPath + assetInfoJSON[iconKey];
            Debug.Log("[AvatarLocalAssetProvider::LoadNftAvatarPartsIcon] resPath: " + resPath);
            if (string.IsNullOrEmpty(resPath))
            {
                Debug.LogError("[AvatarLocalAssetProvider::LoadNftAvatarPartsIcon] resPath is null or empty.");
                return null;
            }

            return Resources.Load<Sprite>(resPath);
        }

        /// <summary>
        /// Resolves the NFT folder the same way as LoadNftAvatarPartsIcon, then reads the DecoData
        /// entry of deco_settings. The text asset it names is deserialized with Json.NET into an
        /// array of PartDecorationData.
        /// </summary>
        public override PartDecorationData[] LoadNftPartDecorationData(string assetId, AvatarGender gender)
        {
            if (string.IsNullOrEmpty(assetId))
            {
                return null;
            }

            if (!NftDecoAssetIdPathMap.HasKey(assetId))
            {
                throw new KeyNotFoundException("Key " + assetId + " not in NftPrefabIdPathMap");
            }

            string rootPath = NftDecoAssetIdPathMap[assetId];
            Debug.Log("[AvatarLocalAssetProvider::LoadNftPartDecorationData] assetPath: " + rootPath);
            if (string.IsNullOrEmpty(rootPath))
            {
                return null;
            }

            var fileContent = Resources.Load<TextAsset>(rootPath + "gender_deco_id_path");
            if (fileContent == null)
            {
                Debug.LogError("[AvatarLocalAssetProvider::LoadNftPartDecorationData] gender_deco_settings file does not exist in: " + rootPath);
                return null;
            }
            JSONObject genderAssetIdPathMap = JSON.Parse(fileContent.text).AsObject;
            string genderKey = gender == AvatarGender.Male ? "MaleAssetPath" : "FemaleAssetPath";
            Debug.Log("[AvatarLocalAssetProvider::LoadNftPartDecorationData] genderKey: " + genderKey);
            if (!genderAssetIdPathMap.HasKey(genderKey))
            {
                throw new KeyNotFoundException("Key " + genderKey + " not in NftPrefabIdPathMap");
            }

            string genderAssetPath = genderAssetIdPathMap[genderKey];
            Debug.Log("[AvatarLocalAssetProvider::LoadNftPartDecorationData] genderAssetPath: " + genderAssetPath);
            if (string.IsNullOrEmpty(genderAssetPath))
            {
                return null;
            }

            TextAsset settingsTextAsset = Resources.Load<TextAsset>(rootPath + genderAssetPath + "deco_settings");
            if (settingsTextAsset == null)
            {
                Debug.LogError("[AvatarLocalAssetProvider::LoadNftPartDecorationData] deco_settings file does not exist in: " + rootPath + genderAssetPath);
                return null;
            }
            JSONObject assetInfoJSON = JSON.Parse(settingsTextAsset.text).AsObject;

            string decoDataKey = "DecoData";
            if (!assetInfoJSON.HasKey(decoDataKey))
            {
                Debug.LogError("[AvatarLocalAssetProvider::LoadNftPartDecorationData] No DecoData key.");
                return null;
            }

            string resPath = rootPath + genderAssetPath + assetInfoJSON[decoDataKey];
            Debug.Log("[AvatarLocalAssetProvider::LoadNftAvatarPartsIcon] decoDataPath: " + resPath);
            if (string.IsNullOrEmpty(resPath))
            {
                Debug.LogError("[AvatarLocalAssetProvider::LoadNftPartDecorationData] decoDataPath is null or empty.");
                return null;
            }

            // The file named by DecoData must exist: Resources.Load gives null otherwise and
            // reading .text throws NullReferenceException. Nothing is cached, so the file is
            // loaded and parsed again on every call.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<PartDecorationData[]>(Resources.Load<TextAsset>(resPath).text);
        }
    }
}
