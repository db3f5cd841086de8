/*
 * Drives the local user's 3D pen and keeps its lines in step with the other players and the room's
 * stored state. While drawing is allowed, Draw samples pointer positions into currentLine and
 * sends partial line data now and then; Stop finalizes the line, sends it whole and records it for
 * undo. Undo and Redo only send a delete or re-add request and raise a flag; the matching
 * MySetCompleted or MyDeleteCompleted event then moves the entry between the two stacks and clears
 * the flag. Lines from other players or the database are merged, copied or deleted through
 * linesHelper, and any state fetch asked for during a clear is put off until the clear completes.
 */
using CommonComponent;
using System;
using System.Collections.Generic;
using UnityEngine;
using VRMeeting;
using VRMeeting.Events.AvatarEvents;
using VRMeeting.Events.Draw3D;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.RoomDataEvents;
using VRMeeting.Events.UI;
using VRMeeting.Menu;
using VRMeeting.Multiplayer;

namespace Draw3D
{
    public class PDSDraw3DDevice : DrawingDevice
    {
        /// <summary>
        /// Set in Awake, so the last instance to wake is the one that Instance returns.
        /// </summary>
        static PDSDraw3DDevice instance;
        public static PDSDraw3DDevice Instance { get { return instance; } }

        /// <summary>
        /// Records what the user did to a line, so that undo and redo can send the opposite
        /// request.
        /// </summary>
        public enum DrawAction { Draw, Erase }
        class LineHistoryData
        {
            public Draw3DLine line;
            public DrawAction action;

            public LineHistoryData(Draw3DLine line, DrawAction action) { this.line = line; this.action = action; }
        }

        [SerializeField]
        PDSDrawLinesHelper linesHelper;

        /// <summary>
        /// The stroke in progress. It is null between strokes, is created on demand in Draw and is
        /// handed to the history in Stop.
        /// </summary>
        Draw3DLine currentLine;
        /// <summary>
        /// Undo stack whose top is the newest action. Stop and EraseLine push onto it, and a
        /// finished redo pushes the redone entry back.
        /// </summary>
        Stack<LineHistoryData> lineHistory = new Stack<LineHistoryData>();
        /// <summary>
        /// Redo stack. It is emptied when a new stroke starts or a line is erased, so redo only
        /// works straight after undo.
        /// </summary>
        Stack<LineHistoryData> lineRedoStack = new Stack<LineHistoryData>();

        /// <summary>
        /// Each flag is true from sending an undo or redo request until its completion or error
        /// callback. While either is set, drawing, erasing and further undo or redo are refused, so
        /// at most one request is pending.
        /// </summary>
        bool isUndoing = false;
        bool isRedoing = false;

        [SerializeField]
        GameObject optionMenuPrefab;
        /// <summary>
        /// Created from optionMenuPrefab on the first enable event and reused after that.
        /// </summary>
        PDSDrawingOptionMenuController drawingOptionMenuController;

        void Awake()
        {
            instance = this;
            pointingUIMask = LayerMask.GetMask("SyncMenuSystemUi");
            // OnDestroy unregisters with the same priority.
            RegisterCallback(VRMeetingAppLifeCyclePriority.Draw3D);
            PenColor = initColor;
        }

        void OnDestroy()
        {
            UnregisterCallback(VRMeetingAppLifeCyclePriority.Draw3D);
        }

        void Start()
        {
            // Asks the other players for their pen state; their answers come back as
            // OtherDrawingPenEvent.
            if (VRMeetingMultiplayerManager.instance != null)
                VRMeetingMultiplayerManager.instance.SendDraw3DPenRequestMessage();
        }

