/*
 * Component tracking the controller's highlighted buttons in a set and its current tool mode.
 */
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// The model of a user's controller: which of its buttons are highlighted (a tutorial points at them).
    /// </summary>
    public class ControllerModel : MonoBehaviour
    {
        private readonly HashSet<ButtonId> highlightedButtons = new HashSet<ButtonId>();

        /// <summary>
        /// Set semantics make repeated calls harmless: showing a shown button or hiding a hidden
        /// one changes nothing.
        /// </summary>
        public void SetButtonHighlightVisible(ButtonId buttonId, bool visible)
        {
            if (visible)
            {
                highlightedButtons.Add(buttonId);
            }
            else
            {
                highlightedButtons.Remove(buttonId);
            }
        }

        /// <summary>What the controller holds now (a tool model shown on it), Default for none.</summary>
        public enum Mode
        {
            Default,
            CameraTool,
            DrawingPen,
            DrawingEraser,
            Note,
        }

        public Mode CurrentMode { get; private set; } = Mode.Default;

        /// <summary>
        /// Turning a mode off resets to Default only if it is the current one: with DrawingPen on,
        /// SetMode(CameraTool, false) leaves DrawingPen, while SetMode(DrawingPen, false) gives
        /// Default.
        /// </summary>
        public void SetMode(Mode mode, bool on)
        {
            if (on)
            {
                CurrentMode = mode;
            }
            else if (CurrentMode == mode)
            {
                CurrentMode = Mode.Default;
            }
        }
    }
}
