/*
 * Reports a headset that is always worn and a front camera that never yields a texture. The
 * headset type resolves to PureIos when none has been set. Enabling or disabling the front camera
 * only checks cameraHeadObj.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CommonComponent
{
    public class IOSHmdManager : IHMDManager
    {
        [SerializeField]
        private Texture extFrontCamRenderTexture;

        #region override function
        public override bool IsWearingHeadset()
        {
            return true;
        }

        /// <summary>
        /// Logs an error when cameraHeadObj is null; otherwise nothing happens.
        /// </summary>
        public override void EnableFrontCamera()
        {
            if (null == cameraHeadObj)
            {
                Debug.LogError("Unable to find the head object");
                return;
            }
        }

        public override void DisableFrontCamera()
        {
            if (null == cameraHeadObj)
            {
                Debug.LogError("Unable to find the head object");
                return;
            }
        }

        /// <summary>
        /// Waits delayTime seconds of scaled game time, then calls DisableFrontCamera. It runs only
        /// when started as a coroutine.
        /// </summary>
        IEnumerator DelayDisableFrontCamCoroutine(float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            DisableFrontCamera();
        }

        public override void FadeoutFrontCameraRenderer(CallbackDefs.VoidDelegate inCb = null)
        {
        }

        public override Texture GetFrontCamRenderTexture()
        {
            return null;
        }

        protected override void UpdateHmdData(GameObject cameraHeadObj)
        {
        }

        protected override void UpdateHmdIndex()
        {
        }

        public override VRHeadSetDevice HeadsetDeviceType()
        {
            // The default is written back into headsetDevice so it persists on later calls. Any
            // value other than invalid set earlier is returned unchanged.
            if (headsetDevice == VRHeadSetDevice.invalid)
            {
                // default setting
                headsetDevice = VRHeadSetDevice.PureIos;
            }

            return headsetDevice;
        }
        #endregion
    }
}
