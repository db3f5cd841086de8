/*
 * Keeps the name label of a laser pen cursor turned toward a view camera. The room controller
 * places the cursor and supplies the name, the alpha and the camera. FaceViewCamera runs at once
 * when the camera is set, and again in each LateUpdate, after the controller has moved its camera
 * in Update.
 */
using TMPro;
using UnityEngine;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// Another user's laser pen cursor on the big screen as the 2D viewer sees it: shows the user's name, which turns
    /// to the viewer's camera and fades with the viewer's hint texts.
    /// </summary>
    public class MirrorCursorController : MonoBehaviour
    {
        [SerializeField]
        private TextMeshPro userNameText;

        private GameObject viewCamera;

        public void SetUserName(string userName)
        {
            if (userNameText != null)
            {
                userNameText.text = userName;
            }
        }

        public void SetUserNameAlpha(float alpha)
        {
            if (userNameText != null)
            {
                userNameText.alpha = alpha;
            }
        }

        public void SetViewCamera(GameObject cameraObj)
        {
            viewCamera = cameraObj;
            FaceViewCamera();
        }

        private void LateUpdate()
        {
            FaceViewCamera();
        }

        private void FaceViewCamera()
        {
            if (viewCamera == null || userNameText == null)
            {
                return;
            }
            Transform label = userNameText.transform;
            // The label's forward axis points from the camera to the label, the same way the
            // camera looks, so the text faces it without being mirrored.
            label.rotation = Quaternion.LookRotation(label.position - viewCamera.transform.position);
        }
    }
}