        #region Event Section
        /// <summary>
        /// Every subscription here has a matching unsubscribe in OnDisable; keep the two lists in
        /// step when adding a handler.
        /// </summary>
        void OnEnable()
        {
            EventBus.StartListeningEvent<MySetCompletedEvent>(OnMySetCompleted);
            EventBus.StartListeningEvent<MyClearCompletedEvent>(OnMyClearCompleted);
            EventBus.StartListeningEvent<MyDeleteCompletedEvent>(OnMyDeleteCompleted);
            EventBus.StartListeningEvent<GetDraw3DStateResultEvent>(OnGetDraw3DState);
            EventBus.StartListeningEvent<Draw3DErrorEvent>(ErrorFromEvent);
            EventBus.StartListeningEvent<GetDraw3DDataEvent>(OnOthersDraw3DDataComing);
            EventBus.StartListeningEvent<DeleteDraw3DDataEvent>(OnOthersDeleteLinesComing);
            EventBus.StartListeningEvent<ClearDraw3DDataEvent>(OnOthersClearAllUserLinesComing);
            EventBus.StartListeningEvent<AutoDestroyEvent>(OnAutoDestroy);
            EventBus.StartListeningEvent<DrawingLineDataEvent>(OnOthersDraw3DLineData);
            EventBus.StartListeningEvent<RequestDrawingPenEvent>(OnDraw3DPenRequestComing);
            EventBus.StartListeningEvent<PlayerReJoinedRoomEvent>(OnPlayerReJoinedRoom);
            EventBus.StartListeningEvent<CreateAvatarEvent>(OnCreateAvatar);

            EventBus.StartListeningEvent<OtherDrawingPenEvent>(OnOtherDraw3DToolUpdate);
            EventBus.StartListeningEvent<PDSDraw3DDeviceEnableEvent>(OnDraw3DDeviceEnableEvent);
            EventBus.StartListeningEvent<PDSDraw3DOptionMenuEnableEvent>(OnDraw3DOptionMenuEnableEvent);
            EventBus.StartListeningEvent<PDSDraw3DEraserEnableEvent>(OnDraw3DEraserEnableEvent);
            EventBus.StartListeningEvent<ClearDrawingLineEvent>(OnClearDrawingLine);
            EventBus.StartListeningEvent<PDSSelectDrawingColorEvent>(OnSelectDrawingColor);

            EventBus.StartListeningEvent<HostControlBeRequestedToLock3dDrawingEvent>(OnHostControlBeRequestedToLock3dDrawingEvent);

            // The key must match the one passed to UnregisterGUIMenuFunc in OnDisable.
            DebugGUIMenuManager.RegisterGUIMenuFunc("PSD3DDrawing", UpdateGUIMenu);
            DirtyDrawTools();
        }



        void OnDisable()
        {
            EventBus.StopListeningEvent<MySetCompletedEvent>(OnMySetCompleted);
            EventBus.StopListeningEvent<MyClearCompletedEvent>(OnMyClearCompleted);
            EventBus.StopListeningEvent<MyDeleteCompletedEvent>(OnMyDeleteCompleted);
            EventBus.StopListeningEvent<GetDraw3DStateResultEvent>(OnGetDraw3DState);
            EventBus.StopListeningEvent<Draw3DErrorEvent>(ErrorFromEvent);
            EventBus.StopListeningEvent<GetDraw3DDataEvent>(OnOthersDraw3DDataComing);
            EventBus.StopListeningEvent<DeleteDraw3DDataEvent>(OnOthersDeleteLinesComing);
            EventBus.StopListeningEvent<ClearDraw3DDataEvent>(OnOthersClearAllUserLinesComing);
            EventBus.StopListeningEvent<AutoDestroyEvent>(OnAutoDestroy);
            EventBus.StopListeningEvent<DrawingLineDataEvent>(OnOthersDraw3DLineData);
            EventBus.StopListeningEvent<RequestDrawingPenEvent>(OnDraw3DPenRequestComing);
            EventBus.StopListeningEvent<PlayerReJoinedRoomEvent>(OnPlayerReJoinedRoom);
            EventBus.StopListeningEvent<CreateAvatarEvent>(OnCreateAvatar);

            EventBus.StopListeningEvent<OtherDrawingPenEvent>(OnOtherDraw3DToolUpdate);
            EventBus.StopListeningEvent<PDSDraw3DDeviceEnableEvent>(OnDraw3DDeviceEnableEvent);
            EventBus.StopListeningEvent<PDSDraw3DOptionMenuEnableEvent>(OnDraw3DOptionMenuEnableEvent);
            EventBus.StopListeningEvent<PDSDraw3DEraserEnableEvent>(OnDraw3DEraserEnableEvent);
            EventBus.StopListeningEvent<ClearDrawingLineEvent>(OnClearDrawingLine);
            EventBus.StopListeningEvent<PDSSelectDrawingColorEvent>(OnSelectDrawingColor);

            EventBus.StopListeningEvent<HostControlBeRequestedToLock3dDrawingEvent>(OnHostControlBeRequestedToLock3dDrawingEvent);

            DebugGUIMenuManager.UnregisterGUIMenuFunc("PSD3DDrawing");
            DirtyDrawTools();
        }
        #endregion
        /// <summary>
        /// Broadcasts the pen state with the current color and active hand, so the other players
        /// can show this user's tool.
        /// </summary>
        protected override void SendPenStateMessage(bool isOn, bool useEraser)
        {
            if (VRMeetingMultiplayerManager.instance != null)
                VRMeetingMultiplayerManager.instance.SendDraw3DPenMessage(isOn, PenColor, useEraser, currentActivedHand);
        }

