/*
 * Writes the loading state into optional UI parts: the requester's name, a whole percentage, the
 * loading animation and the invalid-position hint. Any part left unassigned is skipped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The board shown under a model while it is placed and loaded: who asked for it, the load progress and whether
    /// the spot is a valid place. The board stands MenuHeight metres under the model.
    /// </summary>
    public class ModelLoadingBoardMenuView : MonoBehaviour
    {
        /// <summary>
        /// SharedModel.Open3DLoadingUI subtracts this from the model's height to place the board.
        /// </summary>
        public const float MenuHeight = 0.3f;

        [SerializeField]
        private Text requestByText = null;
        [SerializeField]
        private Text progressText = null;
        [SerializeField]
        private GameObject loadingAnimation = null;
        [SerializeField]
        private GameObject invalidPositionHint = null;

        public void SetRequestByName(string name)
        {
            if (null != requestByText)
            {
                requestByText.text = name;
            }
        }

        public void SetProgress(float progress)
        {
            if (null != progressText)
            {
                // Progress is clamped to 0..1 and rounded to a whole percent: 0.456 shows 46%, 1.2
                // shows 100% and -0.1 shows 0%.
                progressText.text = Mathf.RoundToInt(Mathf.Clamp01(progress) * 100f) + "%";
            }
        }

        public void ShowLoadingAnimation(bool show)
        {
            if (null != loadingAnimation)
            {
                loadingAnimation.SetActive(show);
            }
        }

        public void ShowInvalidPosition(bool invalid)
        {
            if (null != invalidPositionHint)
            {
                invalidPositionHint.SetActive(invalid);
            }
        }
    }
}
