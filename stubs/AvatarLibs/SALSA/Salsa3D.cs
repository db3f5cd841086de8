// Stand-in for CrazyMinnow.SALSA.Salsa3D (SALSA LipSync v1): once played, the say-large shape is shown while the
// audio source plays, and every say shape is at rest otherwise.
namespace CrazyMinnow.SALSA
{
    public class Salsa3D : UnityEngine.MonoBehaviour
    {
        public UnityEngine.AudioSource audioSrc;
        public UnityEngine.SkinnedMeshRenderer skinnedMeshRenderer;
        public int saySmallIndex;
        public int sayMediumIndex;
        public int sayLargeIndex;
        public float saySmallTrigger;
        public float sayMediumTrigger;
        public float sayLargeTrigger;
        public float audioUpdateDelay;
        public float blendSpeed;
        public float rangeOfMotion;
        public bool broadcast;
        private bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }

        private void Update()
        {
            if (!isPlaying || skinnedMeshRenderer == null)
            {
                return;
            }
            // Triggers, blendSpeed and audioUpdateDelay are not read; SALSA 1 picks and blends the
            // shape from the audio level.
            bool speaking = audioSrc != null && audioSrc.isPlaying;
            skinnedMeshRenderer.SetBlendShapeWeight(saySmallIndex, 0f);
            skinnedMeshRenderer.SetBlendShapeWeight(sayMediumIndex, 0f);
            skinnedMeshRenderer.SetBlendShapeWeight(sayLargeIndex, speaking ? rangeOfMotion : 0f);
        }
    }
}
