/*
 * Base tool button whose selection state lives in static fields shared by every button: one
 * selected slot and one previous slot per hand. SelectOnTool toggles. Pressing the hand's current
 * tool empties the slot and calls PutAway. Pressing another tool first puts the held one away,
 * then fills the slot, clears the other hand if it held this same button, raises the selected
 * event and calls Take. Subclasses only supply Take and PutAway.
 */
using System;
using CommonComponent;
using VRMeeting.Events.SyncMenu;
using VRMeeting.Menu;

namespace VRMeeting.SyncMenu.Tool
{
    /// <summary>
    /// A button of the sync menu that puts a tool (pen, laser pen, emoji, comment, camera) in a hand. Each hand holds at
    /// most one tool: selecting a tool puts it in the hand, selecting it again takes it away, and the tool last taken
    /// away is remembered so that a double click on the app menu button can bring it back.
    /// </summary>
    public abstract class PDSIToolButtonMenuController : MenuController
    {
        public static PDSIToolButtonMenuController leftSelectedToolMenuController;
        public static PDSIToolButtonMenuController rightSelectedToolMenuController;
        public static PDSIToolButtonMenuController leftPreviousToolMenuController;
        public static PDSIToolButtonMenuController rightPreviousToolMenuController;
        /// <summary>
        /// These mirror the selected slots' runtime types and are kept in step only by SetSelected.
        /// </summary>
        public static Type leftSelectedToolMenuControllerType;
        public static Type rightSelectedToolMenuControllerType;

        /// <summary>
        /// Whether the tool may not be used now (for example a free user's tool).
        /// </summary>
        public bool IsProhibited { get; protected set; }

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        /// <summary>The tool is put in the hand.</summary>
        protected abstract void Take(Hand hand);

        /// <summary>The tool in the hand is put away.</summary>
        protected abstract void PutAway(Hand hand);

        public void SelectOnTool(Hand hand)
        {
            // Overload with a default InputInfo, used by PutAwayFrom.
            SelectOnTool(hand, new InputInfo());
        }

        public void SelectOnTool(Hand hand, InputInfo info)
        {
            bool isLeft = hand == Hand.LEFT;
            PDSIToolButtonMenuController selected = isLeft ? leftSelectedToolMenuController : rightSelectedToolMenuController;
            if (selected == this)
            {
                // The tool goes back: the hand is empty and remembers it.
                SetSelected(isLeft, null);
                if (isLeft)
                {
                    leftPreviousToolMenuController = this;
                }
                else
                {
                    rightPreviousToolMenuController = this;
                }
                PutAway(hand);
                return;
            }
            if (selected != null)
            {
                // The hand's other tool goes back first: a hand holds one tool.
                selected.SelectOnTool(hand, info);
            }
            SetSelected(isLeft, this);
            // A tool is in one hand: taken into this hand, it has left the other.
            if ((isLeft ? rightSelectedToolMenuController : leftSelectedToolMenuController) == this)
            {
                // Only the slot is cleared: the other hand's PutAway is not called and its
                // previous slot is unchanged.
                SetSelected(!isLeft, null);
            }
            // The selected event is raised before Take runs.
            EventBus.TriggerEvent(new PDSToolButtonSelectedEvent());
            Take(hand);
        }

        /// <summary>
        /// A tool the host's lock takes away is put away through the button of that kind holding it in the hand (as the
        /// settings menu puts tools away), so that the button's next press takes it again. False if no such button holds it.
        /// </summary>
        public static bool PutAwayFrom<T>(Hand hand) where T : PDSIToolButtonMenuController
        {
            PDSIToolButtonMenuController selected = hand == Hand.LEFT ? leftSelectedToolMenuController : rightSelectedToolMenuController;
            // An empty slot also fails this test, so null gives false.
            if (!(selected is T))
            {
                return false;
            }
            // Going through SelectOnTool takes the toggle branch, so the tool is also remembered
            // as the hand's previous one.
            selected.SelectOnTool(hand);
            return true;
        }

        private static void SetSelected(bool isLeft, PDSIToolButtonMenuController tool)
        {
            if (isLeft)
            {
                leftSelectedToolMenuController = tool;
                leftSelectedToolMenuControllerType = tool == null ? null : tool.GetType();
            }
            else
            {
                rightSelectedToolMenuController = tool;
                rightSelectedToolMenuControllerType = tool == null ? null : tool.GetType();
            }
        }
    }
}
