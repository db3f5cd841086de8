/*
 * Keeps a local copy of the board list in two arrays indexed by board number minus one, refreshed
 * each time the panel opens. The list result wipes and refills both arrays, create and delete
 * results patch boardIds, and every change redraws the slots' buttons. Listeners are added in
 * Awake and removed in OnDestroy, so results arriving while the panel is hidden still update the
 * arrays.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.Events.PDS.UI.Panel;
using VRMeeting.Events.Whiteboard;
using VRMeeting.Whiteboard;

namespace VRMeeting.PDS.UI.Panel
{
    // The whiteboard panel: the user's whiteboards, opened as whiteboard windows. The stack device opens and closes it from the sync menu like the other panels.
    // A slot per board number (1 to the whiteboard device's maximum): a board there has its open and delete buttons, a free slot its create button.
    public class PDSPanelWhiteboardController : PDSPanelBaseController
    {
        /// <summary>
        /// Slot i stands for board number i+1 and must hold children named createBtn, openBtn and
        /// deleteBtn; there may not be more slots than MaxWhiteboardNumber.
        /// </summary>
        [SerializeField] private GameObject[] slots;
        private long[] boardIds = new long[WhiteboardDevice.MaxWhiteboardNumber];
        private bool[] boardOpened = new bool[WhiteboardDevice.MaxWhiteboardNumber];
        /// <summary>
        /// The board number of the create request in flight, InvalidId when none; a create result
        /// is matched to its slot through it.
        /// </summary>
        private int creatingIdx = WhiteboardDevice.InvalidId;

        private void Awake()
        {
            EventBus.StartListeningEvent<RetrieveWhiteboardListEvent>(OnRetrieveWhiteboardListEvent);
            EventBus.StartListeningEvent<WhiteboardCreateResultEvent>(OnWhiteboardCreateResultEvent);
            EventBus.StartListeningEvent<WhiteboardDeleteResultEvent>(OnWhiteboardDeleteResultEvent);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventBus.StopListeningEvent<RetrieveWhiteboardListEvent>(OnRetrieveWhiteboardListEvent);
            EventBus.StopListeningEvent<WhiteboardCreateResultEvent>(OnWhiteboardCreateResultEvent);
            EventBus.StopListeningEvent<WhiteboardDeleteResultEvent>(OnWhiteboardDeleteResultEvent);
        }

        public override void Open()
        {
            base.Open();
            EventBus.TriggerEvent(new GetWhiteboardListEvent());
        }

        // The close button: the stack device toggles the panel off, as the sync menu button does.
        public void OnCloseBtnPressUp()
        {
            EventBus.TriggerEvent(new PDSOpenWhiteboardPanelEvent(Hand.RIGHT, this.gameObject));
        }

        public void OnCreateBtnClick(int boardIdx)
        {
            creatingIdx = boardIdx;
            EventBus.TriggerEvent(new WhiteboardCreateEvent(gameObject, boardIdx));
        }

        // A board whose window is open (the device's list marks it, as its debug menu offers no open button for it) is not opened again.
        public void OnOpenBtnClick(int boardIdx)
        {
            EventBus.TriggerEvent(new GetWhiteboardListEvent());
            // boardIdx is 1-based, so board 3 reads element 2; boardOpened comes from the latest
            // list result.
            if (boardOpened[boardIdx - 1])
            {
                return;
            }
            WhiteboardDataPackage pack = new WhiteboardDataPackage(boardIdx, boardIds[boardIdx - 1], 2f);
            EventBus.TriggerEvent(new PDSCreateWhiteboardWindowEvent(Hand.RIGHT, gameObject, pack));
        }

        public void OnDeleteBtnClick(int boardIdx)
        {
            EventBus.TriggerEvent(new WhiteboardDeleteEvent(boardIds[boardIdx - 1]));
        }

        private void OnRetrieveWhiteboardListEvent(RetrieveWhiteboardListEvent inEvent)
        {
            // Every slot is cleared first, so a board missing from the new list shows as free.
            for (int i = 0; i < boardIds.Length; ++i)
            {
                boardIds[i] = WhiteboardDevice.InvalidId;
                boardOpened[i] = false;
            }
            if (inEvent.whiteboardDataSet != null && inEvent.whiteboardDataSet.whiteboards != null)
            {
                foreach (SingleWhiteboardData board in inEvent.whiteboardDataSet.whiteboards)
                {
                    // Boards without custom data, or with an index outside 1..boardIds.Length, are
                    // dropped; if the maximum were 4, an index of 5 would be ignored.
                    if (board.CustomData != null && board.CustomData.index >= 1 && board.CustomData.index <= boardIds.Length)
                    {
                        boardIds[board.CustomData.index - 1] = board.id;
                        boardOpened[board.CustomData.index - 1] = board.IsOpened;
                    }
                }
            }
            ShowSlots();
        }

        private void OnWhiteboardCreateResultEvent(WhiteboardCreateResultEvent inEvent)
        {
            // A result with no data leaves the slot free. creatingIdx is reset either way, so a
            // late second result is ignored; boardOpened is not touched here.
            if (inEvent.whiteboardData != null && creatingIdx != WhiteboardDevice.InvalidId)
            {
                boardIds[creatingIdx - 1] = inEvent.whiteboardData.id;
                ShowSlots();
            }
            creatingIdx = WhiteboardDevice.InvalidId;
        }

        private void OnWhiteboardDeleteResultEvent(WhiteboardDeleteResultEvent inEvent)
        {
            for (int i = 0; i < boardIds.Length; ++i)
            {
                // Only a successful result frees the slot holding that id; the slots are redrawn
                // either way.
                if (inEvent.isSucc && boardIds[i] == inEvent.boardId)
                {
                    boardIds[i] = WhiteboardDevice.InvalidId;
                }
            }
            ShowSlots();
        }

        private void ShowSlots()
        {
            for (int i = 0; i < slots.Length; ++i)
            {
                bool hasBoard = boardIds[i] != WhiteboardDevice.InvalidId;
                // Transform.Find looks only at direct children by name; a missing child makes the
                // gameObject access throw.
                slots[i].transform.Find("createBtn").gameObject.SetActive(!hasBoard);
                slots[i].transform.Find("openBtn").gameObject.SetActive(hasBoard);
                slots[i].transform.Find("deleteBtn").gameObject.SetActive(hasBoard);
            }
        }
    }
}
