/*
 * Watches a pen near one whiteboard and keeps that board's lines. Once SetEditorModeEnable puts
 * the pen in the zone, Update measures the nib's signed distance from lineAnchorTransform's plane
 * every frame. UpdateTouchState then raises touch events and haptics as that distance crosses the
 * touch band, and UpdateProjPoint places the cursor on the board, clamped to the board rectangle,
 * and decides whether the pen tool and cursor show. SetDrawTool must come before the pen enters
 * the zone, since SetDrawPenInZone uses drawTool. Lines are stored by id in lineTable; AddLine and
 * AddLines parent them to the anchor and apply the current width scale.
 */
using CommonComponent;
using Draw3D;
using System.Collections.Generic;
using UnityEngine;
using VRMeeting.Events.Whiteboard;

namespace VRMeeting.Whiteboard
{
    /// <summary>
    /// Whiteboard board helper
    ///  for detecting whiteboard pen
    ///  adding or remove line
    /// </summary>
    public class WhiteboardBoardHelper : MonoBehaviour
    {
        private const string TAG = "WhiteboardBoardHelper";
        // Parameters for pen drawing
        [SerializeField] private bool isSensetiveMode = true;
        [SerializeField] private Transform lineAnchorTransform;
        [SerializeField] private GameObject pointPrefab;
        [SerializeField] private Color eraserColor;

        // Pen information
        [SerializeField] private bool isDrawPenInZone; // in this whiteboard zone, but not necessarily touching
        [SerializeField] private bool isDrawPenTouch; // pen must touch the board plane
        [SerializeField] private Hand touchedHand;

        /// <summary>
        /// fDist is minus the nib's offset along the anchor's forward axis, so it is positive when
        /// the nib lies on the side opposite forward.
        /// </summary>
        [SerializeField] private float fDot;
        [SerializeField] private float fDist;
        /// <summary>
        /// Touching means fDist from -0.1 to 0.01, and the tool is enabled from -0.1 up to 2.
        /// Example: fDist 0.005 counts as touching, while 0.5 only enables the tool.
        /// </summary>
        [SerializeField] private const float fTouchMaxDist = 0.01f;
        [SerializeField] private const float fTouchMinDist = -0.1f;
        [SerializeField] private const float fZoneMaxDist = 2f;
        [SerializeField] private const float fZoneMinDist = -0.05f;

        /// <summary>
        /// A big pulse marks first contact; while contact lasts, a small pulse follows every
        /// VibrateInterval seconds.
        /// </summary>
        private const float VibrateInterval = 0.05f;
        private const float VibrateSmall = 0.1f;
        private const float VibrateBig = 0.5f;
        private const float VibrateDuration = 0.01f;

        // Lines on this whiteboard
        private long boardId;
        /// <summary>
        /// Keyed by lineId; readers recheck each entry for null, IsDeleting and IsValid before
        /// using it.
        /// </summary>
        private Dictionary<string, WhiteboardLine> lineTable = new Dictionary<string, WhiteboardLine>();
        private PDSDrawTool drawTool;
        private WhiteboardCursorHelper cursorHelper;

        [SerializeField] Vector3 projPos;
        /// <summary>
        /// The board rectangle in this object's local space, where the cursor lives: x spans -0.41
        /// to 0.41, y spans BoardRectMinY to BoardRectMaxY, and the cursor is held at z 0.025.
        /// </summary>
        private const float BoardRectZ = 0.025f;
        [SerializeField] private float BoardRectMaxY = 0.255f;
        [SerializeField] private float BoardRectMinY = -0.225f;
        private const float BoardRectMaxX = 0.41f;
        private const float BoardRectMinX = -0.41f;
        private float nextVibrateTime;
        [SerializeField] private float lineWidthScale = 1.0f;
        private bool enableControllerVibrate = true; 
        [SerializeField] private bool isBoardDragging = false;

        void Awake()
        {
            CreatePointObj();
        }

