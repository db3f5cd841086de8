// Stand-in for UnityEngine.AnimationClip (Unity engine): a clip's length and play settings (no curves are sampled).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public AnimationClip()
        {
        }

        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; } = WrapMode.Default;
        public bool legacy { get; set; }
        public bool isLooping { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong; } }

        /// <summary>A curve sets the clip's length to its last key (the values are not applied by the stand-in).</summary>
        public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve)
        {
            if (curve != null && curve.length > 0) length = System.Math.Max(length, curve[curve.length - 1].time);
        }
    }
}