        protected override bool IsAllowDrawing()
        {
            return isTriggerOn;
        }

        protected override bool IsAllowErasing()
        {
            // Erasing is also blocked during undo or redo, because EraseLine pushes to lineHistory
            // and empties the redo stack, which would disturb the stack that the pending
            // completion pops.
            return isTriggerOn && !isUndoing && !isRedoing;
        }


        void OnAutoDestroy(AutoDestroyEvent evt)
        {
        }

        /// <summary>
        /// On resume, fetches the full room state and rebroadcasts the pen state. On pause, it
        /// tells the others the pen and eraser are off.
        /// </summary>
        protected override void OnPause(bool pauseState)
        {
            if (!pauseState)
            {
                // While a clear is pending, the fetch is put off until OnMyClearCompleted. The
                // early return also skips resending the pen state.
                if (isClearing)
                {
                    isGettingWhenClearing = true;
                    return;
                }

                if (VRMeetingMultiplayerManager.instance != null)
                    VRMeetingMultiplayerManager.instance.GetDraw3DState();

                SendPenStateMessage(IsDrawModeOn, IsEraserModeOn);
            }
            else
            {
                SendPenStateMessage(false, false);
            }
        }

        #region Multiplayer Actions
        /// <summary>
        /// Locking ends any stroke in progress through Stop, so that line is finalized and sent.
        /// Unlocking reactivates every line through linesHelper.
        /// </summary>
        void OnHostControlBeRequestedToLock3dDrawingEvent(HostControlBeRequestedToLock3dDrawingEvent inEvent)
        {
            Debug.Log("[Draw3DDevice][OnHostControlBeRequestedToLock3dDrawingEvent] lock : " + inEvent.isLock);
            isHostControlLockDraw = inEvent.isLock;
            if (inEvent.isLock)
            {
                if (IsDrawing)
                {
                    Stop();
                }
            }
            else
            {
                Debug.Log("[Draw3DDevice][OnHostControlBeRequestedToLock3dDrawingEvent] Eanble all lines");
                linesHelper.ActivateAllLines();
            }
        }
        /// <summary>
        /// Sends a delete request that reports failure through the line's own callback. The erase
        /// goes into the history even when no manager exists, and it empties the redo stack.
        /// </summary>
        protected override void EraseLine(Draw3DLine line)
        {
            if (VRMeetingMultiplayerManager.instance != null)
                VRMeetingMultiplayerManager.instance.SendDraw3DDeleteMessage(line.lineId, line.OnDeletingFailed);
            else
                UnityEngine.Debug.LogError("[Draw3DDevice::doNotErase] VRMeetingMultiplayerManager null");

            lineHistory.Push(new LineHistoryData(line, DrawAction.Erase));
            lineRedoStack.Clear();
        }

