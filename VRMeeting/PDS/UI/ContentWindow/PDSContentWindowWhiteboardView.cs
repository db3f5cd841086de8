/*
 * Drives the window's parts by switching GameObjects on and off, skipping any that are left
 * unassigned. Running commands are tracked in a set, and the base view's blocker stays on while
 * the set holds any. The pen and option menu each swap an on button for an off button, and an
 * export result shows one message and hides the other.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// The whiteboard window: the board, the canvas buttons (pen, option menu, clear, export) and the control bar,
    /// a blocker per command while it runs, and the saved / not saved message of an export.
    /// </summary>
    public class PDSContentWindowWhiteboardView : PDSUiStackObjView
    {
        [SerializeField] private GameObject boardObj;
        [SerializeField] private GameObject canvasBtnRoot;
        [SerializeField] private GameObject controlBarRoot;
        [SerializeField] private GameObject penToolOnBtn;
        [SerializeField] private GameObject penToolOffBtn;
        [SerializeField] private GameObject optionMenuOnBtn;
        [SerializeField] private GameObject optionMenuOffBtn;
        [SerializeField] private GameObject savedMsg;
        [SerializeField] private GameObject saveFailedMsg;

        /// <summary>
        /// Because this is a set, starting the same command twice counts once, and a single stop
        /// clears it.
        /// </summary>
        private readonly HashSet<PDSContentWindowWhiteboardController.WhiteboardCommand> runningCommands = new HashSet<PDSContentWindowWhiteboardController.WhiteboardCommand>();

        public GameObject BoardObj
        {
            get { return boardObj; }
        }

        // The window is blocked while any command runs
        public void SetBlockerActive(PDSContentWindowWhiteboardController.WhiteboardCommand command, bool isActive)
        {
            if (isActive)
            {
                runningCommands.Add(command);
            }
            else
            {
                runningCommands.Remove(command);
            }
            // E.g. with clear and export running, export ending leaves one command, so the blocker
            // stays on; clear ending then turns it off.
            SetBlockerActive(runningCommands.Count > 0);
        }

        public void SetCanvasBtnRootEnable(bool isEnable)
        {
            SetActive(canvasBtnRoot, isEnable);
        }

        public void SetControlBarRootEnable(bool isEnable)
        {
            SetActive(controlBarRoot, isEnable);
        }

        public void TogglePenToolButton(bool isOn)
        {
            SetActive(penToolOnBtn, isOn);
            SetActive(penToolOffBtn, !isOn);
        }

        public void ToggleOptionMenuButton(bool isOn)
        {
            SetActive(optionMenuOnBtn, isOn);
            SetActive(optionMenuOffBtn, !isOn);
        }

        public void SetSavedResult(bool isSucc)
        {
            // After a result exactly one of the two messages is shown; nothing here hides both.
            SetActive(savedMsg, isSucc);
            SetActive(saveFailedMsg, !isSucc);
        }

        private static void SetActive(GameObject go, bool isActive)
        {
            if (go != null)
            {
                go.SetActive(isActive);
            }
        }
    }
}
