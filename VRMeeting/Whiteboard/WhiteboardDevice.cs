/*
 * Runs the user's whiteboards: it keeps the board list from the web service, tracks which board
 * windows are open, turns pen input into lines and keeps those lines in step with other players
 * and the server. Bus events drive it. Opening a window registers its controller and fetches the
 * stored lines, while lines for a board that has no open window are parked under a hidden root. A
 * finished stroke is broadcast and queued as an Add. An erase queues a Delete, or waits until the
 * line's server id is known. Update sends one queued batch per interval and puts failed batches
 * back at the front.
 */
using CommonComponent;
using Draw3D;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VRMeeting.Dialog;
using VRMeeting.Events.PDS;
using VRMeeting.Events.PDS.UI;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.Whiteboard;
using VRMeeting.Menu;
using VRMeeting.Multiplayer;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.SyncMenu.Tool;
// using static VRMeeting.PDS.UI.ContentWindow.PDSContentWindowDefs;

namespace VRMeeting.Whiteboard
{
    /// <summary>
    /// Extends DrawingDevice by overriding its hooks: Draw, Stop, EraseLine, IsAllowDrawing,
    /// IsAllowErasing, OnPause, Update and SendPenStateMessage. Fields used without qualification,
    /// such as PenColor, myDrawTool, isTriggerOn and isClearing, come from that base.
    /// </summary>
    public class WhiteboardDevice : DrawingDevice
    {
        /// <summary>
        /// These are process-wide switches flipped from the debug menu; because they are static,
        /// they are shared by every device.
        /// </summary>
        public static bool IsHandSnapToWhiteboard = false;
        public static bool IsAutoDrawWithoutPressButton = true;
        /// <summary>
        /// A shared sentinel used for board ids, for line server ids (assignedId) and for slot
        /// indexes in WhiteboardCustomData.
        /// </summary>
        public const int InvalidId = -1;
        /// <summary>
        /// Slots run from 1 to this value, so FindEmptyItemIdx can give out at most three.
        /// </summary>
        public const int MaxWhiteboardNumber = 3;
        /// <summary>
        /// An entry exists from a window's open event until its close event, and
        /// CheckWindowOpenState derives each board's IsOpened from it.
        /// </summary>
        private Dictionary<long, PDSContentWindowWhiteboardController> whiteboardTable = new Dictionary<long, PDSContentWindowWhiteboardController>(); //白板Id對應白板物件Table
        /// <summary>
        /// Holds lines announced for a board whose window is not open; they sit under
        /// noOwnerLineRoot until that window opens.
        /// </summary>
        private Dictionary<long, List<WhiteboardLine>> noOwnerLineTable = new Dictionary<long, List<WhiteboardLine>>(); //白板Id對應沒有owner的筆畫
        /// <summary>
        /// Null until the first list fetch succeeds; every later successful fetch replaces it
        /// wholesale.
        /// </summary>
        private WhiteboardDataSet whiteboardDataSet;
        /// <summary>
        /// Created inactive in Start, so lines parked under it stay hidden until their board opens.
        /// </summary>
        private GameObject noOwnerLineRoot;
        [SerializeField] private WhiteboardDrawLinesHelper linesHelper;
        /// <summary>
        /// The stroke in progress: created by the first Draw call and cleared by Stop.
        /// </summary>
        private WhiteboardLine currentLine = null;
        [SerializeField] private GameObject optionMenuPrefab;
        private PDSWhiteboardOptionMenuController drawingOptionMenuController = null;
        [SerializeField] private PDSWhiteboardPenButtonMenuController whiteboardPenToolButtonMenuController = null;
        /// <summary>
        /// Lets drawing and erasing proceed without the trigger while the pen touches a board's UI.
        /// </summary>
        [SerializeField] private bool isPenTouchWhiteboard = false;
        /// <summary>
        /// Read from settings in Awake and kept current by OnPDSSettingsChangedEvent. The debug
        /// menu never sets it directly; it only saves the flipped setting.
        /// </summary>
        private bool isSensitiveMode = true; //true:高靈敏度(更新過程更快速流暢), false:低靈敏度
        /// <summary>
        /// The board new lines are drawn on. OnWhiteboardDrawingEnableEvent sets it when drawing is
        /// enabled and resets it to InvalidId when drawing is disabled.
        /// </summary>
        [SerializeField] private long touchWhiteboardId = InvalidId;

        //白板更新失敗狀況的重傳功能
        private class WebRequestData
        {
            /// <summary>
            /// One queued web call: a batch of lines that share a request type and a board, plus
            /// how many times the batch has been resent.
            /// </summary>
            public RequestType type;
            public long boardId;
            public int retryCount = 0;
            public List<WhiteboardLine> lineList = new List<WhiteboardLine>();
            public WebRequestData(RequestType type, long boardId)
            {
                this.type = type;
                this.boardId = boardId;
            }
        }
        /// <summary>
        /// Pending batches in send order. AddWebRequest appends to the last batch or adds a new
        /// one, UpdateRequestList sends from the front, and a failed send goes back to the front.
        /// </summary>
        private List<WebRequestData> requestList = new List<WebRequestData>();
        private List<WebRequestData> uncheckedRequestList = new List<WebRequestData>();
        /// <summary>
        /// A batch is resent while its retryCount is below 3, so it gets four attempts in all;
        /// after the fourth failure it is not queued again.
        /// </summary>
        private const int MaxRetryCount = 3;
        /// <summary>
        /// One batch goes out per interval, so with three batches queued the second leaves about 3
        /// seconds after the first and the third about 6 seconds after.
        /// </summary>
        private const float UpdateWebRequestInterval = 3f;
        /// <summary>
        /// UpdateRequestList does nothing until Time.time reaches this value; the initial 0 lets
        /// the first send go out at once.
        /// </summary>
        private float nextUpdateWebRequestTime = 0;
        private enum RequestType { Add, Delete }
        /// <summary>
        /// Lines erased before the server gave them an id. Their Delete is queued only when
        /// OnAddLineSucc or OnAssignLineIdEvent supplies that id.
        /// </summary>
        private List<WhiteboardLine> unassignedLineList = new List<WhiteboardLine>();


        private void Awake()
        {
            // Registered under the same key that OnDestroy unregisters. Every subscription below
            // has a matching StopListeningEvent there, so a new handler needs both.
            DebugGUIMenuManager.RegisterGUIMenuFunc("Whiteboard", UpdateGUIMenu);

            EventBus.StartListeningEvent<GetWhiteboardListEvent>(OnGetWhiteboardListEvent);
            EventBus.StartListeningEvent<WhiteboardCreateEvent>(OnWhiteboardCreateEvent);
            EventBus.StartListeningEvent<WhiteboardDeleteEvent>(OnWhiteboardDeleteEvent);
            EventBus.StartListeningEvent<WhiteboardUploadSnapshotEvent>(OnWhiteboardUploadSnapshotEvent);
            EventBus.StartListeningEvent<WhiteboardWindowOpenEvent>(OnWhiteboardWindowOpenEvent);
            EventBus.StartListeningEvent<WhiteboardWindowCloseEvent>(OnWhiteboardWindowCloseEvent);
            EventBus.StartListeningEvent<WhiteboardTouchEvent>(OnWhiteboardTouchEvent);
            EventBus.StartListeningEvent<PDSWhiteboardOptionMenuEnableEvent>(OnWhiteboardOptionMenuEnableEvent);
            EventBus.StartListeningEvent<WhiteboardAddLineEvent>(OnAddLineEvent);
            EventBus.StartListeningEvent<WhiteboardSyncLineDataEvent>(OnOthersWhiteboardLineData);
            EventBus.StartListeningEvent<WhiteboardSyncDeleteLineEvent>(OnOthersWhiteboardDeleteLine);
            EventBus.StartListeningEvent<WhiteboardClearCanvasEvent>(OnClearCanvasEvent);
            EventBus.StartListeningEvent<WhiteboardAssignLineIdEvent>(OnAssignLineIdEvent);
            EventBus.StartListeningEvent<WhiteboardDrawingEnableEvent>(OnWhiteboardDrawingEnableEvent);
            EventBus.StartListeningEvent<WhiteboardEraserEnableEvent>(OnWhiteboardEraserEnableEvent);
            EventBus.StartListeningEvent<RequestWhiteboardPenEvent>(OnWhiteboardPenRequestComing);
            EventBus.StartListeningEvent<OtherWhiteboardPenEvent>(OnOtherWhiteboardToolUpdate);
            EventBus.StartListeningEvent<SelectWhiteboardPenColorEvent>(OnSelectWhiteboardPenColorEvent);
            EventBus.StartListeningEvent<PlayerReJoinedRoomEvent>(OnPlayerReJoinedRoom);
            EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
            // Sensitivity is read once here; later changes arrive through
            // OnPDSSettingsChangedEvent.
            isSensitiveMode = PDSSettingsUtils.GetWhiteboardHighSensitivity();
            RegisterCallback(VRMeetingAppLifeCyclePriority.Whiteboard);
            DirtyDrawTools();
            pointingUIMask = LayerMask.GetMask("SyncMenuSystemUi");
            PenColor = initColor;

            // Asks the other players for their pen state. This device answers the same request
            // from others in OnWhiteboardPenRequestComing.
            if (VRMeetingMultiplayerManager.instance != null)
            {
                VRMeetingMultiplayerManager.instance.SendWhiteboardPenRequestMessage();
            }
        }

