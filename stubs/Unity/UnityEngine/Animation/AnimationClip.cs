// Stand-in for UnityEngine.AnimationClip (Unity engine): a clip's length and play settings (no curves are sampled).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public AnimationClip()
        {
        }

        public float length { get; set; }
        public WrapMode wrapMode { get; set; } = WrapMode.Default;
        public bool isLooping { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong; } }
    }
}
