/*
 * Keeps an ordered list of toast objects and their priorities under one group object created
 * beneath the manager. InsertNotification places a toast before the first entry of lower priority
 * and snaps it to that slot. RemoveNotification drops it from the list. UpdateController, called
 * every frame, moves the group in front of the head and eases every toast toward the slot of its
 * current index, so the remaining toasts close the gap after a removal. Slot 0 is at the top, and
 * each later slot sits Spacing lower.
 */
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Notification
{
    /// <summary>
    /// Stacks the shown toasts in a group that floats in front of the player: higher priority above lower, and
    /// within a priority in the order they came. Each toast glides to its place in the stack.
    /// </summary>
    public class NotificationLayoutController
    {
        /// <summary>
        /// Vertical gap between slots, in the group's local space.
        /// </summary>
        private const float Spacing = 0.12f;
        private const float Distance = 1.5f;
        private const float HeightBelowEyes = 0.35f;
        /// <summary>
        /// Easing rate: at 60 fps each frame moves 8/60, about 0.13, of the remaining distance.
        /// </summary>
        private const float MoveSpeed = 8f;

        private readonly Transform groupTransform;
        private readonly List<KeyValuePair<GameObject, VRMeetingNotificationManager.NotificationPriority>> stack =
            new List<KeyValuePair<GameObject, VRMeetingNotificationManager.NotificationPriority>>();

        public NotificationLayoutController(VRMeetingNotificationManager notificationManager)
        {
            GameObject group = new GameObject("NotificationGroup");
            group.transform.SetParent(notificationManager.transform, false);
            groupTransform = group.transform;
        }

        public Transform NotificationGroupTransform
        {
            get { return groupTransform; }
        }

        public void InsertNotification(GameObject notificationObj, VRMeetingNotificationManager.NotificationPriority priority)
        {
            // Finds the first entry with strictly lower priority, so equal priorities keep arrival
            // order. For a stack High, Default, Low, a new Default lands at index 2, just before
            // Low.
            int index = stack.FindIndex(entry => entry.Value < priority);
            if (index < 0)
            {
                // No lower entry exists, so the toast is appended at the bottom.
                index = stack.Count;
            }
            stack.Insert(index, new KeyValuePair<GameObject, VRMeetingNotificationManager.NotificationPriority>(notificationObj, priority));
            notificationObj.transform.SetParent(groupTransform, false);
            // The new toast appears directly at its slot; toasts pushed down are moved later by
            // UpdateController.
            notificationObj.transform.localPosition = SlotPosition(index);
        }

        public void RemoveNotification(GameObject notificationObj)
        {
            // Removes every entry for that object; the object itself is not destroyed here.
            stack.RemoveAll(entry => entry.Key == notificationObj);
        }

        public void UpdateController()
        {
            FollowPlayer();
            // Clamped so that a long frame (deltaTime of 0.125 s or more) jumps straight to the
            // slot instead of overshooting.
            float step = Mathf.Clamp01(MoveSpeed * Time.deltaTime);
            for (int i = 0; i < stack.Count; i++)
            {
                GameObject notificationObj = stack[i].Key;
                // An entry whose object was destroyed stays in the list and still holds its slot.
                if (notificationObj == null)
                {
                    continue;
                }
                notificationObj.transform.localPosition = Vector3.Lerp(notificationObj.transform.localPosition, SlotPosition(i), step);
            }
        }

        private static Vector3 SlotPosition(int index)
        {
            // Index 2 sits at y = -0.24.
            return new Vector3(0f, -index * Spacing, 0f);
        }

        private void FollowPlayer()
        {
            if (VRSystem.instance == null || VRSystem.instance.HmdManager == null || VRSystem.instance.HmdManager.CameraHeadObj == null)
            {
                return;
            }
            Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
            Vector3 forward = head.forward;
            // Flattening to the horizontal keeps the group level when the head pitches; looking
            // straight up or down leaves a zero vector, which falls back to world forward.
            forward.y = 0;
            forward = forward.sqrMagnitude > 0 ? forward.normalized : Vector3.forward;
            groupTransform.position = head.position + forward * Distance + Vector3.down * HeightBelowEyes;
            groupTransform.rotation = Quaternion.LookRotation(forward, Vector3.up);
        }
    }
}