        private void OnDestroy()
        {
            DebugGUIMenuManager.UnregisterGUIMenuFunc("Whiteboard");
            EventBus.StopListeningEvent<GetWhiteboardListEvent>(OnGetWhiteboardListEvent);
            EventBus.StopListeningEvent<WhiteboardCreateEvent>(OnWhiteboardCreateEvent);
            EventBus.StopListeningEvent<WhiteboardDeleteEvent>(OnWhiteboardDeleteEvent);
            EventBus.StopListeningEvent<WhiteboardUploadSnapshotEvent>(OnWhiteboardUploadSnapshotEvent);
            EventBus.StopListeningEvent<WhiteboardWindowOpenEvent>(OnWhiteboardWindowOpenEvent);
            EventBus.StopListeningEvent<WhiteboardWindowCloseEvent>(OnWhiteboardWindowCloseEvent);
            EventBus.StopListeningEvent<WhiteboardTouchEvent>(OnWhiteboardTouchEvent);
            EventBus.StopListeningEvent<PDSWhiteboardOptionMenuEnableEvent>(OnWhiteboardOptionMenuEnableEvent);
            EventBus.StopListeningEvent<WhiteboardAddLineEvent>(OnAddLineEvent);
            EventBus.StopListeningEvent<WhiteboardSyncLineDataEvent>(OnOthersWhiteboardLineData);
            EventBus.StopListeningEvent<WhiteboardSyncDeleteLineEvent>(OnOthersWhiteboardDeleteLine);
            EventBus.StopListeningEvent<WhiteboardClearCanvasEvent>(OnClearCanvasEvent);
            EventBus.StopListeningEvent<WhiteboardAssignLineIdEvent>(OnAssignLineIdEvent);
            EventBus.StopListeningEvent<WhiteboardDrawingEnableEvent>(OnWhiteboardDrawingEnableEvent);
            EventBus.StopListeningEvent<WhiteboardEraserEnableEvent>(OnWhiteboardEraserEnableEvent);
            EventBus.StopListeningEvent<RequestWhiteboardPenEvent>(OnWhiteboardPenRequestComing);
            EventBus.StopListeningEvent<OtherWhiteboardPenEvent>(OnOtherWhiteboardToolUpdate);
            EventBus.StopListeningEvent<SelectWhiteboardPenColorEvent>(OnSelectWhiteboardPenColorEvent);
            EventBus.StopListeningEvent<PlayerReJoinedRoomEvent>(OnPlayerReJoinedRoom);
            EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
            UnregisterCallback(VRMeetingAppLifeCyclePriority.Whiteboard);
            DirtyDrawTools();
        }

        /// <summary>
        /// The hidden root has to exist before any line is parked, so it is built before the first
        /// list fetch. That fetch passes false, so no list event is raised for it.
        /// </summary>
        private void Start()
        {
            noOwnerLineRoot = new GameObject("NoOwnerLineRoot");
            noOwnerLineRoot.transform.SetParent(gameObject.transform);
            noOwnerLineRoot.SetActive(false);

            // 取得白板清單
            GetSelfWhiteboardDataList(false);
        }

        /// <summary>
        /// The debug menu drawn through DebugGUIMenuManager with immediate-mode GUILayout, so each
        /// button acts in the pass in which it is clicked.
        /// </summary>
        private void UpdateGUIMenu()
        {
            // 開啟/關閉白板吸附功能
            if (IsHandSnapToWhiteboard)
            {
                if (GUILayout.Button("Disable Snap To Whiteboard"))
                {
                    IsHandSnapToWhiteboard = false;
                }
            }
            else
            {
                if (GUILayout.Button("Enable Snap To Whiteboard"))
                {
                    IsHandSnapToWhiteboard = true;
                }
            }

            // 開啟/關閉自動繪製功能
            if (IsAutoDrawWithoutPressButton)
            {
                if (GUILayout.Button("Disable AutoDraw Without Pressing Button"))
                {
                    IsAutoDrawWithoutPressButton = false;
                }
            }
            else
            {
                if (GUILayout.Button("Enable AutoDraw Without Pressing Button"))
                {
                    IsAutoDrawWithoutPressButton = true;
                }
            }

            //白板高靈敏度開關
            if (isSensitiveMode)
            {
                if (GUILayout.Button("Disable Sensitive Mode"))
                {
                    // Saves the opposite of the current value; the field itself changes only when
                    // the settings-changed event comes back.
                    PDSSettingsUtils.SaveWhiteboardHighSensitivity(!isSensitiveMode, true);
                }
            }
            else
            {
                if (GUILayout.Button("Enable Sensitive Mode"))
                {
                    PDSSettingsUtils.SaveWhiteboardHighSensitivity(!isSensitiveMode, true);
                }
            }

            //顯示清空白板時的確認訊息
            string id = "ClearWhiteboardCanvasDialog";
            string val;
            // Only the returned flag picks which button is shown; the out value is not used.
            bool showDontShowAgain = VRMeetingDialogManager.instance.GetDontShowAgain(id, out val);
            if (showDontShowAgain)
            {
                if (GUILayout.Button("Uncheck dont-show-again"))
                {
                    VRMeetingDialogManager.instance.SaveDontShowAgain(id, false, "");
                }
            }
            else
            {
                if (GUILayout.Button("Checked dont-show-again"))
                {
                    VRMeetingDialogManager.instance.SaveDontShowAgain(id, true, "");
                }
            }

            // 建立白板
            if (GUILayout.Button("Create Whiteboard"))
            {
                // FindEmptyItemIdx may return InvalidId, which CreateWhiteboard rejects with a
                // warning.
                int boardIdx = FindEmptyItemIdx();
                CreateWhiteboard(null, boardIdx);
            }

            // 白板列表
            if (whiteboardDataSet == null || whiteboardDataSet.whiteboards == null)
            {
                return;
            }

            GUILayout.Label("========== Whiteboard List ==========");
            foreach (SingleWhiteboardData data in whiteboardDataSet.whiteboards)
            {
                long id2 = data.id;
                int boardIdx = data.CustomData.index;

                GUILayout.Label("Whiteboard uid:" + id2 + " idx:" + boardIdx);
                if (data.IsOpened)
                {
                    // 關閉按鈕
                    PDSContentWindowWhiteboardController whiteboardController = GetWhiteboardController(id2);
                    // A board marked opened without a registered controller is skipped.
                    if (whiteboardController == null)
                    {
                        continue;
                    }

                    GUILayout.BeginHorizontal();
                    if (GUILayout.Button("Close"))
                    {
                        whiteboardController.OnCloseBoardBtnClick();
                    }

                    // 發布、取消發布按鈕
                    if (whiteboardController.IsPublished)
                    {
                        // 取消發布按鈕
                        if (GUILayout.Button("UnPublish"))
                        {
                            whiteboardController.OnUnPublishBtnClick();
                        }
                    }
                    else
                    {
                        // 發布按鈕
                        if (GUILayout.Button("Publish"))
                        {
                            whiteboardController.OnPublishBtnClick();
                        }
                    }

                    // 投放到大螢幕
                    int castWindowIdx = 0;
                    if (whiteboardController.IsCastingToBigScreen(castWindowIdx))
                    {
                        // 取消投放按鈕
                        if (GUILayout.Button("UnCastToBigScreen"))
                        {
                            whiteboardController.UnCastToScreen(castWindowIdx, null, null, false, true);
                        }
                    }
                    else
                    {
                        // 投放按鈕
                        if (GUILayout.Button("CastToBigScreen"))
                        {
                            whiteboardController.CastToScreen(castWindowIdx, null, null);
                        }
                    }

                    if (GUILayout.Button("DragAndMove"))
                    {
                        StartCoroutine(CoroutineDragAndMoveWindow(whiteboardController));
                    }

                    GUILayout.EndHorizontal();
                }
                else
                {
                    // 開啟按鈕
                    if (GUILayout.Button("Open"))
                    {
                        // Opens at scale 2, the same scale CreateWhiteboard uses for a new board.
                        WhiteboardDataPackage pack = new WhiteboardDataPackage(boardIdx, id2, 2f);
                        EventBus.TriggerEvent(new PDSCreateWhiteboardWindowEvent(Hand.RIGHT, null, pack));
                    }

                    // 刪除按鈕
                    if (GUILayout.Button("Delete"))
                    {
                        DeleteWhiteboard(id2);
                    }
                }
            }
        }