        protected override void Draw()
        {
            // No new stroke may start while undo or redo is pending.
            if (isUndoing || isRedoing)
                return;

            // Only the first call of a stroke plays the sound and empties the redo stack.
            if (!IsDrawing)
            {
                PlayDrawingSound();
                lineRedoStack.Clear();
            }
            IsDrawing = true;
            // Time since the last sampled point; it is reset to zero whenever a point is added.
            drawingFetchStunElapse += Time.deltaTime;

            if (currentLine == null)
            {
                // The first partial flush is scheduled one interval after the line is created.
                currentLine = linesHelper.Create3DLine(PenColor);
                flushDrawingLineTime = Time.time + flushDrawingLineInterval;
            }
            var point = GetCurrentPoint();
            // Points with z above 999 are ignored.
            if (point != null && point.Value.z <= 999)
            {
                // A point is taken if it is the first of the stroke, if it moved at least
                // fecthPointDistanceStep, or if drawingFetchTime has passed. The distances are
                // compared squared: with a step of 0.01, a move of 0.008 gives 0.000064, below
                // 0.0001, so the point is skipped unless the time limit was reached.
                if (prePosition == null || ((point.Value - prePosition.Value).sqrMagnitude >= fecthPointDistanceStep * fecthPointDistanceStep || drawingFetchStunElapse >= drawingFetchTime))
                {
                    currentLine.AddPoint(point.Value, true, simplifiedTolerence, smoothPointSegmentLength);
                    prePosition = point;
                    drawingFetchStunElapse = 0f;
                    // Partial data is sent at most once per flushDrawingLineInterval, and only in
                    // a call that added a point.
                    if (flushDrawingLineTime < Time.time)
                    {
                        if (VRMeetingMultiplayerManager.instance != null)
                        {
                            string lineData = linesHelper.SerializePartial(currentLine);
                            VRMeetingMultiplayerManager.instance.SendDraw3DMessage(lineData);
                        }
                        flushDrawingLineTime = Time.time + flushDrawingLineInterval;
                    }
                }
            }
        }

        /// <summary>
        /// Finalizes the stroke: the line is simplified and smoothed, gets its bounding box and is
        /// sent whole under its lineId. A failed add is handled by ErrorWhenAddingLine.
        /// </summary>
        protected override void Stop()
        {
            StopDrawingSound();
            IsDrawing = false;
            drawingFetchStunElapse = 0f;

            if (currentLine != null)
            {
                currentLine.OnLineCreated(true, simplifiedTolerence, smoothPointSegmentLength);
                currentLine.AddBoundingBox();
                if (VRMeetingMultiplayerManager.instance != null)
                {
                    VRMeetingMultiplayerManager.instance.SendDraw3DMessage(linesHelper.Serialize(currentLine), ErrorWhenAddingLine, false, false, currentLine.lineId);
                }
            }
            // Clearing prePosition means the first point of the next stroke is always accepted.
            prePosition = null;

            // The finished stroke becomes the newest undo entry, and currentLine is cleared so the
            // next Draw starts a new line.
            lineHistory.Push(new LineHistoryData(currentLine, DrawAction.Draw));
            currentLine = null;
        }

        /// <summary>
        /// Handles confirmation that this user's line was stored. During undo or redo it finishes a
        /// re-add: undoing an erase or redoing a draw. Otherwise it only updates the stored line's
        /// time.
        /// </summary>
        void OnMySetCompleted(MySetCompletedEvent evt)
        {
            var deserializedData = linesHelper.DeserializeLine(evt.inData.data);
            if (deserializedData == null)
                return;

            Draw3DLine line = deserializedData.SerializedLine();
            if (line == null || line.Type != Draw3DTypes.LINE_TYPE_DRAW)
                return;

            string lineId = line.lineId;
            if (isRedoing || isUndoing)
            {
                // A re-add during undo comes from an Erase entry on lineHistory; a re-add during
                // redo comes from a Draw entry on the redo stack.
                var historyStack = isUndoing ? lineHistory : lineRedoStack;
                LineHistoryData lastHistory = historyStack.Pop();
                // The confirmation is for some other line, so the entry goes back and the undo or
                // redo stays pending.
                if (lastHistory.line.lineId != lineId)
                {
                    historyStack.Push(lastHistory);
                    return;
                }

                // The entry moved to the other stack holds a fresh copy carrying the confirmed
                // utcTime.
                Draw3DLine updateLine = linesHelper.CopyLine(line, simplifiedTolerence, smoothPointSegmentLength);
                updateLine.utcTime = evt.inData.utcTime;
                if (isUndoing)
                {
                    lineRedoStack.Push(new LineHistoryData(updateLine, DrawAction.Erase));
                    isUndoing = false;
                }
                else if (isRedoing)
                {
                    lineHistory.Push(new LineHistoryData(updateLine, DrawAction.Draw));
                    isRedoing = false;
                }
            }
            else
            {
                linesHelper.UpdateLineTime(lineId, evt.inData.utcTime);
            }
        }
        #endregion