        void Update()
        {
            if (!isDrawPenInZone || drawTool == null)
            {
                return;
            }

            // Example: forward (0,0,1) and the nib at the anchor plus (0,0,-0.005) give fDot
            // -0.005 and fDist 0.005, inside the touch band.
            Vector3 nibPos = drawTool.Pen.nibPoint.position;
            Vector3 d = nibPos - lineAnchorTransform.position;
            fDot = Vector3.Dot(d, lineAnchorTransform.forward);
            fDist = -fDot;

            UpdateTouchState(fDist);
            UpdateProjPoint(nibPos, fDist);
        }
        
        /// <summary>
        /// While touching, or with sensitive mode off, the nib is projected straight onto the
        /// plane. Otherwise the cursor goes where the nib's direction ray meets the plane, and a
        /// ray parallel to the plane leaves the cursor where it was for this frame.
        /// </summary>
        private void UpdateProjPoint(Vector3 pos, float dist)
        {
            //  Claim that we touch the plane if distance < 0.01
            //  Allow a error distance
            Vector3 destPos;
            if (isDrawPenTouch || !isSensetiveMode)
            {
                destPos = ProjectPointOnPlane(lineAnchorTransform.forward, lineAnchorTransform.position, pos);
            }
            else
            {
                Vector3 dir = drawTool.Pen.NibDirection;
                if (!LinePlaneIntersection(out destPos, pos, dir, lineAnchorTransform.forward, lineAnchorTransform.position))
                {
                    return;
                }
            }

            // The world position is set first so localPosition can be read in board space, clamped
            // and written back; a point off the rectangle is pinned to its edge and marks
            // isInBoard false.
            cursorHelper.transform.position = destPos;

            bool isInBoard = true;
            Vector3 localPos = cursorHelper.transform.localPosition;
            if (localPos.x < BoardRectMinX || localPos.x > BoardRectMaxX)
            {
                localPos.x = Mathf.Clamp(localPos.x, BoardRectMinX, BoardRectMaxX);
                isInBoard = false;
            }

            if (localPos.y < BoardRectMinY || localPos.y > BoardRectMaxY)
            {
                localPos.y = Mathf.Clamp(localPos.y, BoardRectMinY, BoardRectMaxY);
                isInBoard = false;
            }
            cursorHelper.transform.localPosition = new Vector3(localPos.x, localPos.y, BoardRectZ);

            // The pen agent also shows while touching, but the cursor needs the zone range; both
            // need the point inside the rectangle and no board drag.
            bool isToolEnable = dist <= fZoneMaxDist && dist >= fTouchMinDist;
            bool showPenAngent = !isBoardDragging && isInBoard && (isToolEnable || isDrawPenTouch);
            bool showCursor = !isBoardDragging && isToolEnable && isInBoard;
            Color color = Color.white;
            // Only pen and eraser modes show anything; the pen uses its own colour and hides the
            // cursor during a stroke, and every other mode hides both.
            switch (drawTool.Mode)
            {
                case ControllerModel.Mode.DrawingPen:
                    color = drawTool.Pen.penColor;
                    // Hide board cursor if drawing
                    if (drawTool.Pen.isDrawing)
                    {
                        showCursor = false;
                    }
                    break;
                case ControllerModel.Mode.DrawingEraser:
                    color = eraserColor;
                    break;
                default:
                    showPenAngent = false;
                    showCursor = false;
                    break;
            }

            // Pen and eraser share one flag, and while it is on the cursor is registered with both
            // again every frame.
            drawTool.Pen.isToolEnable = showPenAngent;
            drawTool.Eraser.isToolEnable = showPenAngent;
            if (showPenAngent)
            {
                drawTool.Pen.AddRefObject(cursorHelper.gameObject);
                drawTool.Eraser.AddRefObject(cursorHelper.gameObject);
            }

            cursorHelper.SetCursorActive(showCursor);
            if (showCursor)
            {
                // The outline grows with distance: fDist 0.3 gives scale 0.5, 0.6 gives 1, and 1.2
                // gives 2.
                float scale = dist / 0.6f;
                cursorHelper.SetOutlineScale(scale);
                cursorHelper.SetCursorColor(color);
            }
        }

