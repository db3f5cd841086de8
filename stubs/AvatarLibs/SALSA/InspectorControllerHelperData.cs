// Stand-in for CrazyMinnow.SALSA.InspectorControllerHelperData (SALSA LipSync v2): one blend shape an expression drives.
namespace CrazyMinnow.SALSA
{
    public class InspectorControllerHelperData
    {
        public UnityEngine.SkinnedMeshRenderer smr;
        public int blendIndex;
        public float minShape;
        public float maxShape = 1f;
    }
}