        #region My Line
        /// <summary>
        /// Peeks rather than pops; the entry moves only when the request completes. A Draw entry is
        /// undone by deleting its line and an Erase entry by sending the line again. For example,
        /// after drawing line A, Undo sends a delete for A, and OnMyDeleteCompleted then moves A's
        /// entry onto the redo stack.
        /// </summary>
        void Undo()
        {
            if (IsDrawing || isUndoing || isRedoing || lineHistory.Count <= 0)
                return;

            LineHistoryData historyData = lineHistory.Peek();
            if (historyData == null || historyData.line == null)
                return;

            isUndoing = true;
            Draw3DLine toUndoLine = historyData.line;
            if (historyData.action == DrawAction.Draw)
            {
                toUndoLine.IsDeleting = true;
                VRMeetingMultiplayerManager.instance.SendDraw3DDeleteMessage(toUndoLine.lineId, ErrorWhenDelLine);
            }
            else if (historyData.action == DrawAction.Erase)
            {
                toUndoLine.IsDeleting = false;
                VRMeetingMultiplayerManager.instance.SendDraw3DMessage(linesHelper.Serialize(toUndoLine), ErrorWhenAddLine, false, false, toUndoLine.lineId);
            }
        }

        /// <summary>
        /// The mirror of Undo for the top of the redo stack: a Draw entry is added again and an
        /// Erase entry is deleted again. The completion event moves the entry back onto
        /// lineHistory.
        /// </summary>
        void Redo()
        {
            if (IsDrawing || isUndoing || isRedoing || lineRedoStack.Count <= 0)
                return;

            LineHistoryData historyData = lineRedoStack.Peek();
            if (historyData == null || historyData.line == null)
                return;

            isRedoing = true;
            Draw3DLine toRedoLine = historyData.line;

            if (historyData.action == DrawAction.Draw)
            {
                toRedoLine.IsDeleting = false;
                VRMeetingMultiplayerManager.instance.SendDraw3DMessage(linesHelper.Serialize(toRedoLine), ErrorWhenAddLine, false, false, toRedoLine.lineId);
            }
            else if (historyData.action == DrawAction.Erase)
            {
                toRedoLine.IsDeleting = true;
                VRMeetingMultiplayerManager.instance.SendDraw3DDeleteMessage(toRedoLine.lineId, ErrorWhenDelLine);
            }

        }

        #endregion

        #region Clear and reset lines
        /// <summary>
        /// Passes the stroke in progress to the helper, empties both stacks, then adds that stroke
        /// again so a clear does not cut off what the user is drawing.
        /// </summary>
        void ClearAllLines()
        {
            linesHelper.ClearAllLines(currentLine);
            lineHistory.Clear();
            lineRedoStack.Clear();
            if (currentLine != null)
                linesHelper.AddLine(currentLine, false);
        }
        /// <summary>
        /// Clears locally first, then sends an empty payload with the clear flag set. isClearing
        /// stays true until OnMyClearCompleted.
        /// </summary>
        [ContextMenu("Clear All User Lines")]
        public void ClearAllUserLines()
        {
            isClearing = true;
            ClearAllLines();
            if (VRMeetingMultiplayerManager.instance != null)
                VRMeetingMultiplayerManager.instance.SendDraw3DMessage("", ErrorWhenClearAllLines, true, false, "");
        }

        /// <summary>
        /// Ends the clear and runs any state fetch that was put off while it was pending.
        /// </summary>
        void OnMyClearCompleted(MyClearCompletedEvent evt)
        {
            isClearing = false;

            if (isGettingWhenClearing)
            {
                isGettingWhenClearing = false;
                VRMeetingMultiplayerManager.instance.GetDraw3DState();
            }
        }

        void OnOthersClearAllUserLinesComing(ClearDraw3DDataEvent evt)
        {
            ClearAllLines();
        }

