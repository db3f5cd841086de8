// Stand-in for TriLib.AssetLoaderOptions (TriLib model loader): the switches the model viewer sets before a load.
// The stand-in loader builds meshes only (no cameras, lights, materials or textures), so the switches are kept as set.
namespace TriLib
{
    public class AssetLoaderOptions
    {
        public bool CombineMeshes = true;
        public bool DontLoadCameras;
        public bool DontLoadLights;
        public bool AddAssetUnloader;
        public bool DisableAlphaMaterials;
        public bool ApplyDisplacementTexture = true;
        public bool ApplyEmissionTexture = true;
        public bool ApplyMetallicTexture = true;
        public bool ApplySpecularTexture = true;
        public bool ApplyOcclusionTexture = true;
        public int textureResolutionLimit;

        public static AssetLoaderOptions CreateInstance()
        {
            return new AssetLoaderOptions();
        }
    }
}