        public void DebugCreateWhiteboard()
        {
            int boardIdx = FindEmptyItemIdx();
            CreateWhiteboard(null, boardIdx);
        }

        #region 拖曳白板
        /// <summary>
        /// Simulates dragging a published window. It starts a drag, then three times waits 0.1 s,
        /// moves the window 0.1 along x and sends the new position. After a further 0.5 s it ends
        /// the drag locally, and once the server stores the transform it sends the final position
        /// and the end of the drag. After the three steps the window sits 0.3 to the right of where
        /// it started.
        /// </summary>
        private IEnumerator CoroutineDragAndMoveWindow(PDSContentWindowWhiteboardController whiteboardController)
        {
            Hand draggingHand = Hand.RIGHT;

            EventBus.TriggerEvent(new PDSStartDraggingStackUiEvent(whiteboardController, draggingHand));

            // Records the starting transform so that the start message, and each position sent
            // later, come from the published window data.
            whiteboardController.RecordTransformAndUpdateToPublishedContentWindowData();
            long timeStamp = whiteboardController.StatusBar.GetTimeStampInMiliSec();

            VRMeetingMultiplayerManager.instance.SendStartDragContentWindowMessage(whiteboardController.MyPublishedContentWindowData.guid,
                timeStamp, draggingHand);

            for (int i = 0; i < 3; ++i)
            {
                yield return new WaitForSeconds(0.1f);
                Vector3 tmpPos = whiteboardController.gameObject.transform.position;
                tmpPos.x += 0.1f;
                whiteboardController.gameObject.transform.position = tmpPos;

                // 更新顯示介面的位置資訊
                whiteboardController.RecordTransformAndUpdateToPublishedContentWindowData();

                // 發同步訊息
                VRMeetingMultiplayerManager.instance.SendDraggingContentWindowMessage(whiteboardController.MyPublishedContentWindowData.guid,
                                whiteboardController.MyPublishedContentWindowData.posX,
                                whiteboardController.MyPublishedContentWindowData.posY,
                                whiteboardController.MyPublishedContentWindowData.posZ,
                                whiteboardController.MyPublishedContentWindowData.rotEulerX,
                                whiteboardController.MyPublishedContentWindowData.rotEulerY,
                                whiteboardController.MyPublishedContentWindowData.rotEulerZ);
            }


            yield return new WaitForSeconds(0.5f);

            EventBus.TriggerEvent(new PDSStopDraggingStackUiEvent(whiteboardController, draggingHand));

            // The final position and the end-of-drag message go out only after the server accepts
            // the transform; on failure only an error is logged.
            whiteboardController.UpdateDragMoveDataToServer(() =>
            {
                timeStamp = whiteboardController.StatusBar.GetTimeStampInMiliSec();

                //送同步訊息(OK)
                VRMeetingMultiplayerManager.instance.SendDraggingContentWindowMessage(whiteboardController.MyPublishedContentWindowData.guid,
                    whiteboardController.MyPublishedContentWindowData.posX,
                    whiteboardController.MyPublishedContentWindowData.posY,
                    whiteboardController.MyPublishedContentWindowData.posZ,
                    whiteboardController.MyPublishedContentWindowData.rotEulerX,
                    whiteboardController.MyPublishedContentWindowData.rotEulerY,
                    whiteboardController.MyPublishedContentWindowData.rotEulerZ);

                VRMeetingMultiplayerManager.instance.SendEndDragContentWindowMessage(whiteboardController.MyPublishedContentWindowData.guid,
                    timeStamp, draggingHand,
                    whiteboardController.MyPublishedContentWindowData.posX,
                    whiteboardController.MyPublishedContentWindowData.posY,
                    whiteboardController.MyPublishedContentWindowData.posZ,
                    whiteboardController.MyPublishedContentWindowData.rotEulerX,
                    whiteboardController.MyPublishedContentWindowData.rotEulerY,
                    whiteboardController.MyPublishedContentWindowData.rotEulerZ);


            }, (string inErr) =>
            {
                Debug.LogError("[PDSStatusBarBaseController][OnEndDragByRay] Error : " + inErr);
            });

        }
        #endregion
        /// <summary>
        /// Returns null when the board's window is not open; most handlers use it as their
        /// open-window check.
        /// </summary>
        private PDSContentWindowWhiteboardController GetWhiteboardController(long boardId)
        {
            if (!whiteboardTable.ContainsKey(boardId))
            {
                return null;
            }
            return whiteboardTable[boardId];
        }

        #region 白板控制 with web service
        /// <summary>
        /// Asks the web service for a new board. On success it raises the create result, opens the
        /// window at scale 2 next to panelObj and writes the slot index into the board's custom
        /// data. A boardIdx of -1 means no slot is free, and nothing is requested.
        /// </summary>
        private void CreateWhiteboard(GameObject panelObj, int boardIdx)
        {
            if (boardIdx == -1)
            {
                Debug.LogWarning("[WhiteboardDevice][CreateWhiteboard] Create whiteboard failed! " +
                    "Over maximum limit for the number of whiteboard: " + MaxWhiteboardNumber);
                return;
            }
            VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
            helper.CreateSelfWhiteboardRequest((string inData) =>
            {
                Debug.Log("[WhiteboardDevice][CreateWhiteboard] OnCreateSelfWhiteboardSucc boardIdx:" + boardIdx);
                // A reply that does not parse is handled like a failed request, so listeners still
                // receive a create result, with null data.
                SingleWhiteboardData whiteboardData = JsonUtility.FromJson<SingleWhiteboardData>(inData);
                if (whiteboardData == null)
                {
                    OnCreateSelfWhiteboardFailed("Parse New SingleWhiteboardData failed");
                    return;
                }
                
                long boardId = whiteboardData.id;
                WhiteboardDataPackage pack = new WhiteboardDataPackage(boardIdx, boardId, 2f);
                //擺放新創的白板
                EventBus.TriggerEvent(new WhiteboardCreateResultEvent(whiteboardData));
                EventBus.TriggerEvent(new PDSCreateWhiteboardWindowEvent(Hand.RIGHT, panelObj, pack));

                //若index為預設值代表白板剛剛被建立，需有index才代表建立白板的ui被擺放出來。
                WhiteboardCustomData customData = new WhiteboardCustomData();
                customData.index = boardIdx;
                // FindEmptyItemIdx treats the slot as taken only once this update succeeds and the
                // list is fetched again.
                UpdateSelfWhiteboardData(boardId, customData);
            }, OnCreateSelfWhiteboardFailed);
        }

