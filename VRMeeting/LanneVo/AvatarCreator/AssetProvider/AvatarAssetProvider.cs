/*
 * Declares the asset-loading contract that the avatar decorators call. Given an asset id, gender,
 * avatar style, part type and LOD, an implementation returns head and part models, textures, icons
 * and NFT decoration data as Unity objects. As a MonoBehaviour it lives in a scene and is handed
 * to the decorators, which instantiate copies of the models it returns.
 */
using UnityEngine;
using LanneVo.AvatarCreator.Decorator;

namespace LanneVo.AvatarCreator.AssetProvider
{
    public abstract class AvatarAssetProvider : MonoBehaviour
    {
        public abstract GameObject LoadAvatarHeadAsset(AvatarGender gender, AvatarType types, AvatarLod lod);

        /// <summary>
        /// Decorators pass AvatarLod.None for single-model parts such as glasses and one of Lod1 to
        /// Lod3 for hair. A null return makes them skip that part or LOD.
        /// </summary>
        public abstract GameObject LoadAvatarPartsModelAsset(string assetId, AvatarGender gender, AvatarType avatarType, AvatarPartsType partsType, AvatarLod lod);

        public abstract Texture2D LoadAvatarPartsTextureAsset(
            string assetId,
            AvatarGender gender,
            AvatarType avatarType,
            AvatarPartsType partsType,
            AvatarBodyPartTextureType textureType,
            int textureIndex = -1);

        public abstract Texture2D LoadAvatarTextureAsset(string assetId);

        public abstract GameObject LoadHandMadeAvatarAsset(string handMadeAvatarId);

        public abstract Transform GetAvatarPartsRenderersRoot(GameObject partsGo);
        
        public abstract Texture2D LoadEyeballAlbedoTexture();
        
        public abstract Texture2D LoadEyeballColorMaskTexture();
        
        public abstract Texture2D LoadLipColorMaskTexture();

        public abstract Sprite LoadAvatarPartsIcon(string assetId, string iconCustomizationString = "");
        public abstract Sprite LoadNftAvatarPartsIcon(string assetId, AvatarGender gender, string iconCustomizationString = "");
        
        public abstract PartDecorationData[] LoadNftPartDecorationData(string assetId, AvatarGender gender);
    }
}