        /// <summary>
        /// Update the state of touch board state, do vibrate
        /// </summary>
        private void UpdateTouchState(float fDist)
        {
            // Reaching board
            bool isReach = fDist <= fTouchMaxDist && fDist >= fTouchMinDist;
            // Only the edges of the band fire WhiteboardTouchEvent: entering sends true with a big
            // pulse, leaving sends false, and staying inside sends a small pulse each interval
            // (touch at 10.00 s, next pulse at 10.05 s). Pulses need Pen.isToolEnable, which
            // UpdateProjPoint last set on the previous frame because Update calls it after this
            // method.
            if(isReach && !isDrawPenTouch)
            {
                isDrawPenTouch = true;
                nextVibrateTime = Time.time + VibrateInterval;

                if (drawTool.Pen.isToolEnable)
                {
                    ControllerVibrate(touchedHand, VibrateBig);
                }
                EventBus.TriggerEvent(new WhiteboardTouchEvent(boardId, isDrawPenTouch, touchedHand, WhiteboardDevice.IsAutoDrawWithoutPressButton));
            }
            else if (!isReach && isDrawPenTouch)
            {
                isDrawPenTouch = false;
                EventBus.TriggerEvent(new WhiteboardTouchEvent(boardId, isDrawPenTouch, touchedHand, WhiteboardDevice.IsAutoDrawWithoutPressButton));
            }
            else if (isDrawPenTouch && Time.time >= nextVibrateTime)
            {
                nextVibrateTime = Time.time + VibrateInterval;
                if (drawTool.Pen.isToolEnable)
                {
                    ControllerVibrate(touchedHand, VibrateSmall);
                }
            }
        }

        private void ControllerVibrate(Hand touchedHand, float amplitude)
        {
            if (!enableControllerVibrate)
            {
                return;
            }
            // Hand.LEFT picks the left controller; any other hand value picks the right one.
            IControllerManager controllerManager = (touchedHand == Hand.LEFT ? VRSystem.instance.LeftControllerManager : VRSystem.instance.RightControllerManager);
            Debug.Log($"[{TAG}::ControllerVibrate] boardId:{boardId} touchedHand:{touchedHand} amplitude:{amplitude}");
            controllerManager.HapticPulse(VibrateDuration, amplitude);
        }

        /// <summary>
        /// Get projection of a point on a plane
        /// </summary>
        private Vector3 ProjectPointOnPlane(Vector3 planeNormal, Vector3 planePoint, Vector3 point)
        {
            // dist uses the normal as given while the offset uses it normalized, so the result
            // lies on the plane only for a unit normal, which Transform.forward is. Example:
            // normal (0,0,1), plane point at the origin and point (1,2,3) give dist -3 and the
            // result (1,2,0).
            float dist = Vector3.Dot(planeNormal, point - planePoint);
            dist *= -1;
            Vector3 translationVector = Vector3.Normalize(planeNormal) * dist;
            return point + translationVector;
        }

        /// <summary>
        /// Computes length = ((planePoint - linePoint)·n) / (lineVec·n) and steps that far along
        /// the normalized lineVec, which lands on the plane when lineVec is unit length. A negative
        /// length gives a point behind linePoint, and a zero denominator (ray parallel to the
        /// plane) returns false with a zero vector. Example: linePoint (0,0,1), lineVec (0,0,-1),
        /// plane z=0 give length 1 and the origin.
        /// </summary>
        private bool LinePlaneIntersection(out Vector3 intersection, Vector3 linePoint, Vector3 lineVec, Vector3 planeNormal, Vector3 planePoint)
        {
            float length;
            float dotNumerator;
            float dotDenominator;
            Vector3 vector; 

            dotNumerator = Vector3.Dot(planePoint - linePoint, planeNormal);
            dotDenominator = Vector3.Dot(lineVec, planeNormal);

            if (dotDenominator != 0.0f)
            {
                length = dotNumerator / dotDenominator;

                vector = Vector3.Normalize(lineVec) * length;

                intersection = linePoint + vector; //Return the vector to the intersection point
                return true;
            }
            else
            {
                intersection = Vector3.zero;
                return false;
            }
        }

