/*
 * Keeps the position and scale on one transform (the assigned one, else its own) and reports them
 * through four multicast callbacks. Mouse drags and laser presses both end up in OnBeginDrag,
 * OnDrag and OnEndDrag, so they share the Allow check and the reports. Only x and y of position
 * and scale change; z stays as it is. ZoomTo alone reports nothing, so a reset relies on the
 * MoveTo that follows it.
 */
using CommonComponent;
using UnityEngine;
using UnityEngine.EventSystems;
using VRMeeting.Menu;

namespace VRMeeting.PDS.UI.ContentWindow
{
    // Moves and zooms the inner content of a window (a picture): dragging with a pointer moves it, the zoom buttons
    // scale it in steps between the zoom min and max. Each change is reported to the window with the content's
    // position and scale (x, y, scaleX, scaleY), so the window can keep and sync them. Nothing moves while not allowed.
    // The window's reset zooms to 1 (ZoomTo) then moves back (MoveTo): the move reports the zoom update, with both.
    // A laser pointer drags it with its hand's trigger pressed, held and let go on the picture's box (OnPressDown, OnPress,
    // OnPressUp): the content moves as far as the pointer's hit moves on the box, in the content's own (its parent's) units.
    public class PDSUiZoomHelper : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public delegate void MoveZoomDelegate(float inX, float inY, float inScaleX, float inScaleY);

        [SerializeField] private Transform controlledTransform;
        [SerializeField] private float zoomMin = 1f;
        [SerializeField] private float zoomMax = 4f;
        [SerializeField] private float zoomStep = 0.5f;

        private MoveZoomDelegate draggingStartCb;
        private MoveZoomDelegate draggingUpdateCb;
        private MoveZoomDelegate draggingEndCb;
        private MoveZoomDelegate zoomUpdateCb;

        /// <summary>
        /// Null while no laser drag runs, so every OnPress and OnPressUp is ignored until a press
        /// down sets a hand.
        /// </summary>
        private Hand? draggingHand;
        private Vector3 lastHitPos;

        public bool Allow { get; set; } = true;

        private Transform Controlled
        {
            get { return null != controlledTransform ? controlledTransform : transform; }
        }

        public void RegisterCbForDraggingStart(MoveZoomDelegate inCb) { draggingStartCb += inCb; }
        public void UnregisterCbForDraggingStart(MoveZoomDelegate inCb) { draggingStartCb -= inCb; }
        public void RegisterCbForDraggingUpdate(MoveZoomDelegate inCb) { draggingUpdateCb += inCb; }
        public void UnregisterCbForDraggingUpdate(MoveZoomDelegate inCb) { draggingUpdateCb -= inCb; }
        public void RegisterCbForDraggingEnd(MoveZoomDelegate inCb) { draggingEndCb += inCb; }
        public void UnregisterCbForDraggingEnd(MoveZoomDelegate inCb) { draggingEndCb -= inCb; }
        public void RegisterCbForZoomUpdate(MoveZoomDelegate inCb) { zoomUpdateCb += inCb; }
        public void UnregisterCbForZoomUpdate(MoveZoomDelegate inCb) { zoomUpdateCb -= inCb; }

        public Vector3 GetControlledTransformLocalPos() { return Controlled.localPosition; }
        public Vector3 GetControlledTransformScale() { return Controlled.localScale; }
        public float GetZoomMax() { return zoomMax; }
        public float GetZoomMin() { return zoomMin; }

        public void MoveTo(float inX, float inY)
        {
            Move(inX, inY);
            Report(zoomUpdateCb);
        }

        public void ZoomTo(float inScaleX, float inScaleY)
        {
            // Each axis is clamped on its own to zoomMin..zoomMax. E.g. with 1 and 4, asking for 5
            // and 0.5 gives 4 and 1.
            Controlled.localScale = new Vector3(Mathf.Clamp(inScaleX, zoomMin, zoomMax), Mathf.Clamp(inScaleY, zoomMin, zoomMax), Controlled.localScale.z);
        }

        public void ZoomInStep()
        {
            Vector3 tempScale = Controlled.localScale;
            // E.g. with step 0.5, scale 1.5 becomes 2; at 4 it stays 4, yet the update is still
            // reported.
            ZoomTo(tempScale.x + zoomStep, tempScale.y + zoomStep);
            Report(zoomUpdateCb);
        }

        public void ZoomOutStep()
        {
            Vector3 tempScale = Controlled.localScale;
            // At zoomMin the clamp holds the scale, so pressing zoom out at 1 only reports the
            // same values again.
            ZoomTo(tempScale.x - zoomStep, tempScale.y - zoomStep);
            Report(zoomUpdateCb);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (Allow)
                Report(draggingStartCb);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!Allow)
                return;

            Vector3 tempPos = Controlled.localPosition;
            // The pointer delta is added to local x and y as it comes, with no scaling; z is kept.
            Move(tempPos.x + eventData.delta.x, tempPos.y + eventData.delta.y);
            Report(draggingUpdateCb);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (Allow)
                Report(draggingEndCb);
        }

        public void OnPressDown(Hand hand, InputInfo info)
        {
            draggingHand = hand;
            // The hand's control must have a raycast hit here, as HitPos reads its Value.
            lastHitPos = HitPos(hand, info);
            // Passes null, as OnBeginDrag reads only Allow. The hand is stored even when not
            // allowed, so later presses still run through OnDrag, which checks Allow again.
            OnBeginDrag(null);
        }

        public void OnPress(Hand hand, InputInfo info)
        {
            if (hand != draggingHand)
                return;

            Vector3 tempHitPos = HitPos(hand, info);
            // Both hit points are in the parent's space, so the delta is in the content's own
            // units; its z is dropped by the Vector2 delta. E.g. a hit moving from (0.10, 0.20) to
            // (0.15, 0.20) moves the content 0.05 in x.
            OnDrag(new PointerEventData(EventSystem.current) { delta = tempHitPos - lastHitPos });
            lastHitPos = tempHitPos;
        }

        public void OnPressUp(Hand hand)
        {
            // Only the hand that pressed down ends the drag; a release by the other hand is
            // ignored.
            if (hand != draggingHand)
                return;

            draggingHand = null;
            OnEndDrag(null);
        }

        private Vector3 HitPos(Hand hand, InputInfo info)
        {
            return Controlled.parent.InverseTransformPoint(MenuUtil.GetControlOfHand(hand, info).raycastHit.Value.point);
        }

        private void Move(float inX, float inY)
        {
            Vector3 tempPos = Controlled.localPosition;
            Controlled.localPosition = new Vector3(inX, inY, tempPos.z);
        }

        private void Report(MoveZoomDelegate inCb)
        {
            if (null != inCb)
            {
                Vector3 tempPos = Controlled.localPosition;
                Vector3 tempScale = Controlled.localScale;
                inCb(tempPos.x, tempPos.y, tempScale.x, tempScale.y);
            }
        }
    }
}