        private void OnCreateSelfWhiteboardFailed(string inError)
        {
            Debug.LogError("[WhiteboardDevice][OnCreateSelfWhiteboardFailed] inError: " + inError);
            EventBus.TriggerEvent(new WhiteboardCreateResultEvent(null));
        }

        /// <summary>
        /// Writes customData to the board at the web service and refreshes the local list on
        /// success. A reply whose board or custom data does not parse counts as a failure and is
        /// only logged.
        /// </summary>
        private void UpdateSelfWhiteboardData(long boardId, WhiteboardCustomData customData)
        {
            VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
            helper.UpdateSelfWhiteboardRequest(boardId, customData, (string inUpdateData) =>
            {
                Debug.Log("[WhiteboardDevice][UpdateSelfWhiteboardData] OnUpdateSelfWhiteboardSucc boardId:" + boardId);
                SingleWhiteboardData singleData = JsonUtility.FromJson<SingleWhiteboardData>(inUpdateData);
                if (singleData == null)
                {
                    OnUpdateSelfWhiteboardFailed("Parse Update SingleWhiteboardData failed");
                    return;
                }

                customData = singleData.CustomData;
                if (customData == null)
                {
                    OnUpdateSelfWhiteboardFailed("Parse CustomData failed");
                    return;
                }

                GetSelfWhiteboardDataList(false);
            }, OnUpdateSelfWhiteboardFailed);
        }

        private void OnUpdateSelfWhiteboardFailed(string inError)
        {
            Debug.LogError("[WhiteboardDevice][OnUpdateSelfWhiteboardFailed] inError: " + inError);
        }

        /// <summary>
        /// Removes the board at the web service. Success raises a delete result for that id and
        /// refreshes the list. An invalid id or a failed call raises a failure result carrying
        /// InvalidId rather than the board's id.
        /// </summary>
        private void DeleteWhiteboard(long boardId)
        {
            if (boardId == InvalidId)
            {
                OnRemoveWhiteboardFailed("Invalid delete Whiteboard id!");
                return;
            }
            VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
            helper.RemoveWhiteboardDataByIdRequest(boardId, (string inData) =>
            {
                EventBus.TriggerEvent(new WhiteboardDeleteResultEvent(boardId, true));
                GetSelfWhiteboardDataList(false);
            }, OnRemoveWhiteboardFailed);
        }

        private void OnRemoveWhiteboardFailed(string inError)
        {
            Debug.LogError("[WhiteboardDevice][OnRemoveWhiteboardFailed] inError: " + inError);
            EventBus.TriggerEvent(new WhiteboardDeleteResultEvent(InvalidId, false));
        }

        /// <summary>
        /// Returns the lowest slot from 1 to MaxWhiteboardNumber that no listed board uses. With
        /// slots 1 and 3 taken, the candidates shrink from [1, 2, 3] to [2] and 2 is returned; with
        /// all three taken it returns InvalidId. Boards with index -1 or no custom data hold no
        /// slot, and before any list has been fetched slot 1 is returned.
        /// </summary>
        private int FindEmptyItemIdx()
        {
            if (whiteboardDataSet == null)
            {
                return 1;
            }

            List<int> tmpIndexes = new List<int>();
            for (int i = 0; i < MaxWhiteboardNumber; ++i)
            {
                tmpIndexes.Add(i + 1);
            }

            foreach (SingleWhiteboardData item in whiteboardDataSet.whiteboards)
            {
                WhiteboardCustomData customData = item.CustomData;
                if (customData != null && customData.index != InvalidId)
                {
                    // An index outside 1 to 3, or one already removed, leaves the candidates
                    // unchanged.
                    tmpIndexes.Remove(customData.index);
                }
            }

            if (tmpIndexes.Count <= 0)
            {
                return InvalidId;
            }

            return tmpIndexes[0];
        }

        /// <summary>
        /// Fetches the user's board list, replaces whiteboardDataSet and recomputes IsOpened from
        /// the open windows. The new list is broadcast only when isSendWhiteboardList is true. A
        /// reply that does not parse keeps the previous list.
        /// </summary>
        private void GetSelfWhiteboardDataList(bool isSendWhiteboardList)
        {
            VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
            helper.GetSelfWhiteboardListRequest((string inData) =>
            {
                Debug.Log("[WhiteboardDevice][GetSelfWhiteboardDataList] OnGetSelfWhiteboardListSucc");
                WhiteboardDataSet data = JsonUtility.FromJson<WhiteboardDataSet>(inData);
                if (data == null)
                {
                    OnGetSelfWhiteboardListFailed("Parse WhiteboardDataSet failed");
                    return;
                }
                whiteboardDataSet = data;
                CheckWindowOpenState(whiteboardDataSet);

                if (isSendWhiteboardList)
                {
                    EventBus.TriggerEvent(new RetrieveWhiteboardListEvent(whiteboardDataSet));
                }
            }, OnGetSelfWhiteboardListFailed);
        }

        private void OnGetSelfWhiteboardListFailed(string inError)
        {
            Debug.LogError("[WhiteboardDevice][OnGetSelfWhiteboardListFailed] inError: " + inError);
        }

        /// <summary>
        /// Marks a listed board as opened exactly when its id has a controller in whiteboardTable.
        /// It runs after every fetch and after every window open or close. The parameter hides the
        /// field of the same name.
        /// </summary>
        private void CheckWindowOpenState(WhiteboardDataSet whiteboardDataSet)
        {
            if (whiteboardDataSet == null || whiteboardDataSet.whiteboards == null)
            {
                return;
            }

            foreach (SingleWhiteboardData singleWhiteboardData in whiteboardDataSet.whiteboards)
            {
                if (whiteboardTable.ContainsKey(singleWhiteboardData.id))
                {
                    singleWhiteboardData.IsOpened = true;
                }
                else
                {
                    singleWhiteboardData.IsOpened = false;
                }
            }
        }
        #endregion
        #region event caller
        /// <summary>
        /// Answers with the list already held, without fetching; before the first fetch succeeds
        /// the payload is null.
        /// </summary>
        private void OnGetWhiteboardListEvent(GetWhiteboardListEvent inEvent)
        {
            EventBus.TriggerEvent(new RetrieveWhiteboardListEvent(whiteboardDataSet));
        }

        private void OnWhiteboardCreateEvent(WhiteboardCreateEvent inEvent)
        {
            CreateWhiteboard(inEvent.panelObj, inEvent.boardIdx);
        }

        private void OnWhiteboardDeleteEvent(WhiteboardDeleteEvent inEvent)
        {
            DeleteWhiteboard(inEvent.boardId);
        }

        /// <summary>
        /// After a snapshot upload the list is fetched again without being broadcast.
        /// </summary>
        private void OnWhiteboardUploadSnapshotEvent(WhiteboardUploadSnapshotEvent inEvent)
        {
            GetSelfWhiteboardDataList(false);
        }

