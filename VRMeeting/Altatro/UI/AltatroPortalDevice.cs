/*
 * Keeps at most one pod and one portal reference and swaps them on bus events. Each show first
 * hides the old pod or destroys the old portal, then instantiates a fresh copy from the prefab.
 * The device listens only while enabled, and OnDestroy hides the pod and destroys the portal.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Altatro.Events;

namespace VRMeeting.Altatro.UI
{
    /// <summary>
    /// The room's Altatro portal device (VRMeetingOnlineRoomState creates it from altatroPortalDevicePrefab): shows the
    /// pod when the room starts (at the room's pod spot, else in front of the user) and again when the portal closes
    /// (AltatroPodShowEvent), and opens the portal where the pressed pod asks for it (AltatroPortalShowEvent raised
    /// with true by the pod, with false by the portal's closing ring).
    /// </summary>
    public class AltatroPortalDevice : MonoBehaviour
    {
        /// <summary>
        /// Templates copied on every show. The pod and portal fields hold the live copies.
        /// </summary>
        [SerializeField]
        private AltatroPodController podPrefab;
        [SerializeField]
        private AltatroPortalTransitionHelper portalPrefab;

        private AltatroPodController pod;
        private AltatroPortalTransitionHelper portal;

        private void OnEnable()
        {
            EventBus.StartListeningEvent<AltatroPodShowEvent>(OnAltatroPodShowEvent);
            EventBus.StartListeningEvent<AltatroPortalShowEvent>(OnAltatroPortalShowEvent);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<AltatroPodShowEvent>(OnAltatroPodShowEvent);
            EventBus.StopListeningEvent<AltatroPortalShowEvent>(OnAltatroPortalShowEvent);
        }

        /// <summary>
        /// Uses whichever AltatroPodPositioner FindObjectOfType returns. With several in the scene
        /// that choice is not fixed, and with none the pod appears in front of the HMD.
        /// </summary>
        private void Start()
        {
            ShowPod(FindObjectOfType<AltatroPodPositioner>());
        }

        private void OnDestroy()
        {
            HidePod();
            ClosePortal();
        }

        private void OnAltatroPodShowEvent(AltatroPodShowEvent inEvent)
        {
            if (inEvent.isShow)
            {
                ShowPod(inEvent.podPositioner);
            }
            else
            {
                HidePod();
            }
        }

        private void OnAltatroPortalShowEvent(AltatroPortalShowEvent inEvent)
        {
            // Closing first means a true isHidden replaces the open portal and a false one only
            // closes it. The new portal keeps the pod spot it was opened from.
            ClosePortal();
            if (inEvent.isHidden)
            {
                Debug.Log("[AltatroPortalDevice] Open the portal at " + inEvent.position);
                portal = Instantiate(portalPrefab, inEvent.position, Quaternion.Euler(inEvent.rotate));
                portal.transform.localScale = inEvent.scale;
                portal.ParentPodPositioner = inEvent.podPositioner;
            }
        }

        private void ShowPod(AltatroPodPositioner inPositioner)
        {
            // The old pod is only hidden through Hide, not destroyed, before the field moves to
            // the new instance.
            HidePod();
            pod = Instantiate(podPrefab);
            if (inPositioner != null)
            {
                pod.ShowAtPositioner(inPositioner);
            }
            else
            {
                pod.ShowInFrontOfHmd();
            }
            // Ground alignment runs after placement, so it adjusts the spot just chosen.
            pod.MoveToAlignGround();
        }

        private void HidePod()
        {
            if (pod != null)
            {
                pod.Hide();
            }
        }

        private void ClosePortal()
        {
            if (portal != null)
            {
                // Destroys the whole portal GameObject. The field keeps the reference, which
                // Unity's null comparison treats as null once destruction completes.
                Destroy(portal.gameObject);
            }
        }
    }
}
