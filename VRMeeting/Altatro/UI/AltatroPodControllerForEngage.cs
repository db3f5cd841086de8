/*
 * A pod variant that keeps all placement, animation and release behaviour from the base controller
 * and replaces only the portal step. It raises the engage portal event with different height and
 * arguments.
 */
using VRMeeting.Altatro.Events;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.UI;

namespace VRMeeting.Altatro.UI
{
    /// <summary>
    /// Altatro pod controller for engage.
    /// </summary>
    public class AltatroPodControllerForEngage : AltatroPodController
    {
        /// <summary>
        /// Same placement rule as the base OpenPortal, but the portal sits 0.15 below head height
        /// instead of 0.1. Example: a head at y 1.6 gives a portal at y 1.45.
        /// </summary>
        protected override void OpenPortal()
        {
            Debug.Log("[AltatroPodControllerForEngage][OpenPortal] open portal");
            Vector3 tempHeadPos = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
            Vector3 tempHeadHorizontalForward = new Vector3(VRSystem.instance.HmdManager.CameraHeadObj.transform.forward.x, 0, VRSystem.instance.HmdManager.CameraHeadObj.transform.forward.z);
            float tempHeadToPodDis = Vector3.Magnitude(new Vector3(
                transform.position.x - tempHeadPos.x, 0,
                transform.position.z - tempHeadPos.z));
            float tempPortalHeightByHmdPos = tempHeadPos.y - 0.15f;
            Vector3 tempPortalPos = transform.position;
            Vector3 tempPortalRotEuler = VRSystem.instance.HmdManager.CameraHeadObj.transform.rotation.eulerAngles;
            Vector3 tempPortalRot = new Vector3(0, tempPortalRotEuler.y, 0);
            Debug.Log("[AltatroPodControllerForEngage][OpenPortal] tempHeadToPodDis : " + tempHeadToPodDis);
            
            // Within 0.8 horizontally the portal goes 1.8 ahead of the head; otherwise it keeps
            // the pod's x and z.
            if ( tempHeadToPodDis <= 0.8f )
            {
                tempPortalPos = tempHeadPos + tempHeadHorizontalForward.normalized * 1.8f;
                tempPortalPos.y = tempPortalHeightByHmdPos;
            }
            else
            {
                tempPortalPos.y = tempPortalHeightByHmdPos;
            }
            // Unlike the base event, no positioner or orientation type is passed.
            EventBus.TriggerEvent(new AltatroPortalForEngageShowEvent(
                isHidden: true, 
                inPosition: tempPortalPos, 
                inRotate: tempPortalRot,
                inScale: Vector3.one
                ));
        }
    }
}
