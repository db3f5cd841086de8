// Stand-in for CrazyMinnow.SALSA.RandomEyes3D (SALSA LipSync v1): when blinking is on, the blink shape closes for
// blinkDuration seconds once a second; random eye movement is not simulated.
namespace CrazyMinnow.SALSA
{
    public class RandomEyes3D : UnityEngine.MonoBehaviour
    {
        public UnityEngine.SkinnedMeshRenderer skinnedMeshRenderer;
        public int blinkIndex;
        public int lookUpIndex;
        public int lookDownIndex;
        public int lookLeftIndex;
        public int lookRightIndex;
        public float rangeOfMotion;
        public float blendSpeed;
        public float blinkDuration;
        public float blinkSpeed;
        private float openMax;
        private float closeMax = 100f;
        private bool blink;
        private bool randomEyes;

        public void SetOpenMax(float value) { openMax = value; }

        public void SetCloseMax(float value) { closeMax = value; }

        public void SetBlink(bool status) { blink = status; }

        public void SetRandomEyes(bool status) { randomEyes = status; }

        /// <summary>
        /// The blink shape snaps between openMax and closeMax; blinkSpeed and blendSpeed are not
        /// read.
        /// </summary>
        protected virtual void Update()
        {
            if (!blink || skinnedMeshRenderer == null)
            {
                return;
            }
            bool closed = UnityEngine.Time.time % 1f < blinkDuration;
            skinnedMeshRenderer.SetBlendShapeWeight(blinkIndex, closed ? closeMax : openMax);
        }
    }
}
