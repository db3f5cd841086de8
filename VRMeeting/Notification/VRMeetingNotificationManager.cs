/*
 * Shows toasts in response to bus events and manages how long they live. Each toast is keyed by
 * its notification tag in notificationTable. Showing a tag that is already present destroys the
 * old toast at once; the new one is then instantiated, faded in, added to the layout stack and, if
 * its duration is positive, scheduled for removal. Removal takes a toast out of the table and the
 * layout immediately, but destroys it only when its fade-out ends. Every handler returns early on
 * a non-VR device. The table and layout controller are created in Start, after OnEnable has
 * already subscribed.
 */
using System.Collections;
using System.Collections.Generic;
using CommonComponent;
using VRMeeting.Events.NotificationEvents;

using UnityEngine;
//using VRMeeting.Dialog;

namespace VRMeeting.Notification
{
    public class VRMeetingNotificationManager : MonoBehaviour
    {
        /// <summary>
        /// Notification DefaultDisplayDuration
        /// </summary>
        public static readonly float DefaultNotificationDisplayDuration = 5f;

        /// <summary>
        /// Notification Data
        /// </summary>
        public class NotificationData
        {
            /// <summary>
            /// Fluent builder: each setter returns the builder, so calls can be chained before
            /// Build. Tag, icon and message are required up front, and the other fields keep these
            /// defaults.
            /// </summary>
            public class Builder
            {
                public NotificationPriority priority = NotificationPriority.Default;
                public string notificationTag;
                public float displayDuration = DefaultNotificationDisplayDuration;
                public Texture iconTexture;
                public string message;
                public Color iconColor = Color.white;
                public Color textColor = new Color(1f, 0.2745f, 0.2745f);
                /// <summary>
                /// Null means the manager's serialized notificationPrefab is used.
                /// </summary>
                public GameObject prefab;

                public Builder(string notificationTag, Texture iconTexture, string message)
                {
                    this.notificationTag = notificationTag;
                    this.iconTexture = iconTexture;
                    this.message = message;
                }

                public Builder SetPriority(NotificationPriority priority)
                {
                    this.priority = priority;
                    return this;
                }

                public Builder SetDisplayDuration(float displayDuration)
                {
                    this.displayDuration = displayDuration;
                    return this;
                }

                public Builder SetIconColor(Color iconColor)
                {
                    this.iconColor = iconColor;
                    return this;
                }

                public Builder SetTextColor(Color textColor)
                {
                    this.textColor = textColor;
                    return this;
                }

                public Builder SetNotificationPrefab(GameObject prefab)
                {
                    this.prefab = prefab;
                    return this;
                }

                public NotificationData Build()
                {
                    return new NotificationData(priority, notificationTag, displayDuration, iconTexture, message, iconColor, textColor, prefab);
                }
            }

            public NotificationPriority priority;
            public string notificationTag;
            public float displayDuration;
            public Texture iconTexture;
            public string message;
            public Color iconColor;
            public Color textColor;
            public GameObject prefab;

            public NotificationData(NotificationPriority priority, string notificationTag, float displayDuration, Texture iconTexture, string message, Color iconColor, Color textColor, GameObject prefab)
            {
                this.priority = priority;
                this.notificationTag = notificationTag;
                this.displayDuration = displayDuration;
                this.iconTexture = iconTexture;
                this.message = message;
                this.iconColor = iconColor;
                this.textColor = textColor;
                this.prefab = prefab;
            }
        }

        /// <summary>
        /// Order matters: the layout compares priorities with &lt;, so High stacks above Default,
        /// which stacks above Low.
        /// </summary>
        public enum NotificationPriority
        {
            Low,
            Default,
            High
        }

        /// <summary>
        /// Notification Manager
        /// </summary>
        #region Singleton
        private static VRMeetingNotificationManager notificationMgr = null;
        /// <summary>
        /// Found with FindObjectOfType on first use and then cached; logs an error and returns null
        /// when no active manager is in the scene. Unity's bool check also treats a destroyed
        /// cached manager as missing, which triggers a new search.
        /// </summary>
        public static VRMeetingNotificationManager instance
        {
            get
            {
                if (!notificationMgr)
                {
                    notificationMgr = FindObjectOfType(typeof(VRMeetingNotificationManager)) as VRMeetingNotificationManager;

                    if (!notificationMgr)
                    {
                        Debug.LogError("There need to be one active VRMeetingNotificationManager script on a GameObject in your scene.");
                    }
                }
                return notificationMgr;
            }
        }
        #endregion

        #region Properties
        public Transform NotificationGroupTransform
        {
            // Null until Start has created the layout controller.
            get { return layoutController?.NotificationGroupTransform; }
        }
        #endregion

        #region Private Data
        [SerializeField] private GameObject notificationPrefab = null;

        /// <summary>
        /// One toast per tag; the tag is the key for replace, cancel and fade events.
        /// </summary>
        private Dictionary<string, Notification> notificationTable;

        private NotificationLayoutController layoutController;
        #endregion

        #region Unity function
        private void Start()
        {
            notificationTable = new Dictionary<string, Notification>();
            layoutController = new NotificationLayoutController(this);
        }

        private void Update()
        {
            layoutController.UpdateController();
        }

        private void OnEnable()
        {
            EventBus.StartListeningEvent<ShowNotificationEvent>(OnShowNotification);
            EventBus.StartListeningEvent<CancelNotificationEvent>(OnCancelNotification);
            EventBus.StartListeningEvent<FadeInNotificationEvent>(OnFadeInNotification);
            EventBus.StartListeningEvent<FadeOutNotificationEvent>(OnFadeOutNotification);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<ShowNotificationEvent>(OnShowNotification);
            EventBus.StopListeningEvent<CancelNotificationEvent>(OnCancelNotification);
            EventBus.StopListeningEvent<FadeInNotificationEvent>(OnFadeInNotification);
            EventBus.StopListeningEvent<FadeOutNotificationEvent>(OnFadeOutNotification);
        }
        #endregion