        /// <summary>
        /// Registers the window's controller, where the first controller for an id is kept, and
        /// gives it this device's draw tool. It then requests the board's stored lines, which
        /// OnGetWhiteboardDataSucc merges or adds. Lines parked for this board are handed over at
        /// once, before the stored lines arrive.
        /// </summary>
        private void OnWhiteboardWindowOpenEvent(WhiteboardWindowOpenEvent inEvent)
        {
            if (!whiteboardTable.ContainsKey(inEvent.boardId))
            {
                whiteboardTable.Add(inEvent.boardId, inEvent.whiteboardController);
            }
            inEvent.whiteboardController.SetDrawTool(myDrawTool);

            VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
            helper.GetWhiteboardDataByIdRequest(inEvent.boardId, OnGetWhiteboardDataSucc, OnGetWhiteboardDataFailed);

            CheckWindowOpenState(whiteboardDataSet);
            // 檢查是否有沒有owner的線段需要處理
            CheckNoOwnerLine(inEvent.boardId);
        }

        /// <summary>
        /// Deletes the board's local line objects and unregisters its window. A close for an id
        /// that is not registered, such as a second close, is only logged.
        /// </summary>
        private void OnWhiteboardWindowCloseEvent(WhiteboardWindowCloseEvent inEvent)
        {
            if (GetWhiteboardController(inEvent.boardId) == null)
            {
                Debug.LogError("[WhiteboardDevice][OnWhiteboardWindowCloseEvent] Whiteboard not found! ID:" + inEvent.boardId);
                return;
            }

            // 刪除白板殘存資料
            linesHelper.DeleteBoardLine(inEvent.boardId);
            whiteboardTable.Remove(inEvent.boardId);
            CheckWindowOpenState(whiteboardDataSet);
        }
        /// <summary>
        /// Only lines for boards without an open window are handled here: they are parked until the
        /// window opens, and nothing is done for an open board.
        /// </summary>
        private void OnAddLineEvent(WhiteboardAddLineEvent inEvent)
        {
            if (GetWhiteboardController(inEvent.boardId) == null)
            {
                Debug.LogWarning("[WhiteboardDevice][OnAddLineEvent] Whiteboard not found! ID:" + inEvent.boardId);
                // 紀錄沒有owner的筆畫
                AddNoOwnerLine(inEvent.boardId, inEvent.line);
                return;
            }
        }

        /// <summary>
        /// Keeps isSensitiveMode in step with the saved setting; the value is cast to bool, so this
        /// setting id must carry a bool.
        /// </summary>
        private void OnPDSSettingsChangedEvent(PDSSettingsChangedEvent inEvent)
        {
            if (inEvent == null)
            {
                return;
            }

            if (inEvent.settingItemId == SettingsItemId.WhiteboardSensitivity)
            {
                isSensitiveMode = (bool)inEvent.newSettingValue;
            }
        }
        /// <summary>
        /// Shows the option menu, building it from the prefab once and reusing it afterwards, or
        /// closes it when disabled. With a spawn location the menu is placed there, snapped onto
        /// the touched board when the spot overlaps UI. Otherwise it is placed 1 unit ahead of the
        /// head along its horizontal heading.
        /// </summary>
        private void OnWhiteboardOptionMenuEnableEvent(PDSWhiteboardOptionMenuEnableEvent inEvent)
        {
            if (inEvent.isEnable)
            {
                GameObject optionMenu;
                if (drawingOptionMenuController == null)
                {
                    optionMenu = Instantiate(optionMenuPrefab) as GameObject;
                    drawingOptionMenuController = optionMenu
                        .GetComponent<PDSWhiteboardOptionMenuController>();
                    // The initial colour is applied only when the menu is first built; when it is
                    // reopened, only the eraser flag below is pushed to it.
                    drawingOptionMenuController.InitialMenuStatus(currentColor);
                }
                else
                {
                    optionMenu = drawingOptionMenuController.gameObject;
                    optionMenu.SetActive(true);
                }
                drawingOptionMenuController.IsEraserOn = isEraserModeOn;
                if (inEvent.setSpawnLocation)
                {
                    Vector3 spawnPos = inEvent.spawnPosition;
                    Quaternion spawnRot = inEvent.spawnRotation;

                    // A box with half-size 0.5 is tested against the UI layer, and snapping also
                    // needs a board that is currently being touched.
                    if (IsOverlapWithWhiteboard(spawnPos, spawnRot, 0.5f)
                        && touchWhiteboardId != InvalidId)
                    {
                        PDSContentWindowWhiteboardController whiteboardController = GetWhiteboardController(touchWhiteboardId);                        
                        if (whiteboardController != null)
                        {
                            Vector3 normal = whiteboardController.transform.forward;
                            Vector3 tableProjPoint = whiteboardController.GetProjectionPoint(spawnPos); 

                            // The menu is placed 0.1 against the board's forward axis from the
                            // point projected onto the board, and takes the board's rotation.
                            spawnPos = tableProjPoint + normal * (-0.1f);
                            spawnRot = whiteboardController.transform.rotation;                           
                        }
                    }
                    optionMenu.transform.SetPositionAndRotation(spawnPos, spawnRot);
                    // The spawn scale is reduced a thousandfold, so (1, 1, 1) becomes 0.001 on
                    // each axis.
                    optionMenu.transform.localScale = inEvent.spawnScale * 0.001f;
                }
                else
                {
                    Vector3 forwardVec = VRSystem.instance.HmdManager.CameraHeadObj.transform.forward;
                    // Zeroing y before normalising keeps the menu at head height even when the
                    // user looks up or down.
                    forwardVec.y = 0;
                    forwardVec.Normalize();
                    Vector3 spawnPos = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
                    spawnPos += forwardVec * 1.0f;
                    optionMenu.transform.position = spawnPos;
                    Vector3 targetPos = spawnPos + forwardVec;
                    // Looking at a point further along the same heading points the menu's forward
                    // axis away from the head.
                    optionMenu.transform.LookAt(targetPos);
                }
            }
            else
            {
                if (drawingOptionMenuController != null)
                {
                    drawingOptionMenuController.Close();
                }
            }
        }

        /// <summary>
        /// Parses a board's stored data and passes its lines to GetAllLinesFromDatabase; a parse
        /// failure is only logged.
        /// </summary>
        private void OnGetWhiteboardDataSucc(string inData)
        {
            WhiteboardFullData whiteboardFullData = JsonUtility.FromJson<WhiteboardFullData>(inData);
            if (whiteboardFullData == null)
            {
                OnGetWhiteboardDataFailed("Parse WhiteboardFullData failed");
                return;
            }
            Debug.Log("[WhiteboardDevice][OnGetWhiteboardDataSucc] id:" + whiteboardFullData.id);
            GetAllLinesFromDatabase(whiteboardFullData);
        }

        private void OnGetWhiteboardDataFailed(string inError)
        {
            Debug.LogError("[WhiteboardDevice][OnGetWhiteboardDataFailed] inError: " + inError);
        }
        #endregion
        #region 沒有owner的筆畫
        /// <summary>
        /// Appends the line to its board's parked list, creating the list on first use, and moves
        /// the line under the hidden root.
        /// </summary>
        private void AddNoOwnerLine(long boardId, WhiteboardLine line)
        {
            Debug.Log("[WhiteboardDevice][AddNoOwnerLine] boardId:" + boardId + " lineId:" + line.lineId);
            List<WhiteboardLine> noOwnerLineList;
            if (noOwnerLineTable.ContainsKey(boardId))
            {
                noOwnerLineList = noOwnerLineTable[boardId];
            }
            else
            {
                noOwnerLineList = new List<WhiteboardLine>();
                noOwnerLineTable.Add(boardId, noOwnerLineList);
            }
            noOwnerLineList.Add(line);
            line.SetAttachParent(noOwnerLineRoot.transform, true, false);

          
        }