        /// <summary>
        /// Create point object to show where the pen is touching
        /// </summary>
        private void CreatePointObj()
        {
            // Parenting the cursor to this object is what makes the BoardRect bounds apply to its
            // localPosition; pointPrefab must carry a WhiteboardCursorHelper.
            var point = Instantiate(pointPrefab, gameObject.transform.position, gameObject.transform.rotation, transform);
            cursorHelper = point.GetComponent<WhiteboardCursorHelper>();
            cursorHelper.SetCursorActive(false);
        }

        #region EventHandler

        private void StopDrawing()
        {
            // The touch-ended event is sent here because Update, and with it UpdateTouchState,
            // stops running once the pen leaves the zone.
            if (isDrawPenTouch)
            {
                isDrawPenTouch = false;
                EventBus.TriggerEvent(new WhiteboardTouchEvent(boardId, isDrawPenTouch, touchedHand, WhiteboardDevice.IsAutoDrawWithoutPressButton));
            }
            SetDrawPenInZone(false);
        }

        private void SetDrawPenInZone(bool isInZone)
        {
            // Calls with an unchanged value return early, so ref objects are added or removed once
            // per transition.
            if (isDrawPenInZone == isInZone)
            {
                return;
            }
            isDrawPenInZone = isInZone;
            cursorHelper.SetCursorActive(isInZone);
            if (isInZone)
            {
                drawTool.Pen.AddRefObject(cursorHelper.gameObject);
                drawTool.Eraser.AddRefObject(cursorHelper.gameObject);
            }
            else
            {
                drawTool.Pen.RemoveRefObject(cursorHelper.gameObject);
                drawTool.Eraser.RemoveRefObject(cursorHelper.gameObject);
            }
            drawTool.Pen.isToolEnable = isInZone;
            drawTool.Eraser.isToolEnable = isInZone;
        }

        #endregion

        #region Public Methods for Unity

        /// <summary>
        /// Call it after instantiate whiteboard
        /// </summary>
        public void Initialize(long boardId)
        {
            this.boardId = boardId;
        }

        /// <summary>
        /// Set which hand is touching this board
        /// </summary>
        public void SetEditorModeEnable(Hand touchedHand, bool isEnable)
        {
            Debug.Log($"[{TAG}::SetEditorModeEnable] boardId:{boardId} touchedHand:{touchedHand} isEnable:{isEnable}");
            // The hand is stored even on disable, so the touch-ended event from StopDrawing
            // carries the hand passed here.
            this.touchedHand = touchedHand;
            if (isEnable)
            {
                SetDrawPenInZone(true);
            }
            else
            {
                StopDrawing();
            }
        }

        /// <summary>
        /// Add a line to line table and attach to lineAnchorTransform
        /// </summary>
        public void AddLine(WhiteboardLine line, bool setLocalPos)
        {
            if (line.IsDeleting || !line.IsValid)
            {
                Debug.LogError("[WhiteboardBoardHelper::AddLine] Line is deleted or invalid! lineId:" + line.lineId);
                return;
            }
            // A repeated id replaces the stored line, with an error logged only if the old one was
            // still live; the replacement is attached without setting its local position, whatever
            // the caller passed.
            if (lineTable.ContainsKey(line.lineId))
            {
                var oldLine = lineTable[line.lineId];
                if (oldLine != null && !oldLine.IsDeleting && oldLine.IsValid)
                {
                    Debug.LogError("[WhiteboardBoardHelper::AddLine] Add duplicate line:" + oldLine.lineId);
                }
                lineTable.Remove(line.lineId);
                setLocalPos = false;
            }

            line.SetAttachParent(lineAnchorTransform, false, setLocalPos);
            line.SetLineWidthScale(lineWidthScale);
            lineTable.Add(line.lineId, line);
        }

        /// <summary>
        /// Add multiple lines to line table and attach to lineAnchorTransform
        /// </summary>
        public void AddLines(List<WhiteboardLine> lineList)
        {
            // Same rules as AddLine, except that every line is attached with setLocalPos false and
            // an invalid line is skipped instead of ending the call.
            foreach (var line in lineList)
            {
                if (line.IsDeleting || !line.IsValid)
                {
                    Debug.LogError("[WhiteboardBoardHelper::AddLines] Line is deleted or invalid! lineId:" + line.lineId);
                    continue;
                }
                if (lineTable.ContainsKey(line.lineId))
                {
                    var oldLine = lineTable[line.lineId];
                    if (oldLine != null && !oldLine.IsDeleting && oldLine.IsValid)
                    {
                        Debug.LogError("[WhiteboardBoardHelper::AddLines] Add duplicate line:" + oldLine.lineId);
                    }
                    lineTable.Remove(line.lineId);
                }

                line.SetAttachParent(lineAnchorTransform, false, false);
                line.SetLineWidthScale(lineWidthScale);
                lineTable.Add(line.lineId, line);
            }
        }

