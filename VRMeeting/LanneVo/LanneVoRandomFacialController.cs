/*
 * Drives the head mesh's blink and talk blend shapes from time and the speaking flag, skipping any
 * shape the mesh lacks.
 */
using UnityEngine;

namespace LanneVo
{
    /// <summary>Blend shape faces: blinks every few seconds and opens the mouth while the user speaks.</summary>
    public class LanneVoRandomFacialController : LanneVoFacialController
    {
        private const string BlinkBlendShapeName = "FacialExpression.Detect_Blink";
        private const string SpeakBlendShapeName = "FacialExpression.Detect_SayMedium";
        private const float BlinkPeriod = 4f;
        private const float BlinkDuration = 0.15f;

        public override void UpdateController()
        {
            var head = avatarController.HeadSkinnedMesh;
            if (head == null || head.sharedMesh == null)
            {
                return;
            }
            // GetBlendShapeIndex returns -1 for a missing name, which the check skips.
            int blink = head.sharedMesh.GetBlendShapeIndex(BlinkBlendShapeName);
            if (blink >= 0)
            {
                // Example: at 8.1 s, 8.1 % 4 = 0.1 < 0.15, so the eyes close; a blink lasts 0.15 s
                // every 4 s.
                head.SetBlendShapeWeight(blink, Time.time % BlinkPeriod < BlinkDuration ? 100f : 0f);
            }
            int speak = head.sharedMesh.GetBlendShapeIndex(SpeakBlendShapeName);
            if (speak >= 0)
            {
                // Speaking holds the mouth at weight 60; it does not animate.
                head.SetBlendShapeWeight(speak, isSpeaking ? 60f : 0f);
            }
        }
    }
}
