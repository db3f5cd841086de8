/*
 * Keeps a single pen across whiteboards by tracking which board and hand hold it, learned from the
 * WhiteboardDrawingEnableEvent traffic it both sends and hears. A pen-tool toggle first disables
 * drawing on any other board that holds the pen. It then enables drawing on the toggled board, or
 * disables it if that board already holds the pen. The option-menu toggle requests the opposite of
 * the last menu state it heard. Subscriptions last from Awake to OnDestroy, so the object keeps
 * listening while inactive.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.Events.Whiteboard;

namespace VRMeeting.Whiteboard
{
    /// <summary>
    /// The pen tool button menu the whiteboard device keeps a reference to: a whiteboard window's pen button and
    /// option menu button (their toggle events) turn the pen on that board on or off (the pen leaves the board that had
    /// it) and open or close the pen's option menu.
    /// </summary>
    public class PDSWhiteboardPenButtonMenuController : MonoBehaviour
    {
        private long penBoardId = WhiteboardDevice.InvalidId;
        private Hand penHand;
        private bool isOptionMenuOn = false;

        private void Awake()
        {
            EventBus.StartListeningEvent<PDSWhiteboardTogglePenToolEvent>(OnTogglePenToolEvent);
            EventBus.StartListeningEvent<PDSWhiteboardToggleOptionMenuEvent>(OnToggleOptionMenuEvent);
            EventBus.StartListeningEvent<WhiteboardDrawingEnableEvent>(OnWhiteboardDrawingEnableEvent);
            EventBus.StartListeningEvent<PDSWhiteboardOptionMenuEnableEvent>(OnWhiteboardOptionMenuEnableEvent);
        }

        private void OnDestroy()
        {
            EventBus.StopListeningEvent<PDSWhiteboardTogglePenToolEvent>(OnTogglePenToolEvent);
            EventBus.StopListeningEvent<PDSWhiteboardToggleOptionMenuEvent>(OnToggleOptionMenuEvent);
            EventBus.StopListeningEvent<WhiteboardDrawingEnableEvent>(OnWhiteboardDrawingEnableEvent);
            EventBus.StopListeningEvent<PDSWhiteboardOptionMenuEnableEvent>(OnWhiteboardOptionMenuEnableEvent);
        }

        private void OnTogglePenToolEvent(PDSWhiteboardTogglePenToolEvent inEvent)
        {
            // Example: pen on board 3, toggle for board 5, so board 3 gets a disable with its
            // stored hand, then board 5 gets an enable with the event's OpenHand; a second toggle
            // for board 5 sends only a disable.
            if (penBoardId != WhiteboardDevice.InvalidId && penBoardId != inEvent.boardId)
            {
                EventBus.TriggerEvent(new WhiteboardDrawingEnableEvent(penBoardId, penHand, false));
            }
            EventBus.TriggerEvent(new WhiteboardDrawingEnableEvent(inEvent.boardId, inEvent.OpenHand, penBoardId != inEvent.boardId));
        }

        private void OnToggleOptionMenuEvent(PDSWhiteboardToggleOptionMenuEvent inEvent)
        {
            EventBus.TriggerEvent(new PDSWhiteboardOptionMenuEnableEvent(!isOptionMenuOn));
        }

        /// <summary>
        /// This class also hears the events it sends itself, which is how penBoardId follows its
        /// own toggles. A disable for a board that does not hold the pen is ignored, so it cannot
        /// clear another board's record.
        /// </summary>
        private void OnWhiteboardDrawingEnableEvent(WhiteboardDrawingEnableEvent inEvent)
        {
            if (inEvent.isEnable)
            {
                penBoardId = inEvent.boardId;
                penHand = inEvent.hand;
            }
            else if (penBoardId == inEvent.boardId)
            {
                penBoardId = WhiteboardDevice.InvalidId;
            }
        }

        private void OnWhiteboardOptionMenuEnableEvent(PDSWhiteboardOptionMenuEnableEvent inEvent)
        {
            isOptionMenuOn = inEvent.isEnable;
        }
    }
}
