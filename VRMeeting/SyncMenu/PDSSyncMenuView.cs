/*
 * Sync menu view that exposes its tool button controllers and default panel pivot from serialized
 * fields, runs a timed close animation before hiding itself, and turns the panel to face the
 * headset. Controllers use these getters to reach the individual tool menus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommonComponent;
using RootMotion;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.SyncMenu.Tool;

namespace VRMeeting.SyncMenu
{
    public class PDSSyncMenuView : MenuView
    {
        [SerializeField] private PDSSyncMenuAnimationHandler animationHandler;
        [SerializeField] private Transform defaultPanelInitPivot;

        [SerializeField] private PDSIToolButtonMenuController drawingPenToolButtonMenuController = null;
        [SerializeField] private PDSIToolButtonMenuController laserPenToolButtonMenuController = null;
        [SerializeField] private PDSIToolButtonMenuController emoteToolButtonMenuController = null;
        [SerializeField] private PDSIToolButtonMenuController commentToolButtonMenuController = null;
        [SerializeField] private PDSIToolButtonMenuController cameraToolButtonMenuController = null;

        public PDSIToolButtonMenuController DrawingPenToolButtonMenuController => drawingPenToolButtonMenuController;
        public PDSIToolButtonMenuController LaserPenToolButtonMenuController => laserPenToolButtonMenuController;
        public PDSIToolButtonMenuController EmoteToolButtonMenuController => emoteToolButtonMenuController;
        public PDSIToolButtonMenuController CommentToolButtonMenuController => commentToolButtonMenuController;
        public PDSIToolButtonMenuController CameraToolButtonMenuController => cameraToolButtonMenuController;

        /// <summary>
        /// Waits 0.4 s so the close animation can play before the object is deactivated.
        /// </summary>
        protected override IEnumerator HideMenuCoroutine(Action closeCompleteCallback)
        {
            animationHandler.PlayMenuCloseAnimation();
            yield return new WaitForSeconds(0.4f);
            // The object may have been destroyed during the wait, and a destroyed Unity object
            // tests false here.
            if (gameObject)
            {
                gameObject.SetActive(false);
            }

            // The callback runs even when the object was destroyed, so the caller's close always
            // completes.
            closeCompleteCallback?.Invoke();
        }

        /// <summary>
        /// Returns early without a headset manager and leaves the rotation untouched.
        /// </summary>
        public void FaceHmd()
        {
            if (VRSystem.instance.HmdManager == null)
            {
                return;
            }

            // The origin is 0.3 below the camera head, roughly the viewer's chest, so the panel is
            // angled from there rather than from the eyes.
            Vector3 globalDirFromHmdToPanel = transform.position - (VRSystem.instance.HmdManager.CameraHeadObj.transform.position +
                                              new Vector3(0f, -0.3f, 0f));
            Vector3 globalDirFromPanelToCerta = transform.position + globalDirFromHmdToPanel;

            // LookAt aims the panel's forward axis at a point beyond the panel along that
            // direction, so forward points away from the viewer.
            transform.LookAt(globalDirFromPanelToCerta);
            // Adds a fixed 5-degree tilt about the panel's own x axis after aiming.
            transform.Rotate(new Vector3(-5, 0, 0));
        }

        public Transform GetDefaultPanelInitPivot()
        {
            return defaultPanelInitPivot;
        }
    }
}
