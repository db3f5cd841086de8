/*
 * Sizes this object's box collider to its own RectTransform. A coroutine starts in Start when
 * AutoUpdateBoxColliderSize is set, or on demand through UpdateBoxColliderSize. It waits for the
 * end of the frame so layout has settled, copies the rect's width and height, and adds horizontal
 * padding. GetBoxSize and SetBoxSize let other code resize the collider for a while, and the next
 * measured update restores the rect-based size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VRMeeting.SyncUiObj
{
    public class PDSUGUIScrollBarBoxColliderSizeHelper : MonoBehaviour
    {
        [SerializeField]
        private bool AutoUpdateBoxColliderSize = true;

        [SerializeField]
        private bool UpdateBoxSize;

        [SerializeField]
        private float boxColliderXPadding;

        private float width;
        public float Width
        {
            get
            {
                return width;
            }
        }
        private float height;
        public float Height
        {
            get
            {
                return height;
            }
        }

        private RectTransform targetRect;

        private BoxCollider boxCollider;

        void Awake()
        {
            boxCollider = GetComponent<BoxCollider>();
            targetRect = GetComponent<RectTransform>();
        }

        void Start()
        {
            if (AutoUpdateBoxColliderSize)
            {
                StartCoroutine(UpdateColliderSizeCoroutine());
            }
        }

        public void UpdateBoxColliderSize()
        {
            StartCoroutine(UpdateColliderSizeCoroutine());
        }

        IEnumerator UpdateColliderSizeCoroutine()
        {
            yield return new WaitForEndOfFrame();

            if (targetRect != null)
            {
                // The rect size is in the rect's local units. Without a RectTransform, the
                // previous width and height are used, which are zero at first.
                width = targetRect.rect.width;
                height = targetRect.rect.height;
            }

            if (boxCollider != null)
            {
                // The padding widens only x; for example, a rect 20 wide with padding 10 gives a
                // collider 30 wide. The depth is kept.
                boxCollider.size = new Vector3(width + boxColliderXPadding, height, boxCollider.size.z);
            }
        }

        public Vector3 GetBoxSize()
        {
            return boxCollider.size;
        }

        public void SetBoxSize(Vector3 newSize)
        {
            boxCollider.size = newSize;
        }
    }
}