        /// <summary>
        /// A delete means either undoing a Draw (the entry moves from lineHistory to the redo
        /// stack, still marked Draw) or redoing an Erase (it moves from the redo stack to
        /// lineHistory, still marked Erase). When the ids differ, the entry goes back and the flag
        /// stays set.
        /// </summary>
        void OnMyDeleteCompleted(MyDeleteCompletedEvent evt)
        {
            if (isUndoing || isRedoing)
            {
                var historyStack = isUndoing ? lineHistory : lineRedoStack;
                var redoStack = isUndoing ? lineRedoStack : lineHistory;
                LineHistoryData lastHistory = historyStack.Pop();
                if (lastHistory.line.lineId == evt.lineId)
                {
                    isUndoing = false;
                    isRedoing = false;
                    redoStack.Push(lastHistory);
                }
                else
                {
                    historyStack.Push(lastHistory);
                }
            }
            // The line is removed locally in every case, including plain erases.
            linesHelper.DeleteLine(evt.lineId);
        }

        void OnOthersDeleteLinesComing(DeleteDraw3DDataEvent evt)
        {
            linesHelper.DeleteLine(evt.lineId);
        }

        void OnRequestErasedLineComing(RequestErasedLineEvent evt)
        {
        }

        /// <summary>
        /// lineIds is a space-separated list; each id is deleted in turn.
        /// </summary>
        void OnRespondErasedLineComing(RespondErasedLineEvent evt)
        {
            var lineIds = evt.lineIds.Split(' ');
            for (int i = 0; i < lineIds.Length; i++)
            {
                linesHelper.DeleteLine(lineIds[i]);
            }
        }

        void OnClearDrawingLine(ClearDrawingLineEvent theEvent)
        {
            ClearAllUserLines();
        }
        #endregion

        #region Pen Color
        void OnSelectDrawingColor(PDSSelectDrawingColorEvent theEvent)
        {
            PenColor = theEvent.color;
        }
        #endregion

        #region Others' Actions
        /// <summary>
        /// Live partial data from another player's stroke: it is appended to the line with the same
        /// id, or added as a new line.
        /// </summary>
        void OnOthersDraw3DLineData(DrawingLineDataEvent theEvent)
        {
            var deserializedData = linesHelper.DeserializeLine(theEvent.lineData);
            if (deserializedData == null)
                return;
            Draw3DLine line = deserializedData.SerializedLine();

            // Only lines of type LINE_TYPE_DRAW are shown; anything else is ignored.
            if (line.Type != Draw3DTypes.LINE_TYPE_DRAW)
                return;

            Draw3DLine prevLine = linesHelper.GetLine(line.lineId);
            if (prevLine != null)
                line.AddTo(prevLine, simplifiedTolerence, smoothPointSegmentLength);
            else
                linesHelper.AddToLine(line, simplifiedTolerence, smoothPointSegmentLength);
        }
        #endregion

        #region GetState from db
        /// <summary>
        /// Applies one stored line. Data that cannot be deserialized clears all lines, and while a
        /// clear is pending the request is put off.
        /// </summary>
        void GetOthersLinesFromDatabase(RequestRoomDataEvent inData)
        {
            if (isClearing)
            {
                isGettingWhenClearing = true;
                return;
            }

            var deserializedData = linesHelper.DeserializeLine(inData.data);
            if (deserializedData == null)
            {
                ClearAllLines();
                return;
            }

            Draw3DLine line = deserializedData.SerializedLine();

            if (line.Type != Draw3DTypes.LINE_TYPE_DRAW)
                return;

            Draw3DLine prevLine = linesHelper.GetLine(line.lineId);
            if (prevLine != null)
            {
                // A line already present is merged with the stored one; otherwise a copy of the
                // stored line is made.
                line.MergeTo(prevLine, simplifiedTolerence, smoothPointSegmentLength);
            }
            else
            {
                linesHelper.CopyLine(line, simplifiedTolerence, smoothPointSegmentLength);
            }
        }

        void OnOthersDraw3DDataComing(GetDraw3DDataEvent evt)
        {
            GetOthersLinesFromDatabase(evt.inData);
        }

