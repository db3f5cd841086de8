// Stand-in for CrazyMinnow.SALSA.Emoter (SALSA LipSync v2): the emote list; repeating emotes (blinks) are played every
// repeaterDelay seconds for their first component's on duration.
using System.Collections.Generic;

namespace CrazyMinnow.SALSA
{
    public class Emoter : UnityEngine.MonoBehaviour
    {
        public QueueProcessor queueProcessor;
        public List<EmoteExpression> emotes = new List<EmoteExpression>();

        /// <summary>
        /// Empty, as is UpdateEmoteLists; SALSA builds its controllers and emote lists in them.
        /// </summary>
        public void UpdateExpressionControllers()
        {
        }

        public void UpdateEmoteLists()
        {
        }

        private void Update()
        {
            foreach (var emote in emotes)
            {
                if (!emote.isRepeatEmote || emote.repeaterDelay <= 0f)
                {
                    continue;
                }
                float phase = UnityEngine.Time.time % emote.repeaterDelay;
                emote.expData.Apply(phase < emote.expData.components[0].durationOn ? 1f : 0f);
            }
        }
    }
}
