/*
 * Drives the conference-call buttons of the virtual desktop panel. It picks a monitor, opens a
 * private virtual desktop window on it, and asks the conference call manager to launch Teams or
 * Zoom there. SetConferenceCallType is the one place that changes currentConCallType, and it
 * disables the call buttons while a call is set. A call starts at once on the first available
 * monitor that isn't public; if every available monitor is public, a warning dialog appears, and
 * its Yes button uses the first available monitor. Monitor availability is checked on enable and
 * restored by desktop capture events.
 */
using CommonComponent;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VRMeeting.ConferenceCall;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.Events.VirtualDesktop;
using VRMeeting.PDS.UI.ContentWindow;

namespace VRMeeting.PDS.UI.Panel
{
    public class PDSPanelConferenceCallController : MonoBehaviour
    {
        [SerializeField]
        PDSPanelConferenceCallView panelView = null;

        [SerializeField]
        PDSPanelVirtualDesktopController virtualDesktopController = null;

        /// <summary>
        /// None means no call is chosen or running, and it is the only value that leaves the call
        /// buttons enabled.
        /// </summary>
        ConferenceType currentConCallType = ConferenceType.None;

        /// <summary>
        /// Cleared when no monitor is available on enable; OnDesktopCaptured sets it again.
        /// </summary>
        bool isConCallAvailable = true;

        /// <summary>
        /// Syncs the buttons with the call the manager reports, subscribes to window-close and
        /// capture events, and then checks the monitors.
        /// </summary>
        private void OnEnable()
        {
            ConferenceType currentConCallType = VRMeetingConferenceCallManager.instance.CurrentConCall;
            SetConferenceCallType(currentConCallType);

            EventBus.StartListeningEvent<PDSCloseVirtualDesktopWindowEvent>(OnCloseVirtualDesktopWindowEvent);
            PDSVirtualDesktopManager.instance.ListenDesktopCapturedEvent(OnDesktopCaptured);
            DetectAvailableMonitor();
        }

        /// <summary>
        /// Removes the same two handlers that OnEnable added.
        /// </summary>
        private void OnDisable()
        {
            EventBus.StopListeningEvent<PDSCloseVirtualDesktopWindowEvent>(OnCloseVirtualDesktopWindowEvent);
            PDSVirtualDesktopManager.instance.RemoveDesktopCapturedEvent(OnDesktopCaptured);
        }

        /// <summary>
        /// This check can only disable the buttons; turning them back on is left to
        /// OnDesktopCaptured.
        /// </summary>
        private void DetectAvailableMonitor()
        {
            int totalMonitorCount = PDSVirtualDesktopManager.instance.GetMonitorsCount();
            int availableMonitorCount = 0;
            for (int monitorIndex = 0; monitorIndex < totalMonitorCount; monitorIndex++)
            {
                if (PDSVirtualDesktopManager.instance.isMonitorAvailable(monitorIndex))
                {
                    availableMonitorCount++;
                }
            }

            if (availableMonitorCount <= 0)
            {
                Debug.LogWarning("[InitialConferenceCall] No available monitor!!");
                isConCallAvailable = false;
                panelView.SetConCallButtonEnable(false);
            }
        }

        /// <summary>
        /// The type is set before InitialConferenceCall, which reads it and passes it to the
        /// manager.
        /// </summary>
        public void OnTeamsBtnClick()
        {
            SetConferenceCallType(ConferenceType.Teams);
            InitialConferenceCall();
        }

        public void OnZoomBtnClick()
        {
            SetConferenceCallType(ConferenceType.Zoom);
            InitialConferenceCall();
        }

        /// <summary>
        /// Yes path: the first available monitor is used even if it is public, the panel switches
        /// it to the call window, and a zero origin is passed to the manager.
        /// </summary>
        public void OnDialogYesBtnClick()
        {
            panelView.ShowWarningDialog(false);
            if (currentConCallType == ConferenceType.None)
            {
                Debug.LogError("[PDSPanelConferenceCallController] No conference call found!");
                return;
            }

            int totalMonitorCount = PDSVirtualDesktopManager.instance.GetMonitorsCount();
            List<int> availableMonitorIndexList = new List<int>();
            for (int monitorIndex = 0; monitorIndex < totalMonitorCount; monitorIndex++)
            {
                if (PDSVirtualDesktopManager.instance.isMonitorAvailable(monitorIndex))
                {
                    availableMonitorIndexList.Add(monitorIndex);
                }
            }

            if (availableMonitorIndexList.Count <= 0)
            {
                Debug.LogError("[InitialConferenceCall] No available monitor!!");
                return;
            }

            EventBus.TriggerEvent(new PDSSwitchToConCallWindowEvent(availableMonitorIndexList[0]));
            VRMeetingConferenceCallManager.instance.InitialConferenceCall(Vector2.zero, currentConCallType, OnConferenceCallLaunchDone);
            CloseVirtualDesktopPanel();
        }

        /// <summary>
        /// Dropping the chosen call re-enables the call buttons.
        /// </summary>
        public void OnDialogNotRightNowBtnClick()
        {
            SetConferenceCallType(ConferenceType.None);
            panelView.ShowWarningDialog(false);
        }

