/*
 * Switches a CanvasScaler's reference resolution between a landscape size and a portrait size so
 * it follows the viewer UI orientation. Start applies the orientation that
 * VRMeeting2DMenuManager.UiOrientation holds at that moment. After that, each
 * ViewerModeUiOrientationChangeEvent from the event bus applies it again, and the subscription
 * exists only while the component is enabled. Awake changes nothing; it only reports a scaler that
 * was set up differently from the portrait default.
 */
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Events.ViewerMode;

namespace VRMeeting.NoneVR.UICanvas
{
    public class MobileCanvasScaleController : MonoBehaviour
    {
        [SerializeField]
        private CanvasScaler canvasScaler;
        [SerializeField]
        private Vector2 landscapeRefResolution = new Vector2(640, 360);
        [SerializeField]
        private Vector2 portraitRefResolution = new Vector2(360, 640);

        private void Awake()
        {
            // Logs an error when a scaler in MatchWidthOrHeight mode was authored with a reference
            // resolution other than the portrait one.
            if (canvasScaler != null && canvasScaler.screenMatchMode == CanvasScaler.ScreenMatchMode.MatchWidthOrHeight
                && canvasScaler.referenceResolution != portraitRefResolution)
            {
                Debug.LogError($"[MobileCanvasScaleController] Detect un-expected resolution, name:{this.gameObject.name}");
            }
        }

        private void OnEnable()
        {
            CommonComponent.EventBus.StartListeningEvent<ViewerModeUiOrientationChangeEvent>(OnViewerModeUiOrientationChangeEvent);
        }
        private void OnDisable()
        {
            CommonComponent.EventBus.StopListeningEvent<ViewerModeUiOrientationChangeEvent>(OnViewerModeUiOrientationChangeEvent);
        }
        private void Start()
        {
            if (canvasScaler == null)
            {
                return;
            }
            // Every value other than LANDSCAPE selects the portrait resolution, and the event
            // handler below uses the same rule.
            canvasScaler.referenceResolution = ((ViewerModeUiOrientation)VRMeeting2DMenuManager.UiOrientation == ViewerModeUiOrientation.LANDSCAPE) ? landscapeRefResolution : portraitRefResolution;
        }
        private void OnViewerModeUiOrientationChangeEvent(ViewerModeUiOrientationChangeEvent theEvent)
        {
            if (canvasScaler == null)
            {
                return;
            }
            canvasScaler.referenceResolution = (theEvent.uiOrientation == ViewerModeUiOrientation.LANDSCAPE) ? landscapeRefResolution : portraitRefResolution;
        }
    }
}