        /// <summary>
        /// Hands all of a board's parked lines to its window in one call and then forgets them. If
        /// the window is not registered, the lines stay parked.
        /// </summary>
        private void CheckNoOwnerLine(long boardId)
        {

            if (!noOwnerLineTable.ContainsKey(boardId))
            {
                return;
            }
            PDSContentWindowWhiteboardController whiteboardController =
                        GetWhiteboardController(boardId);
            if (whiteboardController == null)
            {
                return;
            }
            List<WhiteboardLine> noOwnerLineList = noOwnerLineTable[boardId];
            Debug.Log("[WhiteboardDevice][CheckNoOwnerLine] boardId:" + boardId + " lineList:" + noOwnerLineList.Count);
            whiteboardController.AddLines(noOwnerLineList);
            noOwnerLineTable.Remove(boardId);
        }
        #endregion
        /// <summary>
        /// True when a thin box, radius by radius by 0.01 in half-size and rotated like the spawn,
        /// overlaps any collider on the UI layer; the shift turns the layer number into a mask.
        /// </summary>
        private bool IsOverlapWithWhiteboard(Vector3 pos, Quaternion rot, float radius)
        {
            int targetLayer = 1 << LayerMask.NameToLayer("UI");
            return Physics.OverlapBox(pos, new Vector3(radius, radius, 0.01f), rot, targetLayer).Length != 0;
        }
        /// <summary>
        /// Broadcasts pen on/off, colour, eraser and hand; without a multiplayer manager nothing is
        /// sent.
        /// </summary>
        protected override void SendPenStateMessage(bool isOn, bool useEraser)
        {
            if (VRMeetingMultiplayerManager.instance != null)
            {
                VRMeetingMultiplayerManager.instance
                    .SendWhiteboardPenMessage(isOn, PenColor, useEraser, currentActivedHand);
            }
        }

        /// <summary>
        /// With the pen enabled, contact alone is enough, which is how a touch can draw without the
        /// trigger.
        /// </summary>
        protected override bool IsAllowDrawing()
        {
            return (isTriggerOn || isPenTouchWhiteboard) && myDrawTool.Pen.IsEnable;
        }

        protected override bool IsAllowErasing()
        {
            return (isTriggerOn || isPenTouchWhiteboard) && myDrawTool.Eraser.IsEnable;
        }

        /// <summary>
        /// On resume the current pen state is sent again unless a clear is in progress; on pause,
        /// other players are told the pen and eraser are off.
        /// </summary>
        protected override void OnPause(bool pauseState)
        {
            if (pauseState == false)
            {
                if (isClearing == false)
                {
                    SendPenStateMessage(IsDrawModeOn, IsEraserModeOn);
                }
            }
            else
            {
                SendPenStateMessage(false, false);
            }
        }
	
	/// <summary>
	/// The base update runs first, then at most one web batch is sent per interval.
	/// </summary>
	protected override void Update()
	{
    	    base.Update();
    	    UpdateRequestList();
	}
        
        #region 擦除白板
        /// <summary>
        /// Tells other players about the erase at once, then queues the server delete. A line
        /// without a server id cannot be deleted there yet, so it waits in unassignedLineList until
        /// an id arrives. Without a multiplayer manager nothing is sent or queued.
        /// </summary>
        protected override void EraseLine(Draw3DLine line)
        {
            Debug.Log("[WhiteboardDevice][EraseLine] Line id:" + line.lineId);
            if (VRMeetingMultiplayerManager.instance != null)
            {
                // Every line erased through this device is treated as a WhiteboardLine.
                WhiteboardLine wLine = line as WhiteboardLine;
                VRMeetingMultiplayerManager.instance
                    .SendWhiteboardDeleteLineMessage(wLine.boardId, wLine.lineId);
                if(wLine.assignedId == InvalidId)
                {
                    Debug.LogError("[WhiteboardDevice][EraseLine] Add line to unassignedLineList id:" + wLine.lineId);
                    unassignedLineList.Add(wLine);
                }
                else
                {
                    AddWebRequest(RequestType.Delete, wLine);
                }
            }
            else
            {
                Debug.LogError("[WhiteboardDevice][EraseLine] VRMeetingMultiplayerManager null");
            }
        }

        /// <summary>
        /// Only logs the board's remaining line count; nothing local changes here.
        /// </summary>
        private void OnDeleteLineSucc(string inData)
        {
            WhiteboardFullData whiteboardFullData = JsonUtility.FromJson<WhiteboardFullData>(inData);
            if (whiteboardFullData == null)
            {
                OnDeleteLineFailed("Parse WhiteboardFullData failed");
                return;
            }
            int lineCount = whiteboardFullData.lineData == null ? 0 : whiteboardFullData.lineData.Length;
            Debug.Log("[WhiteboardDevice][OnDeleteLineSucc] Whietboard id:" + whiteboardFullData.id
                + " lineCount:" + lineCount);
        }

        private void OnDeleteLineFailed(string inError)
        {
            Debug.LogError("[WhiteboardDevice][OnDeleteLineFailed]" + inError);
        }
        #endregion

        /// <summary>
        /// The first call of a stroke starts the drawing sound, creates a line on the touched board
        /// and announces it. Each call then adds the current point if the pen has moved at least
        /// fecthPointDistanceStep since the last point, or if drawingFetchTime has run out. The
        /// partial line goes to other players at most once per flushDrawingLineInterval.
        /// </summary>
        protected override void Draw()
        {
            if (IsDrawing == false)
            {
                PlayDrawingSound();
            }

            IsDrawing = true;
            drawingFetchStunElapse += Time.deltaTime;

            if (currentLine == null)
            {
                currentLine = linesHelper.CreateWhiteboardLine(PenColor);
                // The line takes the board set by OnWhiteboardDrawingEnableEvent.
                currentLine.SetBoardId(touchWhiteboardId);
                EventBus.TriggerEvent(new WhiteboardAddLineEvent(currentLine.boardId, currentLine, true));
                flushDrawingLineTime = Time.time + flushDrawingLineInterval;
            }

            Vector3? currentPoint = GetCurrentPoint();
            if (currentPoint.HasValue && currentPoint.Value.z <= 999f)
            {
                // Squared lengths are compared, so no square root is taken. With a step of 0.01, a
                // move of 0.005 gives 0.000025, which is below 0.0001, so no point is added until
                // the fetch time runs out.
                if (prePosition.HasValue == false
                    || (currentPoint.Value - prePosition.Value).sqrMagnitude >= fecthPointDistanceStep * fecthPointDistanceStep
                    || drawingFetchStunElapse >= drawingFetchTime)
                {
                    currentLine.AddPoint(currentPoint.Value, true, simplifiedTolerence, smoothPointSegmentLength);
                    prePosition = currentPoint;
                    drawingFetchStunElapse = 0;

                    // This check only runs when a point is added, so a pen held still sends
                    // partial updates only as often as drawingFetchTime forces a point.
                    if (flushDrawingLineTime < Time.time)
                    {
                        if (VRMeetingMultiplayerManager.instance != null)
                        {
                            string data = linesHelper.SerializePartial(currentLine);
                            VRMeetingMultiplayerManager.instance
                                .SendWhiteboarSyncLineDataMessage(data);
                        }
                        flushDrawingLineTime = Time.time + flushDrawingLineInterval;
                    }
                }
            }
        }

        /// <summary>
        /// Ends the stroke: the line is finalised, given a bounding box, sent whole to other
        /// players and queued for the server. With no stroke in progress, this only stops the sound
        /// and resets the drawing state. Without a multiplayer manager the line is neither sent nor
        /// queued.
        /// </summary>
        protected override void Stop()
        {
            StopDrawingSound();
            IsDrawing = false;
            drawingFetchStunElapse = 0;

            if (currentLine != null)
            {
                currentLine.OnLineCreated(true, simplifiedTolerence, smoothPointSegmentLength);
                currentLine.AddBoundingBox();
                if (VRMeetingMultiplayerManager.instance != null)
                {
                    VRMeetingMultiplayerManager.instance
                        .SendWhiteboardAddLineMessage(linesHelper.Serialize(currentLine));
                    // Consecutive strokes on the same board join one pending Add batch.
                    AddWebRequest(RequestType.Add, currentLine);
                }
            }
            prePosition = null;
            currentLine = null;
        }

