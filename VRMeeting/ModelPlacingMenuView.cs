/*
 * Each frame, points a parabola placement pointer from the chosen hand and moves a floating
 * loading board to where the pointer lands. The pointer starts from the tracked hand's ray object
 * when that hand is detected, otherwise from the controller. It is hidden while that hand's pose
 * detector reports the mic pose. ShowLoadingPlaceHolder creates or reuses the board, and
 * StartLoadingAnimation hands it off by dropping both references. Pause, Resume and ForceClose
 * switch the board, pointer and hub on or off, and isPaused stops Update. While enabled,
 * CheckAvatarOverlap is hooked into the pointer's validity check so spots next to other avatars
 * are refused.
 */
using VRMeeting;
using VRMeeting.Menu;
using CommonComponent;
using CommonComponent.HandTracking;
using UnityEngine;
// using VRMeeting.TransformPose;

public class ModelPlacingMenuView : MenuView
{
    /// <summary>
    /// Excluded from Unity serialization, so the Inspector cannot set it. It starts as the right
    /// hand and code must assign it otherwise. Update does not look up the pose detector again if
    /// this changes after the detector has been found.
    /// </summary>
    [System.NonSerialized]
    public CommonComponent.Hand handID = CommonComponent.Hand.RIGHT;

    /// <summary>
    /// Compared with the detector's current pose name on every frame.
    /// </summary>
    private const string micPose = "MicPose";

    private ParabolaPositionPointer pointer = null;

    private GameObject loadingBoardMenu = null;

    private ModelLoadingBoardMenuController modelLoadingBoardMenuController = null;

    private TransformPoseDetector handPoseDetector = null;

    private bool isPaused = false;

    public ParabolaPositionPointer Pointer { get { return pointer; } }
    public GameObject LoadingBoardMenu { get { return loadingBoardMenu; } }

    private void Awake()
    {
        pointer = this.gameObject.GetComponent<ParabolaPositionPointer>();
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so the overlap check is attached only while
        // enabled and never twice. Awake has already fetched pointer, because Awake runs before
        // OnEnable.
        pointer.postPositionValidCheckingHandler += CheckAvatarOverlap;
    }

    private void OnDisable()
    {
        pointer.postPositionValidCheckingHandler -= CheckAvatarOverlap;
    }

    void Update()
    {
        if (isPaused)
        {
            return;
        }

        // Looked up lazily and retried every frame while null, since the controller object may not
        // exist yet. Once found, it is kept.
        if(null == handPoseDetector)
        {
            if (CommonComponent.Hand.RIGHT == handID)
            {
                handPoseDetector = VRSystem.instance.RightControllerManager.ControllerObj == null ? null : VRSystem.instance.RightControllerManager.ControllerObj.GetComponent<TransformPoseDetector>();
            }
            else if (CommonComponent.Hand.LEFT == handID)
            {
                handPoseDetector = VRSystem.instance.LeftControllerManager.ControllerObj == null ? null : VRSystem.instance.LeftControllerManager.ControllerObj.GetComponent<TransformPoseDetector>();
            }
        }

        // Showing or hiding is applied again every frame, so the pointer comes back as soon as the
        // pose changes.
        if (null != handPoseDetector && handPoseDetector.GetCurrentPose() == micPose)
        {
            pointer.HidePointer();
        }
        else
        {
            pointer.ShowPointer();
        }

        // Falls back to this object's transform when there is neither a detected hand ray nor a
        // controller object.
        Transform origin = this.transform;
        GameObject controllerObj = GetControllerObject(handID);
        if (null != controllerObj)
        {
            origin = controllerObj.transform;
        }

        pointer.UpdateTransform(
            origin,
            VRSystem.instance.CameraRigRoot.transform.position.y);

        if (null != modelLoadingBoardMenuController)
        {
            // While the spot is invalid, the board follows the pointer's hint position instead of
            // the target, and its state is switched to match.
            Vector3 floorPosition = pointer.CanPlace ? pointer.TargetPosition : pointer.InvalidHintPosition;
            Vector3 newFloorPosition = new Vector3(floorPosition.x, floorPosition.y, floorPosition.z);
            modelLoadingBoardMenuController.SetFloorPosition(newFloorPosition);

            if (pointer.CanPlace)
            {
                modelLoadingBoardMenuController.SetValidPositionState();
            }
            else
            {
                modelLoadingBoardMenuController.SetInvalidPositionState();
            }
        }
    }

