/*
 * A set of switches and getters over references assigned in the Inspector. Every setter is
 * null-guarded, so when a reference is left unassigned the call does nothing and throws no error.
 */
using UnityEngine;

namespace VRMeeting.PDS.UI
{
    // The look of a stacked UI object (content window, panel): focus frame, the blocker (with its loading circle)
    // covering the content while it loads, the laser pen collider, the mirror camera and the curved background.
    public class PDSUiStackObjView : MonoBehaviour
    {
        [SerializeField] private GameObject focusFrame;
        [SerializeField] private GameObject blocker;
        [SerializeField] private GameObject loadingCircle;
        [SerializeField] private Collider laserPenCollider;
        [SerializeField] private Transform viewerModeCamPivot;
        [SerializeField] private Camera mirrorCamera;
        [SerializeField] private GameObject curvedBg;
        [SerializeField] private Collider bgInteractBtnCollider;

        /// <summary>
        /// Does exactly what ShowFocusFrame does; both names reach the same toggle.
        /// </summary>
        public void SetFocusFrameActive(bool inActive)
        {
            ShowFocusFrame(inActive);
        }

        public void ShowFocusFrame(bool inShow)
        {
            if (null != focusFrame)
                focusFrame.SetActive(inShow);
        }

        /// <summary>
        /// The loading circle is shown only when the blocker is shown and inWithLoadingCircle is
        /// true, and hiding the blocker always hides it. For example, (true, false) gives a bare
        /// blocker and (false, true) hides both.
        /// </summary>
        public void SetBlockerActive(bool inActive, bool inWithLoadingCircle = true)
        {
            if (null != blocker)
                blocker.SetActive(inActive);

            if (null != loadingCircle)
                loadingCircle.SetActive(inActive && inWithLoadingCircle);
        }

        /// <summary>
        /// Turns off only the collider, so the window stays visible but can no longer be hit by the
        /// laser pen.
        /// </summary>
        public void SetLaserPenColliderActive(bool inActive)
        {
            if (null != laserPenCollider)
                laserPenCollider.enabled = inActive;
        }

        /// <summary>
        /// Returns the assigned reference as is, so it may be null.
        /// </summary>
        public Transform GetViewerModeCamPivot()
        {
            return viewerModeCamPivot;
        }

        public Camera GetMirrorCamera()
        {
            return mirrorCamera;
        }

        /// <summary>
        /// Toggles the camera's whole GameObject, not Camera.enabled.
        /// </summary>
        public void SetMirrorCameraActive(bool inActive)
        {
            if (null != mirrorCamera)
                mirrorCamera.gameObject.SetActive(inActive);
        }

        public GameObject GetCurvedBgGameObject()
        {
            return curvedBg;
        }

        /// <summary>
        /// Only the collider changes, so the button stays drawn while it is unreachable.
        /// </summary>
        public void EnableBgInteractBtn(bool inEnable)
        {
            if (null != bgInteractBtnCollider)
                bgInteractBtnCollider.enabled = inEnable;
        }
    }
}