        /// <summary>
        /// Applies the full stored state. Each drawn line is merged into the local line with the
        /// same id or copied as new, and lines of any other type are skipped.
        /// </summary>
        void GetAllLinesFromDatabase(RequestRoomDataEvent inData)
        {
            if (isClearing)
            {
                isGettingWhenClearing = true;
                return;
            }

            var deserializedData = linesHelper.Deserialize(inData.data);
            if (deserializedData != null)
            {
                int length = deserializedData.serializedData.Count;
                for (int i = 0; i < length; ++i)
                {
                    var serializedLine = deserializedData.serializedData[i].SerializedLine();
                    if (serializedLine.Type != Draw3DTypes.LINE_TYPE_DRAW)
                        continue;

                    Draw3DLine prevLine = linesHelper.GetLine(serializedLine.lineId);
                    if (prevLine != null)
                    {
                        serializedLine.MergeTo(prevLine, simplifiedTolerence, smoothPointSegmentLength);
                    }
                    else
                    {
                        linesHelper.CopyLine(serializedLine, simplifiedTolerence, smoothPointSegmentLength);
                    }
                }
            }

        }

        void OnGetDraw3DState(GetDraw3DStateResultEvent evt)
        {
            GetAllLinesFromDatabase(evt.inData);
        }
        #endregion

        #region Error Callback
        /// <summary>
        /// A failure on a Set carries the serialized line after its four-character prefix: "Set:"
        /// plus data becomes data after Substring(4). That line is deleted locally so a line the
        /// server refused does not stay on screen.
        /// </summary>
        void ErrorWhenAddingLine(string errorLog)
        {
            UnityEngine.Debug.LogError("[PDSDraw3DDevice][ErrorWhenAddingLine]: " + errorLog);
            //first 4 charaters would be the property, et: "Set:"
            if (errorLog.StartsWith("Set:"))
            {
                string serializedLine = errorLog.Substring(4);
                Draw3DLine toRemoveLine = linesHelper.DeserializeLine(serializedLine).SerializedLine();
                linesHelper.DeleteLine(toRemoveLine.lineId);
            }
        }

        /// <summary>
        /// Ends the pending undo or redo. The stacks stay as they were, because entries move only
        /// on completion, so the same entry can be tried again.
        /// </summary>
        void ErrorWhenDelLine(string errorLog)
        {
            UnityEngine.Debug.LogError("[PDSDraw3DDevice][ErrorWhenDelLine]: " + errorLog);
            isUndoing = false;
            isRedoing = false;
        }

        /// <summary>
        /// Used by undo and redo re-adds: it handles the failed add, then ends the pending
        /// operation.
        /// </summary>
        void ErrorWhenAddLine(string errorLog)
        {
            ErrorWhenAddingLine(errorLog);
            isUndoing = false;
            isRedoing = false;
        }

        void ErrorWhenClearAllLines(string errorLog)
        {
            UnityEngine.Debug.LogError("[PDSDraw3DDevice][ErrorWhenClearAllLines]: " + errorLog);
        }

        void ErrorFromEvent(Draw3DErrorEvent evt)
        {
            UnityEngine.Debug.LogError("[PDSDraw3DDevice][ErrorFromEvent]: " + evt.errorLog);
        }
        #endregion

        #region Pen State Sync
        /// <summary>
        /// Answers a pen state request, addressed to the player who asked.
        /// </summary>
        void OnDraw3DPenRequestComing(RequestDrawingPenEvent evt)
        {
            if (VRMeetingMultiplayerManager.instance != null)
                VRMeetingMultiplayerManager.instance.SendDraw3DPenMessage(IsDrawModeOn, PenColor, IsEraserModeOn, currentActivedHand, evt.senderPlayerId);
        }

        /// <summary>
        /// Passes another player's hand, color and pen and eraser state to deviceHelper.
        /// </summary>
        void OnOtherDraw3DToolUpdate(OtherDrawingPenEvent evt) //Sync other's drawing tool to all player
        {
            deviceHelper.OnOtherDraw3DToolUpdate(evt.playerId, evt.activedHand, evt.penColor, evt.isPenOpened, evt.isEraserOpened);
        }


        /// <summary>
        /// After rejoining, this user first broadcasts their own pen state, then asks the others
        /// for theirs.
        /// </summary>
        void OnPlayerReJoinedRoom(PlayerReJoinedRoomEvent theEvent)
        {
            SendPenStateMessage(IsDrawModeOn, IsEraserModeOn);
            if (VRMeetingMultiplayerManager.instance != null)
                VRMeetingMultiplayerManager.instance.SendDraw3DPenRequestMessage();
        }

