/*
 * Places this object on a curved canvas so it follows a target rect. The base helper's
 * end-of-frame coroutine measures the target's center in the canvas's flat local space and the
 * offset from it to this object, then calls UpdateCorvedObjs. UpdateCorvedObjs maps that flat
 * point onto the curved surface and turns the object along the surface normal. The curved settings
 * are found on a parent when not assigned, and they also supply the canvas rect for every
 * measurement, so that lookup has to run before the first update.
 */
using CurvedUI;
using UnityEngine;

namespace VRMeeting.SyncUiObj
{
    public class PDSCurvedUiHelper : PDSUGUIHelper
    {
        [SerializeField]
        private CurvedUISettings curvedUiSettings;

        private GameObject testObj;
        private GameObject testObjCurved;

        private bool isDebug = false;

        void Awake()
        {
            boxCollider = GetComponent<BoxCollider>();
        }

        protected override void Start()
        {
            Debug.Log($"[PDSCurvedUiHelper][Start][Enter]");
            // This runs before base.Start so the settings and baseCanvasRect are already set when
            // the update coroutine reaches the curved mapping.
            if (curvedUiSettings == null)
            {
                FindParentSettings();
            }
            base.Start();
        }

        public override void UpdateCorvedObjs()
        {
            // This call fills the shared corner array v with the target's corners, and the size
            // step below reads those corners.
            Vector3 oriPos = GetLocalPosByBaseCanvas(targetRect);
            oriPos += offset;

            // The flat point is the target center plus the offset. For example, a center of (0,
            // 100, 0) with an offset of (50, 0, 0) is mapped from (50, 100, 0).
            Vector3 position = curvedUiSettings.CanvasToCurvedCanvas(oriPos);
            Vector3 normal = curvedUiSettings.CanvasToCurvedCanvasNormal(oriPos);

            transform.position = position;
            // Forward follows the surface normal, and the current up is the hint that keeps the
            // object from rolling.
            transform.rotation = Quaternion.LookRotation(normal, transform.up);

            // v still holds the target's world corners in bottom-left, top-left, top-right order.
            // The left edge gives the height and the top edge gives the width, both in canvas
            // units.
            var v1Pos = baseCanvasRect.InverseTransformPoint(v[0]);
            var v2Pos = baseCanvasRect.InverseTransformPoint(v[1]);
            var v3Pos = baseCanvasRect.InverseTransformPoint(v[2]);

            height = Vector3.Distance(v1Pos, v2Pos);
            width = Vector3.Distance(v2Pos, v3Pos);
            if (UpdateBoxSize)
            {
                boxCollider.size = new Vector3(width, height, boxCollider.size.z);
            }

            if (isDebug)
            {
                var center = GetRectTransCenter(targetRect);
                ShowDebugInfo(center, position, normal);
            }
        }

        private void ShowDebugInfo(Vector3 center, Vector3 curvedPos, Vector3 normal)
        {
            // The marker cubes are made once and reused. One sits at the target's flat center, the
            // other at the curved point, facing along the normal.
            if (testObj == null)
            {
                testObj = GameObject.CreatePrimitive(PrimitiveType.Cube);
                testObj.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            }
            testObj.transform.position = center;
            if (testObjCurved == null)
            {
                testObjCurved = GameObject.CreatePrimitive(PrimitiveType.Cube);
                testObjCurved.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            }
            testObjCurved.transform.position = curvedPos;
            testObjCurved.transform.rotation = Quaternion.LookRotation(normal);
        }

        public CurvedUISettings FindParentSettings(bool forceNew = false)
        {
            // Parents are searched only when no settings are held or forceNew is set. If the
            // search fails, curvedUiSettings becomes null, null is returned and baseCanvasRect
            // keeps its old value.
            if (curvedUiSettings == null || forceNew)
            {
                curvedUiSettings = GetComponentInParent<CurvedUISettings>();
                if (curvedUiSettings == null)
                {
                    return null;
                }
                baseCanvasRect = curvedUiSettings.GetComponent<RectTransform>();
            }

            return curvedUiSettings;
        }
    }
}