        #region WB線條資料與渲染相關
        /// <summary>
        /// The reply lists the board's lines with their server ids. Each local line still without
        /// an id takes its id, and a line erased in the meantime now has its Delete queued. The ids
        /// given out are then broadcast so that other players' copies learn them. Replies for a
        /// board whose window has closed are ignored.
        /// </summary>
        private void OnAddLineSucc(string inData)
        {
            WhiteboardFullData whiteboardFullData = JsonUtility.FromJson<WhiteboardFullData>(inData);
            if (whiteboardFullData == null)
            {
                OnAddLineFailed("Parse WhiteboardFullData failed");
                return;
            }

            if (GetWhiteboardController(whiteboardFullData.id) == null)
            {
                Debug.Log("[WhiteboardDevice][OnAddLineSucc] Whietboard was closed! id:" + whiteboardFullData.id);
                return;
            }

            int lineCount = whiteboardFullData.lineData == null ? 0 : whiteboardFullData.lineData.Length;
            Debug.Log("[WhiteboardDevice][OnAddLineSucc] Whietboard id:" + whiteboardFullData.id
                + " lineCount:" + lineCount);


            WhiteboardLineData[] lineDataArray = whiteboardFullData.lineData;
            List<WhiteboardLine> assignedLines = new List<WhiteboardLine>();
            foreach (WhiteboardLineData item in lineDataArray)
            {
                // Each entry's data holds a line as JSON; only its lineId is used to find the
                // local line.
                WhiteboardLine line = JsonUtility.FromJson<WhiteboardLine>(item.data);

                WhiteboardLine foundLine = linesHelper.GetLine(line.lineId);
                if (foundLine == null)
                {
                    Debug.LogError("[WhiteboardDevice][OnAddLineSucc] Could not find exist line:" + line.lineId);
                }
                else if (foundLine.assignedId == InvalidId)
                {
                    foundLine.SetAssignedId(item.id);
                    assignedLines.Add(foundLine);

                    if (unassignedLineList.Contains(foundLine))
                    {
                        AddWebRequest(RequestType.Delete, foundLine);
                        unassignedLineList.Remove(foundLine);
                        Debug.Log("[WhiteboardDevice][OnAddLineSucc] Remove line from unassignedLineList id:" + foundLine.lineId);
                    }
                }
                else if (foundLine.assignedId != item.id)
                {
                    Debug.LogError("[WhiteboardDevice][OnAddLineSucc] Assigned lien id mismatch! oldLine:" 
                        + foundLine.assignedId+ " newLine:" + item.id);
                }
            }

            //由設備端傳送assigned ID 到其他設備端
            if (VRMeetingMultiplayerManager.instance != null 
                && assignedLines.Count > 0)
            {                
                int count = assignedLines.Count;
                // Parallel arrays: index i pairs assignedIds[i] with lineIds[i], which is how
                // OnAssignLineIdEvent reads them.
                string[] lineIds = new string[count];
                long[] assignedIds = new long[count]; 
                for(int i=0; i < count; ++i)
                {
                    lineIds[i] = assignedLines[i].lineId;
                    assignedIds[i] = assignedLines[i].assignedId;
                }
                VRMeetingMultiplayerManager.instance
                    .SendWhiteboardAssignLineIdMessage(assignedIds, lineIds);
            }
        }

        private void OnAddLineFailed(string inError)
        {
            Debug.LogError("[WhiteboardDevice][OnAddLineFailed]" + inError);
        }

        private void OnSelectWhiteboardPenColorEvent(SelectWhiteboardPenColorEvent theEvent)
        {
            PenColor = theEvent.color;
        }

        /// <summary>
        /// 接收來自遠端玩家的白板畫筆資料
        /// </summary>
        /// <param name="theEvent"></param>
        private void OnOthersWhiteboardLineData(WhiteboardSyncLineDataEvent theEvent)
        {
            // Lines of other types are ignored. For a line already known here, the incoming points
            // are added onto it when isSyncData is set, and merged into it otherwise. An unknown
            // line is created the same way and announced through WhiteboardAddLineEvent, which
            // parks it in OnAddLineEvent if its board is not open.
            SerializedData serializedData = linesHelper.DeserializeLine(theEvent.lineData);
            if (serializedData == null)
            {
                return;
            }
            Draw3DLine serLine = serializedData.SerializedLine();
            if (serLine.Type != LineType.WhiteboardLine)
            {
                return;
            }
            WhiteboardLine line = linesHelper.GetLine(serLine.lineId);
            if (line != null)
            {
                if (theEvent.isSyncData)
                {
                    serLine.AddTo(line, simplifiedTolerence, smoothPointSegmentLength);
                }
                else
                {
                    serLine.MergeTo(line, simplifiedTolerence, smoothPointSegmentLength);
                }
            }
            else
            {
                WhiteboardLine copiedLine;
                if (theEvent.isSyncData)
                {
                    copiedLine = linesHelper.AddToLine(serLine, simplifiedTolerence, smoothPointSegmentLength);
                }
                else
                {
                    copiedLine = linesHelper.CopyLine(serLine, simplifiedTolerence, smoothPointSegmentLength);
                }

                //宣告Event在白板上顯示出筆畫
                EventBus.TriggerEvent(new WhiteboardAddLineEvent(copiedLine.boardId, copiedLine, false));
            }
        }
        /// <summary>
        /// 有遠端玩家的白板線被刪除
        /// </summary>
        /// <param name="evt"></param>
        private void OnOthersWhiteboardDeleteLine(WhiteboardSyncDeleteLineEvent evt)
        {
            // A remote erase: listeners of the remove event go first, then the local line object
            // is deleted. No server request is queued here.
            Debug.Log("[WhiteboardDevice][OnOthersWhiteboardDeleteLine] boardId: " + evt.boardId 
                + ", lineId:" + evt.lineId);
            EventBus.TriggerEvent(new WhiteboardRemoveLineEvent(evt.boardId, evt.lineId));
            linesHelper.DeleteLine(evt.lineId);

        }

        //單人與多人
        /// <summary>
        /// 取得DB白板完整資料
        /// 1.若線已在白板上則將線資料作合併
        /// 2.若不在則複製線條並在白板上顯示
        /// </summary>
        /// <param name="whiteboardFullData"></param>
        private void GetAllLinesFromDatabase(WhiteboardFullData whiteboardFullData)
        {
            // While a clear is in progress the stored lines are ignored, so the board being
            // cleared is not refilled.
            if (isClearing)
            {
                return;
            }

            foreach (WhiteboardLineData lineData in whiteboardFullData.lineData)
            {
                WhiteboardLine line = JsonUtility.FromJson<WhiteboardLine>(lineData.data);

                //繪圖線條
                line.Type = LineType.WhiteboardLine;
                Draw3DLine foundLine = linesHelper.GetLine(line.lineId);
                if (foundLine != null)
                {
                    line.MergeTo(foundLine, simplifiedTolerence, smoothPointSegmentLength);
                }
                else
                {
                    WhiteboardLine copiedLine = linesHelper.CopyLine(line, simplifiedTolerence, smoothPointSegmentLength);
                    // Lines loaded from storage get their server id at once, so erasing them
                    // queues a Delete directly.
                    copiedLine.SetAssignedId(lineData.id);
                    //宣告Event在白板上顯示出筆畫
                    EventBus.TriggerEvent(new WhiteboardAddLineEvent(copiedLine.boardId, copiedLine, false));
                }
            }
        }
        #endregion
        /// <summary>
        /// Local line objects are removed only once a clear has finished and succeeded; start and
        /// failure notices change nothing here.
        /// </summary>
        private void OnClearCanvasEvent(WhiteboardClearCanvasEvent evt)
        {
            Debug.Log("[WhiteboardDevice][OnClearCanvasEvent] isSucc: " + evt.isSucc 
                + ", isStart:" + evt.isStart);
            if (evt.isStart == false && evt.isSucc)
            {
                linesHelper.DeleteBoardLine(evt.boardId);
            }
        }

