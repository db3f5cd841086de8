// Stand-in for CrazyMinnow.SALSA.Salsa (SALSA LipSync v2): while its audio source plays, the loudest viseme (the last
// one) is shown, otherwise every viseme is at rest; the analysis settings are kept only.
using System.Collections.Generic;

namespace CrazyMinnow.SALSA
{
    public class Salsa : UnityEngine.MonoBehaviour
    {
        public UnityEngine.AudioSource audioSrc;
        public Emoter emoter;
        public QueueProcessor queueProcessor;
        public List<LipsyncExpression> visemes = new List<LipsyncExpression>();
        public float audioUpdateDelay;
        public bool autoAdjustAnalysis;
        public bool autoAdjustMicrophone;
        public int silencePulseThreshold;
        public float loCutoff;
        public float hiCutoff;
        public bool useAdvDyn;
        public float advDynPrimaryBias;
        public bool useAdvDynJitter;
        public float advDynJitterAmount;
        public float advDynJitterProb;
        public bool useAdvDynSecondaryMix;
        public float advDynSecondaryMix;

        /// <summary>
        /// Empty, where SALSA builds the viseme controllers.
        /// </summary>
        public void UpdateExpressionControllers()
        {
        }

        private void Update()
        {
            bool speaking = audioSrc != null && audioSrc.isPlaying;
            for (int i = 0; i < visemes.Count; i++)
            {
                // Trigger levels are not read; the last viseme snaps to full weight.
                visemes[i].expData.Apply(speaking && i == visemes.Count - 1 ? 1f : 0f);
            }
        }
    }
}
