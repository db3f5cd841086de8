/*
 * Keeps this object's collider size matched to a target RectTransform, measured in a base canvas's
 * local space. An end-of-frame coroutine runs on enable and on start when AutoUpdateCurveObjs is
 * set, and whenever UpdateCurveObjs is called; waiting lets layout settle first. It measures the
 * target's center, records once the offset to this object's own rect, and calls the virtual
 * UpdateCorvedObjs. The shared array v carries the last measured corners into the size step, which
 * resizes the collider when UpdateBoxSize is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VRMeeting.SyncUiObj
{
    public class PDSUGUIHelper : MonoBehaviour
    {
        [SerializeField]
        protected RectTransform baseCanvasRect;

        [SerializeField]
        protected RectTransform targetRect;

        [SerializeField]
        protected bool UpdateBoxSize;

        protected float width;
        public float Width
        {
            get
            {
                return width;
            }
        }
        protected float height;
        public float Height
        {
            get
            {
                return height;
            }
        }

        [SerializeField]
        protected bool AutoUpdateCurveObjs = true;

        protected BoxCollider boxCollider;

        /// <summary>
        /// This is the canvas-local offset from the target's center to this object's center, and
        /// UpdateCorvedObjs adds it to the target position.
        /// </summary>
        protected Vector3 offset = Vector3.zero;

        /// <summary>
        /// This latch means the object's own rect is measured only on the first update; later
        /// updates reuse that value.
        /// </summary>
        protected bool isGetRectPos = false;

        /// <summary>
        /// This is the scratch buffer for GetWorldCorners. Every call to GetRectTransCenter
        /// overwrites it, and UpdateCorvedObjs reads whatever was written last.
        /// </summary>
        protected Vector3[] v = new Vector3[4];
        protected Vector3 oriThisRectPos = Vector3.zero;

        void Awake()
        {
            boxCollider = GetComponent<BoxCollider>();
        }

        protected virtual void Start()
        {
            Debug.Log($"[PDSUGUIHelper][Start][Enter]");
            if (AutoUpdateCurveObjs)
            {
                UpdateCurveObjs();
            }
            Debug.Log($"[PDSUGUIHelper][OnEnable][Leave]");
        }

        private void OnEnable()
        {
            if (AutoUpdateCurveObjs)
            {
                UpdateCurveObjs();
            }
        }

        public virtual void UpdateCurveObjs()
        {
            // A coroutine cannot start on an inactive object, so an update on a hidden object is
            // skipped. When AutoUpdateCurveObjs is set, the OnEnable call runs the update again
            // once the object is shown.
            if (!this.gameObject.activeInHierarchy)
            {
                return;
            }

            StartCoroutine(UpdateCurvedObjsCoroutine());
        }

        IEnumerator UpdateCurvedObjsCoroutine()
        {
            yield return new WaitForEndOfFrame();

            Vector3 oriPos = GetLocalPosByBaseCanvas(targetRect);

            // Because this rect is measured only once, the offset keeps its first placement, even
            // after a subclass has moved the object.
            if (!isGetRectPos)
            {
                oriThisRectPos = GetLocalPosByBaseCanvas(GetComponent<RectTransform>());
                isGetRectPos = true;
            }

            // For example, this rect at (120, 40, 0) and the target at (100, 40, 0) in canvas
            // space give an offset of (20, 0, 0).
            offset = oriThisRectPos - oriPos;
            Debug.Log($"UpdateCorvedObjs: offset : {offset}");

            UpdateCorvedObjs();
        }

        /// <summary>
        /// 跟據RectTransform的實體，調整manager的物件
        /// </summary>
        public virtual void UpdateCorvedObjs()
        {
            Vector3 oriPos = GetLocalPosByBaseCanvas(targetRect);
            Debug.Log($"UpdateCorvedObjs GetLocalPosByBaseCanvas oriPos:{oriPos}");

            oriPos += offset;

            // v holds the target's corners from the call above, listed as bottom-left, top-left,
            // top-right, bottom-right. So v[0] to v[1] is the left edge (the height) and v[1] to
            // v[2] is the top edge (the width), both in canvas units.
            var v1Pos = baseCanvasRect.InverseTransformPoint(v[0]);
            var v2Pos = baseCanvasRect.InverseTransformPoint(v[1]);
            var v3Pos = baseCanvasRect.InverseTransformPoint(v[2]);

            height = Vector3.Distance(v1Pos, v2Pos);
            width = Vector3.Distance(v2Pos, v3Pos);
            if (UpdateBoxSize)
            {
                // Only x and y change; the collider's depth is kept.
                boxCollider.size = new Vector3(width, height, boxCollider.size.z);
            }
        }

        /// <summary>
        /// The rect's world center is expressed in baseCanvasRect's local space, so rects under
        /// different parents can be compared directly.
        /// </summary>
        protected Vector3 GetLocalPosByBaseCanvas(RectTransform rectTrans)
        {
            Vector3 center = GetRectTransCenter(rectTrans);
            Debug.Log($"UpdateCorvedObjs GetLocalPosByBaseCanvas GetRectTransCenter center:{center}");

            Vector3 oriPos = baseCanvasRect.InverseTransformPoint(center);
            Debug.Log($"UpdateCorvedObjs GetLocalPosByBaseCanvas InverseTransformPoint oriPos:{oriPos}");

            return oriPos;
        }

        protected Vector3 GetRectTransCenter(RectTransform rectTrans)
        {
            rectTrans.GetWorldCorners(v);

            Debug.Log($"UpdateCorvedObjs GetLocalPosByBaseCanvas GetRectTransCenter GetWorldCorners v:{v}");

            // This is the midpoint of the bottom-left and top-right corners, which is the rect's
            // center whatever its pivot.
            Vector3 center = (v[0] + v[2]) / 2;

            return center;
        }

        public virtual Vector3 GetBoxSize()
        {
            return boxCollider.size;
        }

        public virtual void SetBoxSize(Vector3 newSize)
        {
            boxCollider.size = newSize;
        }
    }
}
