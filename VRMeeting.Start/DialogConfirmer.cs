/*
 * Each frame finds a confirm message dialog in the scene and, once the same dialog has been found
 * for a full second, calls its confirm handler. shownDialog and shownSince track which dialog is
 * being timed and since when; a different dialog, or none, restarts the timer.
 */
using UnityEngine;
using VRMeeting.Menu;

namespace VRMeeting.Start
{
    /// <summary>
    /// The user at the console: confirms each dialog the app shows (the location permission of SettingState, error
    /// dialogs), a second after it opened, as a user clicking its confirm button would. Program adds it unless
    /// --leave-dialogs-open is given.
    /// </summary>
    public class DialogConfirmer : MonoBehaviour
    {
        private const float ReadingTime = 1f;

        private CommonConfirmMessageMenuController shownDialog;
        private float shownSince;

        private void Update()
        {
            CommonConfirmMessageMenuController dialog = FindObjectOfType<CommonConfirmMessageMenuController>();
            if (dialog != shownDialog)
            {
                shownDialog = dialog;
                shownSince = Time.time;
            }
            if (dialog != null && Time.time - shownSince >= ReadingTime)
            {
                Debug.Log("[DialogConfirmer] The user confirms the dialog " + dialog.name);
                // Clearing the field restarts the second if the dialog is still there next frame,
                // so it is not confirmed every frame.
                shownDialog = null;
                dialog.OnConfirmButtonClicked();
            }
        }
    }
}