        /// <summary>
        /// Picks the first available monitor that isn't public. For example, if monitors 0 and 1
        /// are available and 0 is public, monitor 1 is used; if both are public, the warning dialog
        /// is shown instead.
        /// </summary>
        private void InitialConferenceCall()
        {
            VRMeetingPDSContentWindowNumManager.Instance.GetPrivateVirDesktopWindowNumber();
            VRMeetingPDSContentWindowNumManager.Instance.GetPublishedVirDesktopWindowNumber();

            int totalMonitorCount = PDSVirtualDesktopManager.instance.GetMonitorsCount();
            List<int> availableMonitorIndexList = new List<int>();
            for (int monitorIndex = 0; monitorIndex < totalMonitorCount; monitorIndex++)
            {
                if (PDSVirtualDesktopManager.instance.isMonitorAvailable(monitorIndex))
                {
                    availableMonitorIndexList.Add(monitorIndex);
                }
            }

            if (availableMonitorIndexList.Count <= 0)
            {
                Debug.LogError("[InitialConferenceCall] No available monitor!!");
                return;
            }

            int monitorIndexToCall = -1;
            int count = availableMonitorIndexList.Count;
            for (int i = 0; i < count; i++)
            {
                int monitorIndex = availableMonitorIndexList[i];
                if (!PDSVirtualDesktopManager.instance.GetIsPublicByMonitorId(monitorIndex))
                {
                    monitorIndexToCall = monitorIndex;
                    break;
                }
            }

            Vector2 desktopOriginPosition = Vector2.zero;
            if (monitorIndexToCall >= 0)
            {
                desktopOriginPosition = PDSVirtualDesktopManager.instance.GetMonitorTopLeftPositionByMonitorId(monitorIndexToCall);
                // The window coroutine and the call launch both start here and use the same
                // monitor.
                StartCoroutine(CoroutineOpenVirtualDesktopWindow(monitorIndexToCall));
                VRMeetingConferenceCallManager.instance.InitialConferenceCall(desktopOriginPosition, currentConCallType, OnConferenceCallLaunchDone);
            }
            else
            {
                panelView.ShowWarningDialog(true);
            }
        }

        /// <summary>
        /// Closes any private window already on this monitor and waits one frame, so that the close
        /// is handled before the new window is created and the panel closes.
        /// </summary>
        IEnumerator CoroutineOpenVirtualDesktopWindow(int monitorId)
        {
            if (PDSVirtualDesktopManager.instance.IsPrivateWindowOpened(monitorId))
            {
                EventBus.TriggerEvent(new CloseVirtualDesktopContentWindowEvent(monitorId));
                yield return null;
            }

            Hand hand = Hand.RIGHT;
            GameObject inParentGameObject = virtualDesktopController.gameObject;
            VirtualDesktopDataPackage dataPackage = new VirtualDesktopDataPackage(0, 0, monitorId, true, false, false, null);
            EventBus.TriggerEvent(new PDSCreateVirtualDesktopWindowEvent(hand, inParentGameObject, dataPackage));

            CloseVirtualDesktopPanel();
        }

        void CloseVirtualDesktopPanel()
        {
            if (null != virtualDesktopController)
            {
                Debug.Log("[InitialConferenceCall] Try to close virtual dekstop when open a content window");
                virtualDesktopController.OnCloseBtnPressUp();
            }
            else
            {
                Debug.LogError("[InitialConferenceCall] parentPanelGameObject is not a virtual desktop");
            }
        }

        /// <summary>
        /// A failed launch resets the type, which re-enables the call buttons.
        /// </summary>
        void OnConferenceCallLaunchDone(bool bSucc)
        {
            Debug.Log("OnConferenceCallLaunchDone bSucc:" + bSucc);
            if (!bSucc)
            {
                Debug.LogError("Launch Conference Call failed!");
                SetConferenceCallType(ConferenceType.None);
            }
        }

        /// <summary>
        /// Only reacts to a closing window whose package is marked as a conference call, and only
        /// while a call is set.
        /// </summary>
        void OnCloseVirtualDesktopWindowEvent(PDSCloseVirtualDesktopWindowEvent inEvent)
        {
            var dataPackage = inEvent.OtherInfo as VirtualDesktopDataPackage;
            if (dataPackage == null || !dataPackage.isConferenceCall || currentConCallType == ConferenceType.None)
            {
                return;
            }

            Debug.Log("Close Conference Call");
            SetConferenceCallType(ConferenceType.None);
        }

        void SetConferenceCallType(ConferenceType conferenceType)
        {
            currentConCallType = conferenceType;
            panelView.SetConCallButtonEnable(conferenceType == ConferenceType.None);
        }

        /// <summary>
        /// Acts only after enable found no available monitor and at least one monitor exists; the
        /// first captured monitor that is available turns the buttons back on.
        /// </summary>
        void OnDesktopCaptured(int desktopIndex)
        {
            if (isConCallAvailable || PDSVirtualDesktopManager.instance.GetMonitorsCount() <= 0)
            {
                return;
            }

            if (PDSVirtualDesktopManager.instance.isMonitorAvailable(desktopIndex))
            {
                Debug.LogWarning("[InitialConferenceCall] Monitor available!! desktopIndex:" + desktopIndex);
                isConCallAvailable = true;
                panelView.SetConCallButtonEnable(true);
                return;
            }
        }
    }
}