    /// <summary>
    /// Prefers the tracked hand's ray object over the controller when that hand is detected. Any
    /// other Hand value returns null.
    /// </summary>
    private GameObject GetControllerObject(CommonComponent.Hand handId)
    {
        GameObject controllerObj = null;
        if (CommonComponent.Hand.LEFT == handId)
        {
            if (HandTrackingSystem.instance.LeftHandManager.IsHandDetected)
            {
                controllerObj = HandTrackingSystem.instance.LeftHandManager.HandRayObj;
            }
            else
            {
                controllerObj = VRSystem.instance.LeftControllerManager.ControllerObj;
            }
        }
        else if (CommonComponent.Hand.RIGHT == handId)
        {
            if (HandTrackingSystem.instance.RightHandManager.IsHandDetected)
            {
                controllerObj = HandTrackingSystem.instance.RightHandManager.HandRayObj;
            }
            else
            {
                controllerObj = VRSystem.instance.RightControllerManager.ControllerObj;
            }
        }
        return controllerObj;
    }

    public void ShowLoadingPlaceHolder()
    {
        isPaused = false;

        // create the model loading menu
        if (null == loadingBoardMenu)
        {
            // The board and its controller are created only when none exists, so repeated calls
            // reuse one board until StartLoadingAnimation drops it.
            loadingBoardMenu = Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.TBDPrefabsCategory.modelLoadingMenuPrefab);

            modelLoadingBoardMenuController = loadingBoardMenu.GetComponent<ModelLoadingBoardMenuController>();
            modelLoadingBoardMenuController.SetFacingTarget(VRSystem.instance.HmdManager.CameraHeadObj.transform);

            MaintainSize maintainSizeM = loadingBoardMenu.AddComponent<MaintainSize>();
            maintainSizeM.fixedSize = 0.0025f;
            maintainSizeM.minSize = 0.9f;
            maintainSizeM.maxSize = 2.5f;
        }

        // Puts a reused board back into its still placeholder state.
        modelLoadingBoardMenuController.StopLoadingAnimation();

        if (!loadingBoardMenu.activeSelf)
        {
            loadingBoardMenu.SetActive(true);
        }
    }

    public void StartLoadingAnimation()
    {
        isPaused = false;
        modelLoadingBoardMenuController.StartLoadingAnimation();
        // Dropping both references leaves the animating board in the scene but unmanaged: Update
        // stops moving it, and the next ShowLoadingPlaceHolder builds a new one. Pause, Resume and
        // ForceClose dereference loadingBoardMenu, so they expect a ShowLoadingPlaceHolder call
        // after this.
        loadingBoardMenu = null;
        modelLoadingBoardMenuController = null;
    }

    public void Pause()
    {
        if (loadingBoardMenu.activeSelf)
        {
            loadingBoardMenu.SetActive(false);
        }
        pointer.HidePointer();
        pointer.HideHub();
        // Makes Update return early. Without it, the next Update would show the pointer again.
        isPaused = true;
    }

    public void Resume()
    {
        if (!loadingBoardMenu.activeSelf)
        {
            loadingBoardMenu.SetActive(true);
        }
        pointer.ShowPointer();
        pointer.ShowHub();
        isPaused = false;
    }

    public void ForceClose()
    {
        if (loadingBoardMenu.activeSelf)
        {
            loadingBoardMenu.SetActive(false);
        }
        pointer.HidePointer();
        pointer.HideHub();
        // Unlike Pause, leaves the flag clear, so Update keeps running while the component is
        // enabled.
        isPaused = false;
    }

    /// <summary>
    /// Starts from the pointer's own verdict and can only turn it to false. An avatar counts when
    /// it is within 1 unit vertically and its horizontal squared distance is under 0.36. Example:
    /// target (0,0,0) and avatar (0.5,0.3,0.2) give 0.25+0.04=0.29, so the spot is refused. An
    /// avatar at (0.6,0,0) gives exactly 0.36 and does not block.
    /// </summary>
    private bool CheckAvatarOverlap(ParabolaPositionPointer pointer)
    {
        bool ret = pointer.CanPlace;

        if (null != VRMeetingAvatarManager.instance)
        {
            foreach (var element in VRMeetingAvatarManager.instance.OtherPlayersAvatars)
            {
                Vector3 avatarPos = element.Value.avatarObj.transform.position;

                if (Mathf.Abs(pointer.TargetPosition.y - avatarPos.y) < 1.0f)
                {
                    Vector3 distance = pointer.TargetPosition - avatarPos;
                    distance.y = 0;
                    if (Vector3.SqrMagnitude(distance) < 0.36f)
                    {
                        ret = false;
                        break;
                    }
                }
            }
        }

        return ret;
    }
}