        /// <summary>
        /// Applies ids another player's device received from the server, and queues the Delete for
        /// any line erased here before its id arrived. Both arrays are read by the same index, so
        /// lineIds must be at least as long as assignedIds.
        /// </summary>
        private void OnAssignLineIdEvent(WhiteboardAssignLineIdEvent evt)
        {
            for(int i=0; i < evt.assignedIds.Length; ++i)
            {
                WhiteboardLine line = linesHelper.GetLine(evt.lineIds[i]);
                if (line == null)
                {
                    Debug.LogWarning("[WhiteboardDevice][OnAssignLineIdEvent] line not found! " + evt.lineIds[i]);
                }
                else
                {
                    Debug.Log("[WhiteboardDevice][OnAssignLineIdEvent] Assigned line id:" + evt.assignedIds[i]);
                    line.SetAssignedId(evt.assignedIds[i]);
                    if (unassignedLineList.Contains(line))
                    {
                        AddWebRequest(RequestType.Delete, line);
                        unassignedLineList.Remove(line);
                        Debug.Log("[WhiteboardDevice][OnAssignLineIdEvent] Remove line from unassignedLineList id:" + line.lineId);
                    }
                }
            }
        }

        /// <summary>
        /// Replies only to the player who asked, with this device's full pen state.
        /// </summary>
        private void OnWhiteboardPenRequestComing(RequestWhiteboardPenEvent evt)
        {
            if (VRMeetingMultiplayerManager.instance != null)
            {
                VRMeetingMultiplayerManager.instance.SendWhiteboardPenMessage(
                    IsDrawModeOn, PenColor, IsEraserModeOn, currentActivedHand, evt.senderPlayerId);
            }
        }

        private void OnOtherWhiteboardToolUpdate(OtherWhiteboardPenEvent evt)
        {
            deviceHelper.OnOtherDraw3DToolUpdate(evt.playerId, 
                evt.activedHand, evt.penColor, evt.isPenOpened, evt.isEraserOpened);    
        }

        /// <summary>
        /// After rejoining, this device announces its pen state and asks the others to resend
        /// theirs, as Awake does.
        /// </summary>
        private void OnPlayerReJoinedRoom(PlayerReJoinedRoomEvent theEvent)
        {
            SendPenStateMessage(IsDrawModeOn, IsEraserModeOn);
            if (VRMeetingMultiplayerManager.instance != null)
            {
                VRMeetingMultiplayerManager.instance.SendWhiteboardPenRequestMessage();
            }
        }

        /// <summary>
        /// Ignored for boards without an open window. Enabling sets the hand and the board,
        /// restores the selected colour and turns draw mode on. Disabling turns draw and eraser
        /// off, drops the pen contact and clears the board, but only when draw mode was on.
        /// </summary>
        private void OnWhiteboardDrawingEnableEvent(WhiteboardDrawingEnableEvent inEvent)
        {
            if (GetWhiteboardController(inEvent.boardId) == null)
            {
                return;
            }

            if (inEvent.isEnable)
            {
                currentActivedHand = inEvent.hand;
                myDrawTool.activeHand = inEvent.hand;
                touchWhiteboardId = inEvent.boardId;
                PenColor = currentColor;
                if (!IsDrawModeOn)
                {
                    IsDrawModeOn = true;
                }
            }
            else
            {
                if (IsDrawModeOn)
                {
                    IsDrawModeOn = false;
                    IsEraserModeOn = false;
                    if (isPenTouchWhiteboard)
                    {
                        isPenTouchWhiteboard = false;
                    }
                    touchWhiteboardId = InvalidId;
                }
            }
        }

        private void OnWhiteboardEraserEnableEvent(WhiteboardEraserEnableEvent inEvent)
        {
            if (!IsDrawModeOn)
            {
                return; //橡皮擦只有在開啟畫筆時才能被使用
            }
            IsEraserModeOn = inEvent.isEnable;
        }

        /// <summary>
        /// A touch start lets drawing proceed without the trigger. When the trigger is on at touch
        /// end, it is cleared and Stop is called directly, so the stroke is finished and sent
        /// immediately.
        /// </summary>
        private void OnWhiteboardTouchEvent(WhiteboardTouchEvent inEvent)
        {
            if (inEvent.isTouchStart)
            {
                isPenTouchWhiteboard = true;
            }
            else
            {
                isPenTouchWhiteboard = false;
                //當手指離開白板UI時，強迫打斷畫筆繪製
                if (isTriggerOn)
                {
                    isTriggerOn = false;
                    Stop();
                }
            }
        }
        #region CHECK_INTERNET_CONNECT
        /// <summary>
        /// Adds the line to the last pending batch when type and board match, and otherwise starts
        /// a new batch. For example, Add on board 5, Add on 5, Delete on 5, then Add on 5 gives
        /// three batches: Add with 2 lines, Delete with 1, Add with 1. This keeps the order in
        /// which the server sees them.
        /// </summary>
        private void AddWebRequest(RequestType type, WhiteboardLine line)
        {
            WebRequestData data;
            if(requestList.Count > 0)
            {
                data = requestList[requestList.Count-1];
                if(data.type != type || data.boardId != line.boardId)
                {
                    data = new WebRequestData(type, line.boardId);
                    requestList.Add(data);
                }
            }
            else
            {
                data = new WebRequestData(type, line.boardId);
                requestList.Add(data);
            }

            data.lineList.Add(line);
        }

        /// <summary>
        /// Clears the wait before each call so every pending batch goes out at once; each call
        /// takes the first batch off the list.
        /// </summary>
        private void ForceUpdateWebRequest()
        {
            while (requestList.Count > 0)
            {
                nextUpdateWebRequestTime = 0;
                UpdateRequestList();
            }
        }

        //定期檢查清單中的更新需求
        private void UpdateRequestList()
        {
            // Runs every frame from Update, but does nothing until the interval since the last
            // send has passed.
            if(Time.time < nextUpdateWebRequestTime)
            {
                return;
            }

            if (requestList.Count > 0)
            {
                WebRequestData data = requestList[0];
                // The batch leaves the list before the call, so AddWebRequest cannot add lines to
                // a batch already being sent.
                requestList.Remove(data);
                VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
                Debug.Log("[WhiteboardDevice][UpdateRequestList] Send line request type:" + data.type
                    + " boardId:" + data.boardId + " count:" + data.lineList.Count + " time:" + Time.time);
                switch (data.type)
                {
                    case RequestType.Add:
                        helper.AddLinesOnWhiteboardRequest(data.boardId, data.lineList, OnAddLineSucc,
                        (string inError) =>
                        {
                            // A failed batch goes back to the front, ahead of later batches, so
                            // Adds and Deletes keep their order; it is resent at the next
                            // interval.
                            if (data.retryCount < MaxRetryCount)
                            {
                                //重傳機制
                                data.retryCount++;
                                requestList.Insert(0, data);
                                Debug.LogError("[WhiteboardDevice][UpdateRequestList] Send line request failed! type:"
                                + data.type + " boardId:" + data.boardId + " count:" + data.lineList.Count
                                + " retryCount:" + data.retryCount);
                            }
                            OnAddLineFailed(inError);
                        });
                        break;
                    case RequestType.Delete:
                        helper.RemoveLinesOnWhiteboardRequest(data.boardId, data.lineList, OnDeleteLineSucc,
                        (string inError) =>
                        {
                            if (data.retryCount < MaxRetryCount)
                            {
                                //重傳機制
                                data.retryCount++;
                                requestList.Insert(0, data);
                                Debug.LogError("[WhiteboardDevice][UpdateRequestList] Send line request failed! type:"
                                + data.type + " boardId:" + data.boardId + " count:" + data.lineList.Count
                                + " retryCount:" + data.retryCount);
                            }
                            OnDeleteLineFailed(inError);
                        });
                        break;
                }
                // The interval counts from each send, not from each reply, so a slow reply does
                // not hold back the next batch.
                nextUpdateWebRequestTime = Time.time + UpdateWebRequestInterval;
            }
        }
        #endregion
    }
}