        #region Notification
        /// <summary>
        /// Constructing one instantiates the object under the manager, copies the data onto its
        /// NotificationController and starts the fade-in; the layout later re-parents the object
        /// into the group. The chosen prefab must carry a NotificationController.
        /// </summary>
        private class Notification
        {
            public NotificationData data;
            public GameObject notificationObj;
            public NotificationController notificationController;

            public Notification(VRMeetingNotificationManager notificationManager, NotificationData data)
            {
                this.data = data;
                if (data.prefab != null)
                {
                    notificationObj = Instantiate(data.prefab, notificationManager.transform);
                }
                else
                {
                    notificationObj = Instantiate(notificationManager.notificationPrefab, notificationManager.transform);
                }
                notificationController = notificationObj.GetComponent<NotificationController>();

                notificationController.IconTexture = data.iconTexture;
                notificationController.IconColor = data.iconColor;
                notificationController.Message = data.message;
                notificationController.TextColor = data.textColor;
                notificationController.FadeIn();
            }
        }
        #endregion

        #region Callback
        private void OnShowNotification(ShowNotificationEvent eventArg)
        {
            // Non-VR devices never show toasts; the event is dropped.
            if (NoneVRPlayerUtils.IsNoneVRDevice(VRSystem.instance.CurrentHeadSetDevice))
            {
                return;
            }

            string notificationTag = eventArg.data.notificationTag;

            // A tag already shown is replaced: the old object leaves the layout and is destroyed
            // without a fade.
            if (notificationTable.ContainsKey(notificationTag))
            {
                layoutController.RemoveNotification(notificationTable[notificationTag].notificationObj);
                Destroy(notificationTable[notificationTag].notificationObj);
                notificationTable.Remove(notificationTag);
            }

            Notification newNotification = new Notification(this, eventArg.data);
            notificationTable.Add(newNotification.data.notificationTag, newNotification);
            layoutController.InsertNotification(newNotification.notificationObj, newNotification.data.priority);

            float displayDuration = newNotification.data.displayDuration;
            // A duration of zero or less leaves the toast up until a CancelNotificationEvent
            // removes it.
            if (displayDuration > 0)
            {
                // The timer runs on the toast's own controller, so destroying that toast (for
                // example, when its tag is shown again) stops the timer before it can remove the
                // replacement.
                notificationTable[notificationTag].notificationController.StartCoroutine(DelayRemoveNotification(newNotification.data.notificationTag, displayDuration));
            }
        }

        private void OnCancelNotification(CancelNotificationEvent eventArg)
        {
            if (NoneVRPlayerUtils.IsNoneVRDevice(VRSystem.instance.CurrentHeadSetDevice))
            {
                return;
            }
            RemoveNotification(eventArg.notificationTag);
        }

        /// <summary>
        /// Shared by cancel events and the display timer; a tag that is already gone is only
        /// logged.
        /// </summary>
        private void RemoveNotification(string notificationTag)
        {
            if (!notificationTable.ContainsKey(notificationTag))
            {
                Debug.Log("[VRMeetingNotificationManager::RemoveNotification] Remove a notification (" + notificationTag + ") which doesn't exist.");
                return;
            }

            Notification notification = notificationTable[notificationTag];
            // Taken out of the table and layout at once, so a new toast with the same tag can be
            // shown while this one is still fading out.
            notificationTable.Remove(notificationTag);
            layoutController.RemoveNotification(notification.notificationObj);

            notification.notificationController.FadeOut(() =>
            {
                Destroy(notification.notificationObj);
            });
        }

        /// <summary>
        /// Waits the given number of seconds in scaled game time, then removes by tag.
        /// </summary>
        IEnumerator DelayRemoveNotification(string notificationTag, float duration)
        {
            yield return new WaitForSeconds(duration);
            RemoveNotification(notificationTag);
        }

        private void OnFadeInNotification(FadeInNotificationEvent eventArg)
        {
            if (NoneVRPlayerUtils.IsNoneVRDevice(VRSystem.instance.CurrentHeadSetDevice))
            {
                return;
            }
            string notificationTag = eventArg.notificationTag;

            if (!notificationTable.ContainsKey(notificationTag))
            {
                Debug.LogError("[VRMeetingNotificationManager::OnFadeInNotification] Fade in a notification (" + notificationTag + ") which doesn't exist.");
                return;
            }
            // Only the fade changes; the toast keeps its slot, and any removal timer keeps
            // running.
            notificationTable[notificationTag].notificationController.FadeIn();
        }

        private void OnFadeOutNotification(FadeOutNotificationEvent eventArg)
        {
            if (NoneVRPlayerUtils.IsNoneVRDevice(VRSystem.instance.CurrentHeadSetDevice))
            {
                return;
            }
            string notificationTag = eventArg.notificationTag;

            if (!notificationTable.ContainsKey(notificationTag))
            {
                Debug.LogError("[VRMeetingNotificationManager::OnFadeOutNotification] Fade out a notification (" + notificationTag + ") which doesn't exist.");
                return;
            }
            // Fades out without a callback, so the toast stays hidden in the table and layout
            // until a FadeIn, a removal or its timer acts on it.
            notificationTable[notificationTag].notificationController.FadeOut(null);
        }
        #endregion
    }
}
