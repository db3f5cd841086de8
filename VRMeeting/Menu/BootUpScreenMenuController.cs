/*
 * Shows a boot-up waiting image that floats in front of the headset until the app's managers are
 * running. A CameraRigBuiltEvent adds a black masking camera and marks VR as ready. The next
 * Update then places the image, loads its material and starts a repeating follow step that eases
 * the image toward the head's horizontal facing. The Start coroutine keeps the splash screen up
 * until that setup is done and at least five seconds have passed. AppManagersEnabledEvent later
 * removes the masking camera.
 */
using CommonComponent;
using Newtonsoft.Json;
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using VRMeeting.Events.AppEvents;

namespace VRMeeting.Menu
{
    public class BootUpScreenMenuController : MenuController
    {
        /// <summary>
        /// These are the bounds for the per-step lerp factor. The factor is chosen between Min and
        /// Max by where the head's turn falls between the angle thresholds, in degrees.
        /// </summary>
        private readonly float MovingSpeedMin = 0.01f;
        private readonly float MovingSpeedMax = 0.08f;
        private readonly float AngleThresholdMin = 10f;
        private readonly float AngleThresholdMax = 90f;
        /// <summary>
        /// Metres from the head position to the image along the follow direction.
        /// </summary>
        private readonly float distance = 1.8f;
        //待機画像表示用生成オブジェクト
        private BootUpScreenMenuView bootUpScreenMenuView;
        //カメラマスク用マスクカメラ
        private GameObject cameraObj;

        /// <summary>
        /// Smoothed horizontal direction in which the image sits; it starts as the zero vector.
        /// </summary>
        private Vector3 curMenuDir;
        private bool isVRReady = false;
        private bool isHmdDataSet = false;
        protected override void SetMenuView(MenuView view)
        {
            bootUpScreenMenuView = view as BootUpScreenMenuView;
        }

        protected override void CreateMenuModel()
        {

        }

        protected override void Awake()
        {
            base.Awake();

            Debug.Log("[BootUpScreenMenuController]: Wait for vr ready...");
            // Kept hidden until the first follow step has positioned it.
            bootUpScreenMenuView.SetRendererEnabled(false);

            EventBus.StartListeningEvent<CameraRigBuiltEvent>(OnCameraRigBuildEvent);
        }

        IEnumerator Start()
        {
            yield return null;
            float timer = 0f;

            Debug.Log("[BootUpScreenMenuController]: Showing splash screen");
            SplashScreen.Begin();
            //当start生命周期结束后，知道InitBootUpScreen加载completed，才往下执行
            while (!isHmdDataSet || timer <= 5)
            {
                // The loop exits only once the image has been set up and more than five seconds of
                // frame time have passed, so the splash lasts at least that long.
                timer += Time.deltaTime;
                yield return null;   
            }

            SplashScreen.Stop(SplashScreen.StopBehavior.StopImmediate);   //在script的start里手动hide splashscreen
            Debug.Log("[BootUpScreenMenuController]: Finished showing splash screen");
        }

        void OnEnable()
        {
            EventBus.StartListeningEvent<AppManagersEnabledEvent>(OnAppManagersEnabled);
        }

        void OnDestroy()
        {
            EventBus.StopListeningEvent<CameraRigBuiltEvent>(OnCameraRigBuildEvent);
            // Stops the repeating follow step so it no longer runs after this object is gone.
            CancelInvoke("UpdateFollowHmd");
        }
        
        private void Update()
        {
            if (!isVRReady)
            {
                return;
            }

            if (!isHmdDataSet)
            {
                // Runs once, because the flag set right after stops later frames from restarting
                // the repeating invoke. Setting that flag also releases the splash wait in Start.
                InitBootUpScreen();
                isHmdDataSet = true;
            }
        }

        private void UpdateFollowHmd()
        {
            Vector3 newMenuDir = GetHorizontalHMDForward();
            // Example: a 50° gap gives t = 0.5 and a speed of 0.045. Mathf.Lerp clamps t, so gaps
            // under 10° use 0.01 and gaps over 90° use 0.08. From the zero start, the result
            // normalizes straight to the new direction.
            curMenuDir = Vector3.Lerp(curMenuDir, newMenuDir,
            Mathf.Lerp(MovingSpeedMin, MovingSpeedMax, (Vector3.Angle(curMenuDir, newMenuDir) - AngleThresholdMin) / (AngleThresholdMax - AngleThresholdMin))).normalized;
            MoveInFrontOfPlayerWithDelay();
            bootUpScreenMenuView.SetRendererEnabled(true);
        }

        private void MoveInFrontOfPlayerWithDelay()
        {
            transform.position = VRSystem.instance.HmdManager.CameraHeadObj.transform.position + curMenuDir * distance;
            // Turns the image's forward axis back along the direction toward the head, with world
            // up keeping it upright.
            transform.LookAt(transform.position - curMenuDir, Vector3.up);
        }        

        private Vector3 GetHorizontalHMDForward()
        {
            Vector3 targetDir = VRSystem.instance.HmdManager.CameraHeadObj.transform.forward;
            // Flattening keeps the image level. The vector is left unnormalized because the caller
            // normalizes after lerping.
            targetDir.y = 0;
            return targetDir;
        }

        //AppManagersEnabledEventを受け取り、カメラマスク用カメラを削除する
        private void OnAppManagersEnabled<AppManagersEnabledEvent>(AppManagersEnabledEvent theEvent)
        {
            // Unsubscribes itself so the mask is removed only once; cameraObj stays null when the
            // mask was skipped in non-VR mobile mode.
            EventBus.StopListeningEvent<AppManagersEnabledEvent>(OnAppManagersEnabled);
            //カメラマスク用カメラを削除
            if (cameraObj != null)
            {
                Destroy(cameraObj);
            }
        }

        //CameraRigが生成後、呼ばれる処理
        private void OnCameraRigBuildEvent(CameraRigBuiltEvent theEvent)
        {
            Debug.Log("[BootUpScreenMenuController]: Receive CameraRig build event.");
            CreateCameraMask();
            // Update polls this flag to run the one-time setup on the next frame.
            isVRReady = true;
        }

        private void InitBootUpScreen()
        {
            // Fixed starting pose, replaced by the head-relative position once the follow step
            // begins after 0.5 s.
            transform.position = new Vector3(0, 1.7f, 1.8f);
            SetBootUpImageMaterial();

            //0.5秒. 毎10ミリ秒: UpdateFollowHmd
            //移動とプレイヤーの向きが少し遅れて、移動しているとき相手のプレイヤーにとってこのコンパネが揺れるように見える
            InvokeRepeating("UpdateFollowHmd", 0.5f, 0.01f);
        }

        //透過した待機画像を半透明に処理する為、カメラマスクを生成
        private void CreateCameraMask()
        {
            if (NoneVRPlayerUtils.IsNonVrMobileMode())
            {
                return;
            }

            cameraObj = new GameObject("TempCamera");

            Camera newCam = cameraObj.AddComponent<Camera>();
            newCam.clearFlags = CameraClearFlags.SolidColor;
            newCam.backgroundColor = Color.black;
            // A culling mask of 0 draws no objects, so the camera only clears to black. Depth 2
            // orders it after lower-depth cameras, and the None eye mask renders it without
            // targeting either eye.
            newCam.cullingMask = 0;
            newCam.depth = 2;
            newCam.stereoTargetEye = StereoTargetEyeMask.None;
        }

        public void SetBootUpImageMaterial()
        {
            // Always picks the non-intent material.
            bootUpScreenMenuView.LoadBootUpImageFromStreamingAssets(false);
        }
    }
}
