/*
 * Runs one placing menu for one hand. Show stores the hand and file, shows the loading placeholder
 * and binds a place command to that hand's pinch, if hand tracking sees the hand, or else to its
 * trigger button. When the command fires and the pointer can place, the file is opened above the
 * pointer's target and the loading animation starts. The command is then unbound, and
 * EndPlaceModelEvent lets the manager destroy this menu. Pause, Resume and ForceClose raise the
 * enabled or disabled event and bind or unbind the command together with the view.
 */
using VRMeeting;
using VRMeeting.Menu;
using CommonComponent;
using CommonComponent.HandTracking;
using UnityEngine;
using VRMeeting.Commands;
using VRMeeting.Events;
using VRMeeting.Events.ModelPlacing;
using VRMeeting.Events.UI;

public class ModelPlacingMenuController : MenuController
{
    public bool IsPaused { get { return isPaused; } }

    /// <summary>
    /// Right hand until Show sets it; register and unregister both branch on it, so it must not
    /// change while a command is bound.
    /// </summary>
    private CommonComponent.Hand handID = CommonComponent.Hand.RIGHT;

    private ModelPlacingMenuView menuView = null;

    private PlaceModelCommand placeCommand = new PlaceModelCommand();

    // for prefab file
    private FileOpUiEvents.SingleFileData fileData = null;

    /// <summary>
    /// True while placeCommand counts as bound, whatever the input; it blocks a second registration
    /// and a second removal.
    /// </summary>
    private bool isGripCommandRegistered = false;

    /// <summary>
    /// The input kind chosen at register time, so unregister removes the command from the same
    /// input even if hand tracking has since lost or found the hand.
    /// </summary>
    private bool isPinchCommandRegistered = false;

    private bool isPaused = false;

    protected override void SetMenuView(MenuView view)
    {
        menuView = view as ModelPlacingMenuView;
        // The press handler is subscribed here, so placing works only after the base class has
        // supplied the view.
        placeCommand.OnPressDown += OnButtonPressDown;
    }

    protected override void CreateMenuModel()
    {
    }

    public void Show(CommonComponent.Hand handID, 
        FileOpUiEvents.SingleFileData fileData)
    {
        this.handID = handID;
        this.fileData = fileData;

        menuView.handID = handID;
        // menuView comes from SetMenuView, so Show must run after the view has been set.
        menuView.ShowLoadingPlaceHolder();
        RegisterPlaceCommand();

        EventBus.TriggerEvent<ModelPlacingMenuEnabledEvent>(new ModelPlacingMenuEnabledEvent(handID));
    }

    private void OnButtonPressDown(CommonComponent.Hand hand)
    {
        // A press while the pointer cannot place keeps the command bound, so the user can try
        // again.
        if (!menuView.Pointer.CanPlace)
        {
            return;
        }

        if (fileData != null)
        {
            // The model opens above the pointer's target by ModelLoadingBoardMenuView.MenuHeight;
            // for example, a target at y 0.8 with a height of 0.3 gives y 1.1.
            EventBus.TriggerEvent<Open3DModelFileEvent>(new Open3DModelFileEvent
                (fileData.name, 
                 fileData.underFolder,
                 fileData.blobData,
                 menuView.Pointer.TargetPosition + new Vector3(0, ModelLoadingBoardMenuView.MenuHeight, 0),
                 menuView.LoadingBoardMenu));

            menuView.StartLoadingAnimation();
        }

        // Without file data nothing opens, but the menu still ends and the manager destroys it.
        UnregisterPlaceCommand();
        EventBus.TriggerEvent<EndPlaceModelEvent>(new EndPlaceModelEvent(handID));
    }

    private void RegisterPlaceCommand()
    {
        if (!isGripCommandRegistered)
        {
            if (CommonComponent.Hand.LEFT == handID)
            {
                // Hand tracking wins: a detected hand binds to pinch, otherwise to the trigger of
                // a present controller. With neither, nothing is bound, yet the flag below still
                // marks the command as registered.
                isPinchCommandRegistered = HandTrackingSystem.instance.LeftHandManager.IsHandDetected;
                if (isPinchCommandRegistered)
                {
                    VRMeetingControllerHotKeyManager.instance.RegisterHandPinchCommand(placeCommand,
                        Command.TriggerHand.LeftOnly);
                }
                else if(VRSystem.instance.LeftControllerManager != null)
                {
                    VRMeetingControllerHotKeyManager.instance.RegisterTriggerButtonCommand(placeCommand,
                        Command.TriggerHand.LeftOnly);
                }
            }
            else if (CommonComponent.Hand.RIGHT == handID)
            {
                isPinchCommandRegistered = HandTrackingSystem.instance.RightHandManager.IsHandDetected;
                if (isPinchCommandRegistered)
                {
                    VRMeetingControllerHotKeyManager.instance.RegisterHandPinchCommand(placeCommand,
                        Command.TriggerHand.RightOnly);
                }
                else if (VRSystem.instance.RightControllerManager != null)
                {
                    VRMeetingControllerHotKeyManager.instance.RegisterTriggerButtonCommand(placeCommand,
                        Command.TriggerHand.RightOnly);
                }
            }

            isGripCommandRegistered = true;
        }
    }

    private void UnregisterPlaceCommand()
    {
        if (isGripCommandRegistered)
        {
            if (CommonComponent.Hand.LEFT == handID)
            {
                if (isPinchCommandRegistered)
                {
                    VRMeetingControllerHotKeyManager.instance.UnregisterHandPinchCommand(placeCommand,
                        Command.TriggerHand.LeftOnly);
                }
                else if (VRSystem.instance.LeftControllerManager != null)
                {
                    VRMeetingControllerHotKeyManager.instance.UnregisterTriggerButtonCommand(placeCommand,
                        Command.TriggerHand.LeftOnly);
                }
            }
            else if (CommonComponent.Hand.RIGHT == handID)
            {
                if (isPinchCommandRegistered)
                {
                    VRMeetingControllerHotKeyManager.instance.UnregisterHandPinchCommand(placeCommand,
                        Command.TriggerHand.RightOnly);
                }
                else if (VRSystem.instance.RightControllerManager != null)
                {
                    VRMeetingControllerHotKeyManager.instance.UnregisterTriggerButtonCommand(placeCommand,
                        Command.TriggerHand.RightOnly);
                }
            }

            isGripCommandRegistered = false;
        }
    }

    /// <summary>
    /// Pause raises the disabled event before unbinding, and Resume mirrors this. Resume decides
    /// between pinch and trigger again, so the input kind can change across a pause.
    /// </summary>
    public void Pause()
    {
        EventBus.TriggerEvent<ModelPlacingMenuDisabledEvent>(new ModelPlacingMenuDisabledEvent(handID));
        isPaused = true;
        UnregisterPlaceCommand();
        menuView.Pause();
    }

    public void Resume()
    {
        EventBus.TriggerEvent<ModelPlacingMenuEnabledEvent>(new ModelPlacingMenuEnabledEvent(handID));
        isPaused = false;
        RegisterPlaceCommand();
        menuView.Resume();
    }

    /// <summary>
    /// Clears the paused state and unbinds, but leaves destruction to ModelPlacingManager, which
    /// calls Close right after.
    /// </summary>
    public void ForceClose()
    {
        EventBus.TriggerEvent<ModelPlacingMenuDisabledEvent>(new ModelPlacingMenuDisabledEvent(handID));
        isPaused = false;
        UnregisterPlaceCommand();
        menuView.ForceClose();
    }
}