        /// <summary>
        /// Only creating the local avatar fetches the room's drawing state.
        /// </summary>
        void OnCreateAvatar(CreateAvatarEvent theEvent)
        {
            if (!theEvent.isLocal)
                return;
            if (VRMeetingMultiplayerManager.instance != null)
                VRMeetingMultiplayerManager.instance.GetDraw3DState();
        }
        #endregion

        #region Drawing Tool
        /// <summary>
        /// Enabling takes the hand from the event and restores currentColor; draw mode is switched
        /// on with the eraser off only if it was off. Disabling switches off both draw and eraser
        /// mode.
        /// </summary>
        void OnDraw3DDeviceEnableEvent(PDSDraw3DDeviceEnableEvent inEvent)
        {
            if (inEvent.isEnable)
            {
                currentActivedHand = inEvent.hand;
                myDrawTool.activeHand = inEvent.hand;
                PenColor = currentColor;
                if (!IsDrawModeOn)
                {
                    IsDrawModeOn = true;
                    myDrawTool.draw3DTriggerCommand.isEraserModeOn = false;
                }
            }
            else
            {
                if (IsDrawModeOn)
                {
                    IsDrawModeOn = false;
                    IsEraserModeOn = false;
                }
            }
        }

        /// <summary>
        /// The menu is instantiated once and reactivated after that, and its eraser toggle follows
        /// the current mode. It is placed either at the pose given in the event, with scale times
        /// 0.001, or one meter in front of the head on the horizontal plane.
        /// </summary>
        void OnDraw3DOptionMenuEnableEvent(PDSDraw3DOptionMenuEnableEvent inEvent)
        {
            if (inEvent.isEnable)
            {
                GameObject go;
                if (drawingOptionMenuController == null)
                {
                    go = GameObject.Instantiate(optionMenuPrefab);
                    drawingOptionMenuController = go.GetComponent<PDSDrawingOptionMenuController>();
                    drawingOptionMenuController.InitialMenuStatus(currentColor);
                }
                else
                {
                    go = drawingOptionMenuController.gameObject;
                    go.SetActive(true);
                }

                drawingOptionMenuController.IsEraserOn = isEraserModeOn;

                if (inEvent.setSpawnLocation)
                {
                    go.transform.SetPositionAndRotation(inEvent.spawnPosition, inEvent.spawnRotation);
                    go.transform.localScale = inEvent.spawnScale * 0.001f;
                }
                else
                {
                    // Flattening keeps the menu level. A forward of (0, 0.6, 0.8) becomes (0, 0,
                    // 0.8), which normalizes to (0, 0, 1).
                    Vector3 drawToolForwardXZ = VRSystem.instance.HmdManager.CameraHeadObj.transform.forward;
                    drawToolForwardXZ.y = 0;
                    drawToolForwardXZ.Normalize();

                    var initPosition = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
                    initPosition += drawToolForwardXZ * 1.0f;
                    go.transform.position = initPosition;

                    // LookAt a point further along the same direction turns the menu to face away
                    // from the user.
                    var targetLookAt = initPosition + drawToolForwardXZ;
                    go.transform.LookAt(targetLookAt);
                }
            }
            else
            {
                if (drawingOptionMenuController != null)
                    drawingOptionMenuController.Close(null);
            }
        }

        /// <summary>
        /// The eraser can only be toggled while draw mode is on.
        /// </summary>
        void OnDraw3DEraserEnableEvent(PDSDraw3DEraserEnableEvent inEvent)
        {
            if (!IsDrawModeOn)
                return;

            IsEraserModeOn = inEvent.isEnable;
        }
        #endregion

        /// <summary>
        /// The debug menu clears through the event, so it takes the same path as any other clear.
        /// Because of short-circuit evaluation, the Undo and Redo buttons are only drawn when those
        /// actions are allowed.
        /// </summary>
        void UpdateGUIMenu()
        {
            if (GUILayout.Button("ClearAllLines"))
            {
                EventBus.TriggerEvent(new ClearDrawingLineEvent());
            }
            if (!IsDrawing && !isUndoing && !isRedoing && lineHistory.Count > 0 && GUILayout.Button("Undo"))
            {
                Undo();
            }
            if (!IsDrawing && !isUndoing && !isRedoing && lineRedoStack.Count > 0 && GUILayout.Button("Redo"))
            {
                Redo();
            }
        }
    }
}
