/*
 * Lets a non-VR user walk and turn a head transform with the keyboard and mouse every frame,
 * except while the 2D menu manager reports a menu open. Awake saves the camera's culling mask and
 * clear flags. OnEnable then blanks the camera to black and subscribes to the 2D menu events.
 * Opening a menu blanks the camera again, and closing one restores the saved settings. OnDisable
 * removes both subscriptions. Every head rotation is also copied onto the right controller object.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.UI;

namespace VRMeeting.NoneVR
{
    // 頭顱移動托拽工具
    public class NoneVRHeadMoveController : MonoBehaviour
    {
        [SerializeField]
        private Camera targetCamera;

        private const string MOUSE_X = "Mouse X";
        private const string MOUSE_Y = "Mouse Y";

        /// <summary>
        /// Reloaded from the transform at the start of each UpdateHeadRot, so they carry nothing
        /// between frames.
        /// </summary>
        private float angleX_head;
        private float angleY_head;
        private float angleZ_head;

        private int defaultCullingMask;
        /// <summary>
        /// Camera背景顏色預設值
        /// </summary>
        private CameraClearFlags defaultClearFlags = CameraClearFlags.Skybox;

        /// <summary>
        /// Runs before OnEnable blanks the camera, so the saved values are the camera's own
        /// settings that OnClose2DMenuEvent later restores.
        /// </summary>
        private void Awake()
        {
            if (targetCamera != null)
            {
                defaultCullingMask = targetCamera.cullingMask;
                defaultClearFlags = targetCamera.clearFlags;
            }
        }

        private void OnEnable()
        {
            // 把非同步版不需要的東西關掉
            if (targetCamera != null)
            {
                // A culling mask of 0 renders no layers, so the view is plain black until a
                // Close2DMenuEvent restores the saved settings.
                targetCamera.cullingMask = 0;
                targetCamera.clearFlags = CameraClearFlags.SolidColor;
                targetCamera.backgroundColor = Color.black;
            }

            EventBus.StartListeningEvent<Open2DMenuEvent>(OnOpen2DMenuEvent);
            EventBus.StartListeningEvent<Close2DMenuEvent>(OnClose2DMenuEvent);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<Open2DMenuEvent>(OnOpen2DMenuEvent);
            EventBus.StopListeningEvent<Close2DMenuEvent>(OnClose2DMenuEvent);
        }

        private void Update()
        {
            if (VRMeeting2DMenuManager.IsOpen) { return; }
            UpdateHeadPos();
            UpdateHeadRot();
        }

        private void UpdateHeadPos()
        {
            // The else-if chain applies only one key per frame, with priority W, S, A, D. Each
            // step is 0.1 units per frame, so speed follows frame rate.
            if (Input.GetKey(KeyCode.W))
            {
                transform.position += transform.transform.forward * 0.1f;
            }
            else if (Input.GetKey(KeyCode.S))
            {
                transform.position -= transform.transform.forward * 0.1f;
            }
            else if (Input.GetKey(KeyCode.A))
            {
                transform.position -= transform.transform.right * 0.1f;
            }
            else if (Input.GetKey(KeyCode.D))
            {
                transform.position += transform.transform.right * 0.1f;
            }
        }

        private void UpdateHeadRot()
        {
            angleX_head = transform.rotation.eulerAngles.x;
            angleY_head = transform.rotation.eulerAngles.y;
            angleZ_head = transform.rotation.eulerAngles.z;

            if (Input.GetKey(KeyCode.LeftAlt))//按住alt時，滑鼠或箭頭上下左右可以轉
            {
                float mouseX = Input.GetAxis(MOUSE_X);
                float mouseY = Input.GetAxis(MOUSE_Y);

                // GetKeyDown is true only on the press frame, so one arrow press adds a single
                // 3-unit step: 7.2 degrees of pitch or 15 degrees of yaw.
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    mouseX += 3;
                }
                else if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    mouseX -= 3;
                }
                if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    mouseY += 3;
                }
                else if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    mouseY -= 3;
                }

                // Example: mouseY 1 lowers pitch by 2.4 degrees, and mouseX 1 adds 5 degrees of
                // yaw.
                angleX_head -= mouseY * 2.4f;
                angleY_head += mouseX * 5;

                // Wraps yaw into (-180, 180]; for example, eulerAngles y 350 plus 5 gives 355,
                // which becomes -5.
                if (angleY_head <= -180)
                {
                    angleY_head += 360;
                }
                else if (angleY_head > 180)
                {
                    angleY_head -= 360;
                }

                transform.rotation = Quaternion.Euler(angleX_head, angleY_head, angleZ_head);
                // Keeps the right controller facing where the head faces.
                VRSystem.instance.RightControllerManager.ControllerObj.transform.rotation = transform.rotation;
            }
        }

        private void OnOpen2DMenuEvent(Open2DMenuEvent inEvent)
        {
            //隱藏BG讓操作介面不會有家在畫面上
            if (targetCamera != null)
            {
                // Background colour is left as OnEnable set it.
                targetCamera.cullingMask = 0;
                targetCamera.clearFlags = CameraClearFlags.SolidColor;
            }
        }

        private void OnClose2DMenuEvent(Close2DMenuEvent inEvent)
        {
            if (targetCamera != null)
            {
                targetCamera.cullingMask = defaultCullingMask;
                targetCamera.clearFlags = defaultClearFlags;
            }
        }
    }
}
