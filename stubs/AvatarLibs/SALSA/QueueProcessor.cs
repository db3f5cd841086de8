// Stand-in for CrazyMinnow.SALSA.QueueProcessor (SALSA LipSync v2): inspector flags only.
namespace CrazyMinnow.SALSA
{
    public class QueueProcessor : UnityEngine.MonoBehaviour
    {
        public bool inspShowLipsync;
        public bool inspShowEmote;
        public bool inspShowEyes;
    }
}
