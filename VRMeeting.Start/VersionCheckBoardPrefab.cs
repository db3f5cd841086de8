/*
 * Builds the version check board: it adds the dialog controller and a child canvas, then gives
 * each name in Texts its own element holding a TextMeshPro label wired into the controller field
 * of that name. The toggle and confirm wiring afterwards find elements by the names the loop
 * creates, so they must run after it.
 */
using TMPro;
using UnityEngine;
using VRMeeting.NewLobby;

namespace VRMeeting.Start
{
    /// <summary>
    /// The new lobby version check board (the boot's version check and the settings open the prefab manager's, the
    /// landing's version warning icon the lobby set's): its dialog
    /// controller, each text on an element of its own, which the controller hides while the text is empty, and its
    /// canvas (the settings draw the board over their own).
    /// </summary>
    internal static class VersionCheckBoardPrefab
    {
        /// <summary>
        /// Each name is the controller field its label fills and, with "Element" appended, the
        /// label's parent; "titleText" gives titleTextElement/titleText.
        /// </summary>
        private static readonly string[] Texts = { "titleText", "contentText", "linkText", "confirmButtonText", "cancelButtonText", "dontShowAgainText" };

        internal static void Fill(GameObject board)
        {
            NewLobbyVersionCheckDialogController controller = board.AddComponent<NewLobbyVersionCheckDialogController>();
            new GameObject("Canvas").AddComponent<Canvas>().transform.SetParent(board.transform, false);
            foreach (string text in Texts)
            {
                GameObject element = new GameObject(text + "Element");
                element.transform.SetParent(board.transform, false);
                GameObject label = new GameObject(text);
                label.transform.SetParent(element.transform, false);
                VRMeetingStart.Wire(controller, text, label.AddComponent<TextMeshProUGUI>());
            }
            // The "don't show again" box sits beside its text (hidden with it); the confirm button (its text's element)
            // passes on whether it is ticked and hides the board (its openers keep no hold of it).
            UnityEngine.UI.Toggle box = new GameObject("dontShowAgainToggle").AddComponent<UnityEngine.UI.Toggle>();
            // Found by the loop's naming, so renaming an entry in Texts breaks this lookup.
            box.transform.SetParent(board.transform.Find("dontShowAgainTextElement"), false);
            VRMeetingStart.Wire(controller, "dontShowAgainToggle", box);
            VRMeetingStart.Button(board.transform.Find("confirmButtonTextElement").gameObject);
            VRMeetingStart.WireClicks(board.transform, ("confirmButtonTextElement", controller.OnConfirmBtnClicked));
            // Passes false to board.SetActive, so a confirm click also hides the board.
            VRMeetingStart.WireClick<bool>(board, "confirmButtonTextElement", board.SetActive, false);
        }
    }
}