        /// <summary>
        /// Remove a line from line table according to its id
        /// </summary>
        public void RemoveLine(string lineId)
        {
            if (!lineTable.ContainsKey(lineId))
            {
                Debug.LogError($"[{TAG}::RemoveLine] Line in whiteboard not found! boardID:{boardId} lineID:{lineId}");
                return;
            }
            // Only the table entry is dropped; the line object itself is left as it is.
            lineTable.Remove(lineId);
        }

        /// <summary>
        /// Clear line table
        /// </summary>
        public void ClearAllLines()
        {
            Debug.Log($"[{TAG}::ClearAllLines] boardId:{boardId}");
            lineTable.Clear();
        }

        /// <summary>
        /// Get all lines in this board
        /// </summary>
        public List<WhiteboardLine> GetAllLines()
        {
            // Returns a new list of live lines, so callers can change it without touching
            // lineTable.
            List<WhiteboardLine> lineList = new List<WhiteboardLine>();
            foreach (var kv in lineTable)
            {
                if (kv.Value != null && !kv.Value.IsDeleting && kv.Value.IsValid)
                {
                    lineList.Add(kv.Value);
                }
            }
            return lineList;
        }

        /// <summary>
        /// Change all lines' layer
        /// </summary>
        public void ChangeAllLinesLayer(int layer)
        {
            Debug.Log($"[{TAG}::ChangeAllLinesLayer] boardId:{boardId} layer:{layer}");
            foreach (var kv in lineTable)
            {
                if (kv.Value != null && !kv.Value.IsDeleting && kv.Value.IsValid)
                {
                    kv.Value.ChangeLineLayer(layer);
                }
            }
        }

        public void SetLineWidthScale(float scale)
        {
            Debug.Log($"[{TAG}::SetLineWidthScale] lineWidthScale:{lineWidthScale} newValue:{scale}");
            // The scale is stored as well as applied, so lines added later pick it up through
            // AddLine and AddLines.
            this.lineWidthScale = scale;
            foreach (var kv in lineTable)
            {
                if (kv.Value != null && !kv.Value.IsDeleting && kv.Value.IsValid)
                {
                    kv.Value.SetLineWidthScale(scale);
                }
            }
        }

        /// <summary>
        /// Set whether board is in sensetive mode
        /// If in sensetive mode, drag pen at anywhere on board plane will caculate touchpoint
        /// </summary>
        public void SetSensitiveMode(bool isEnable)
        {
            Debug.Log($"[{TAG}::SetEditorModeEnable] boardId:{boardId} isSensetiveMode:{isSensetiveMode} newValue:{isEnable}");
            isSensetiveMode = isEnable;
        }
        
        /// <summary>
        /// Set draw tool for this whiteboard
        /// </summary>
        public void SetDrawTool(PDSDrawTool drawTool)
        {
            this.drawTool = drawTool;
        }

        /// <summary>
        /// Get projection point of whiteboard tip
        /// (x, y, z) is in world space
        /// </summary>
        public Vector3 GetProjectionPoint(Vector3 point)
        {
            // Always a straight projection, unlike the cursor, which may follow the nib's ray in
            // sensitive mode.
            return ProjectPointOnPlane(lineAnchorTransform.forward, lineAnchorTransform.position, point);
        }

        public void SetEnableControllerVibrate(bool isEnable)
        {
            // Only silences haptics; touch events still fire.
            enableControllerVibrate = isEnable;
        }

        public void SetBoardDragging(bool isDragging)
        {
            // While true, UpdateProjPoint hides the pen agent and cursor, but touch detection
            // keeps running.
            isBoardDragging = isDragging;
        }

        #endregion
    }
}
