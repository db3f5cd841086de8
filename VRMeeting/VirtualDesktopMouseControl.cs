/*
 * Turns a VR laser pointer aimed at a desktop surface into mouse input for either a local virtual
 * monitor, addressed by monitorId, or a remote desktop session, chosen by SetUseRemoteDesktop. A
 * trigger press claims a hand as the controlling hand and computes the letterbox margins. While
 * that hand's pointer stays on the surface, the hit's texture coordinate is mapped to a pixel, the
 * cursor is moved there, and the analog trigger value is turned into left-button down and up. Grip
 * gives the right button, and touchpad up and down scroll. After a click the cursor is frozen
 * briefly so the press does not drag, and Update lifts the freeze.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting;
using VRMeeting.Commands;
using RemoteDesktop = VRMeeting.RemoteDesktop;
using HandTracking = CommonComponent.HandTracking;

public class VirtualDesktopMouseControl : MonoBehaviour
{
    /// <summary>
    /// Monitor index passed to every local virtual desktop call; it is not used in remote mode.
    /// </summary>
    public int monitorId = default;
    /// <summary>
    /// isMouseLeftDown and isMouserRightDown record a button press that has not been released, so
    /// each up event is sent once. isMouseClicked tracks the trigger's hysteresis state.
    /// pauseMouseTracker and isEnableUpdateCursor together freeze the cursor after a click.
    /// </summary>
    private bool isMouseClicked = false, isSetControlHand = false, isEnableUpdateCursor = false, pauseMouseTracker = false,
        isMouseLeftDown = false, isMouserRightDown = false, isRegisteredScrollCommandForRightHand = false, isRegisteredScrollCommandForLeftHand = false;
    private Hand currentControlHand = Hand.RIGHT;
    /// <summary>
    /// mouseX and mouseY hold the last pixel sent as the cursor position, and -1 means none.
    /// raycastPosX and raycastPosY hold the pixel currently pointed at, which is updated even while
    /// the cursor is frozen.
    /// </summary>
    private int mouseX = -1, mouseY = -1, raycastPosX = 0, raycastPosY = 0;
    /// <summary>
    /// Seconds since the last click froze the cursor; reset by SendMouseClicked.
    /// </summary>
    private float mousePausedTimer = 0.0f;

    /// <summary>
    /// Longest time, in seconds, that the cursor stays frozen after a click before it follows the
    /// pointer again.
    /// </summary>
    [SerializeField]
    private float mouseClickedInterval = 0.5f;

    [SerializeField]
    private Collider targetCollider = null;
    /// <summary>
    /// uvOffset is the fraction of texture width (x) or height (y) taken up by each blank margin.
    /// It is 0 on the axis that has no margin.
    /// </summary>
    private Vector2 uvOffset = Vector2.zero, curPos = Vector2.zero;
    [SerializeField]
    private VirtualDesktopKeyboardControl virtualDesktopKeyBoardControl;
    /// <summary>
    /// One command pair per hand, so that each pair can be registered with its own hand filter.
    /// </summary>
    private ScrollBarScrollUpByControllerButtonCommand scrollBarScrollUpByRightHandControllerButtonCommand;
    private ScrollBarScrollDownByControllerButtonCommand scrollBarScrollDownByRightHandControllerButtonCommand;
    private ScrollBarScrollUpByControllerButtonCommand scrollBarScrollUpByLeftHandControllerButtonCommand;
    private ScrollBarScrollDownByControllerButtonCommand scrollBarScrollDownByLeftHandControllerButtonCommand;
    /// <summary>
    /// Its IsFocus decides whether the pointer leaving the surface keeps or releases the
    /// controlling hand.
    /// </summary>
    [SerializeField]
    private VRMeeting.PDS.UI.ContentWindow.PDSContentWindowVirtualDesktopMenuController stackObj = null;

    /// <summary>
    /// Only the aspect ratio of this size matters, because every use of it in CalculateUVOffset
    /// divides one of its components by the other.
    /// </summary>
    [SerializeField]
    private Vector2 referenceParentRect;
    private RaycastHit[] raycastHits;
    /// <summary>
    /// Set when the pointer leaves while the menu has focus, so the controlling hand is kept;
    /// cleared again by the next pointer-stay update.
    /// </summary>
    private bool KeepControlMouse = false;
    private bool isRemoteDesktop = false;
    /// <summary>
    /// Also passes the mode to the keyboard control, so keyboard and mouse drive the same target.
    /// The mode also decides which resolution CalculateUVOffset reads.
    /// </summary>
    public void SetUseRemoteDesktop(bool isRemoteDesktop)
    {
        Debug.Log($"[PDSVirtualDesktopMouseControl][SetUseRemoteDesktop] {isRemoteDesktop}");
        this.isRemoteDesktop = isRemoteDesktop;
        virtualDesktopKeyBoardControl.SetIsUseRemoteDesktop(this.isRemoteDesktop);
    }
    public void OnTriggerPressed(Hand hand, InputInfo inputInfo)
    {
        if (!enabled)
        {
            return;
        }
        // A press from a different hand, or the first press, takes over control. Buttons still
        // held on the old target are released first so none stays stuck. isMouseClicked starts
        // true, so a trigger that is already held does not click until it drops to 0.2 or below. A
        // repeat press from the current hand changes nothing.
        if (currentControlHand != hand || !isSetControlHand)
        {
            TriggerMouseLeftUp();
            TriggerMouseRightUp();
            currentControlHand = hand;
            isSetControlHand = true;
            isMouseClicked = true;
            isEnableUpdateCursor = true;
            pauseMouseTracker = false;
            CalculateUVOffset();
        }
    }
    /// <summary>
    /// Worked example: for referenceParentRect 1600x900 (ratio 1.78) and a 1280x1024 monitor (ratio
    /// 1.25), the parent is wider. The visible width is 1280*(900/1024)=1125, so
    /// uvOffset.x=(1600-1125)/1600/2≈0.148 on each side.
    /// </summary>
    public void CalculateUVOffset()
    {
        Debug.Log("[PDSVirtualDesktopMouseControl][CalculateUVOffset]");
        float referenceParentRectRatio = referenceParentRect.x / referenceParentRect.y;
        float virtualDesktopResolutionRatio = 0.0f;
        if (isRemoteDesktop)
        {
            virtualDesktopResolutionRatio = (float)RemoteDesktop.RemoteDesktopManager.instance.ScreenWidth / (float)RemoteDesktop.RemoteDesktopManager.instance.ScreenHeight;
        }
        else
        {
            virtualDesktopResolutionRatio = (float)PDSVirtualDesktopManager.instance.GetMonitorWidth(monitorId) / (float)PDSVirtualDesktopManager.instance.GetMonitorHeight(monitorId);
        }
        if (referenceParentRectRatio > virtualDesktopResolutionRatio) //計算左右多餘的位置
        {
            // The parent is wider than the desktop, so the desktop fills the full height and
            // leaves blank bars on the left and right.
            float virtualDesktopVisibleWidthOnReferenceParentRect = 0.0f;
            if (isRemoteDesktop)
            {
                virtualDesktopVisibleWidthOnReferenceParentRect = RemoteDesktop.RemoteDesktopManager.instance.ScreenWidth * (referenceParentRect.y / RemoteDesktop.RemoteDesktopManager.instance.ScreenHeight);
            }
            else
            {
                virtualDesktopVisibleWidthOnReferenceParentRect = PDSVirtualDesktopManager.instance.GetMonitorWidth(monitorId) * (referenceParentRect.y / PDSVirtualDesktopManager.instance.GetMonitorHeight(monitorId));
            }

            uvOffset = new Vector2((referenceParentRect.x - virtualDesktopVisibleWidthOnReferenceParentRect) / referenceParentRect.x / 2.0f, 0);
        }
        else if (referenceParentRectRatio < virtualDesktopResolutionRatio) //計算上下多餘的位置
        {
            // The parent is taller than the desktop, so the desktop fills the full width and
            // leaves blank bars above and below.
            float virtualDesktopVisibleHeightOnReferenceParentRect = 0.0f;
            if (isRemoteDesktop)
            {
                virtualDesktopVisibleHeightOnReferenceParentRect = RemoteDesktop.RemoteDesktopManager.instance.ScreenHeight * (referenceParentRect.x / RemoteDesktop.RemoteDesktopManager.instance.ScreenWidth);
            }
            else
            {
                virtualDesktopVisibleHeightOnReferenceParentRect = PDSVirtualDesktopManager.instance.GetMonitorHeight(monitorId) * (referenceParentRect.x / PDSVirtualDesktopManager.instance.GetMonitorWidth(monitorId));
            }
            uvOffset = new Vector2(0, (referenceParentRect.y - virtualDesktopVisibleHeightOnReferenceParentRect) / referenceParentRect.y / 2.0f);
        }
        else
        {
            // Reached only when the two ratios compare exactly equal as floats.
            uvOffset = Vector2.zero;
        }
    }
    public void OnTriggerPressDown(CommonComponent.Hand hand, CommonComponent.InputInfo inputInfo)
    {
        if (!enabled)
        {
            return;
        }
        // With hand tracking, trigger down and up map straight to the left button. With
        // controllers, left clicks come from the analog trigger value in CheckMouseBehavior
        // instead.
        if (currentControlHand == hand)
        {
            if (HandTracking.HandTrackingSystem.instance.IsDetectedHandTracking)
            {
                Debug.Log("PDSVirtualDesktopMouseControl::OnTriggerPressDown IsDetectedHandTracking");
                TriggerMouseLeftDown();
            }
        }
    }
    public void OnTriggerPresseUp(CommonComponent.Hand hand, CommonComponent.InputInfo inputInfo)
    {
        if (!enabled)
        {
            return;
        }
        if (currentControlHand == hand)
        {
            if (HandTracking.HandTrackingSystem.instance.IsDetectedHandTracking)
            {
                Debug.Log("PDSVirtualDesktopMouseControl::OnTriggerPressUp IsDetectedHandTracking");
                TriggerMouseLeftUp();
            }
        }
    }
    public void OnGripPressDown(CommonComponent.Hand hand, CommonComponent.InputInfo inputInfo)
    {
        if (!enabled)
        {
            return;
        }
        // Grip maps to the right button only when hand tracking is not detected.
        if (HandTracking.HandTrackingSystem.instance.IsDetectedHandTracking)
        {
            return;
        }
        if (currentControlHand == hand)
        {
            TriggerMouseRightDown();
        }
    }
    public void OnGripPresseUp(CommonComponent.Hand hand, CommonComponent.InputInfo inputInfo)
    {
        if (!enabled)
        {
            return;
        }
        if (HandTracking.HandTrackingSystem.instance.IsDetectedHandTracking)
        {
            return;
        }
        // The release also requires a claimed control hand. TriggerMouseRightUp sends nothing
        // anyway unless a right press is still recorded.
        if (currentControlHand == hand && isSetControlHand)
        {
            TriggerMouseRightUp();
        }
    }
    public void OnLaserPointerLeave(CommonComponent.Hand hand, CommonComponent.InputInfo inputInfo)
    {
        if (!enabled) return;
        // Scroll commands for the hand that left are always dropped, whichever branch follows.
        UnregisterScrollCommand(hand);

        // While the menu has focus, held buttons are released but the controlling hand is kept.
        // Otherwise, only the controlling hand leaving resets everything, and mouseX and mouseY go
        // back to -1 so the real-mouse check stops.
        if (stackObj.IsFocus)
        {
            KeepControlMouse = true;
            isMouseClicked = false;

            TriggerMouseLeftUp();
            TriggerMouseRightUp();
        }
        else
        {

            if (currentControlHand == hand)
            {
                KeepControlMouse = false;
                isMouseClicked = false;
                isSetControlHand = false;
                isEnableUpdateCursor = false;
                pauseMouseTracker = false;
                TriggerMouseLeftUp();
                TriggerMouseRightUp();
                mouseX = mouseY = -1;
            }
        }
    }
    public void OnLaserPointerEnter(Hand hand, InputInfo inputInfo)
    {
        if (!enabled) return;
        // Because currentControlHand starts as RIGHT, the right hand registers scroll commands
        // even before any trigger press. The scroll callbacks still require isSetControlHand
        // before they act.
        if (currentControlHand == hand)
        {
            RegisterScrollCommand(hand);
        }
    }
    public void OnLaserPointerStay(Hand hand, InputInfo inputInfo)
    {
        if (!enabled) return;
        if (!isSetControlHand || currentControlHand != hand)
        {
            return;
        }
        if (isSetControlHand && currentControlHand == hand)
        {
            // Remote mode throttles updates to at most one per 0.05 s of accumulated frame time,
            // which is about 20 per second. Local mode updates on every stay call.
            if (isRemoteDesktop)
            {
                mouseMoveTimer += Time.deltaTime;
                if (mouseMoveTimer >= 0.05f)
                {
                    KeepControlMouse = false;
                    UpdateWindowsCursor(inputInfo);
                    CheckMouseBehavior();
                    mouseMoveTimer = 0;
                }
            }
            else
            {
                KeepControlMouse = false;
                UpdateWindowsCursor(inputInfo);
                CheckMouseBehavior();
                mouseMoveTimer = 0;
            }
        }
    }
    /// <summary>
    /// Clearing isEnableUpdateCursor freezes the cursor, so the press and the later release happen
    /// at the same pixel while the laser wobbles. Update lifts the freeze.
    /// </summary>
    private void SendMouseClicked()
    {
        mousePausedTimer = 0;
        pauseMouseTracker = true;
        isEnableUpdateCursor = false;
        TriggerMouseLeftDown();
    }
    /// <summary>
    /// Detects the user moving the real mouse. The cursor position last set is compared with the
    /// actual one, using the sum of the percentages of monitor width and height. For example, on a
    /// 1920x1080 monitor a 96 px horizontal shift (5%) plus a 54 px vertical shift (5%) reaches 10
    /// and gives up control.
    /// </summary>
    private void CheckComputerMouseMove()
    {
        if (mouseX == -1 || mouseY == -1)
        {
            return;
        }
        Vector2 cursorPosition = PDSVirtualDesktopManager.instance.GetCursorPositionByMonitorId(monitorId);
        // A zero on either axis skips the check for this frame.
        if (cursorPosition.x == 0 || cursorPosition.y == 0)
        {
            return;
        }
        if ((Mathf.Abs(mouseX - cursorPosition.x) * 100 / (float)PDSVirtualDesktopManager.instance.GetMonitorWidth(monitorId) +
            Mathf.Abs(mouseY - cursorPosition.y) * 100 / (float)PDSVirtualDesktopManager.instance.GetMonitorHeight(monitorId)) >= 10.0f)
        {
            // The end state is that the hand is released, the cursor is no longer updated and
            // there is no freeze. A new trigger press is needed to take control again.
            Debug.Log("Detect computer mouse move!!!");
            pauseMouseTracker = false;
            isEnableUpdateCursor = true;
            isMouseClicked = false;
            isSetControlHand = false;
            isEnableUpdateCursor = false;
            pauseMouseTracker = false;
            TriggerMouseLeftUp();
            TriggerMouseRightUp();
            mouseX = mouseY = -1;
        }
    }
    /// <summary>
    /// Accumulates frame time for the remote-mode throttle in OnLaserPointerStay.
    /// </summary>
    private float mouseMoveTimer;
    /// <summary>
    /// UVs inside the margins are stretched to the range 0 to 1, and UVs outside them are clamped
    /// to 0 or 1. Example with uvOffset.x≈0.148: u=0.5 maps to (0.5-0.148)/(1-0.297)=0.5, and u=0.1
    /// maps to 0.
    /// </summary>
    private void UpdateWindowsCursor(InputInfo inputInfo)
    {
        if (KeepControlMouse && !isRemoteDesktop) return;
        RaycastHit raycastHit;

        if (currentControlHand == Hand.LEFT)
        {
            raycastHit = inputInfo.LeftControl.raycastHit.Value;
        }
        else
        {
            raycastHit = inputInfo.RightControl.raycastHit.Value;
        }

        float convertUvX = 0.0f, convertUvY = 0.0f;
        if (raycastHit.textureCoord.x >= uvOffset.x && raycastHit.textureCoord.x <= (1.0f - uvOffset.x))
        {
            convertUvX = (raycastHit.textureCoord.x - uvOffset.x) / (1.0f - 2.0f * uvOffset.x);
        }
        else if (raycastHit.textureCoord.x < uvOffset.x)
        {
            convertUvX = 0.0f;
        }
        else if (raycastHit.textureCoord.x > (1.0f - uvOffset.x))
        {
            convertUvX = 1.0f;
        }

        if (raycastHit.textureCoord.y >= uvOffset.y && raycastHit.textureCoord.y <= (1.0f - uvOffset.y))
        {
            convertUvY = (raycastHit.textureCoord.y - uvOffset.y) / (1.0f - 2.0f * uvOffset.y);
        }
        else if (raycastHit.textureCoord.y < uvOffset.y)
        {
            convertUvY = 0.0f;
        }
        else if (raycastHit.textureCoord.y > (1.0f - uvOffset.y))
        {
            convertUvY = 1.0f;
        }

        // The Y value is flipped because texture v grows upward while pixel rows grow downward.
        // For example, with 1080 rows and v=0.25, the row is FloorToInt(1080*0.75)=810.
        if (isRemoteDesktop)
        {
            raycastPosX = Mathf.FloorToInt(RemoteDesktop.RemoteDesktopManager.instance.ScreenWidth * convertUvX);
            raycastPosY = Mathf.FloorToInt(RemoteDesktop.RemoteDesktopManager.instance.ScreenHeight * (1.0f - convertUvY));
        }
        else
        {
            raycastPosX = Mathf.FloorToInt(PDSVirtualDesktopManager.instance.GetMonitorWidth(monitorId) * convertUvX);
            raycastPosY = Mathf.FloorToInt(PDSVirtualDesktopManager.instance.GetMonitorHeight(monitorId) * (1.0f - convertUvY));
        }
        // Only an unfrozen cursor is moved. Remote mode receives the position scaled back to 0 to
        // 1 by screen size, while local mode receives pixels.
        if (isEnableUpdateCursor)
        {
            mouseX = raycastPosX;
            mouseY = raycastPosY;

            if (isRemoteDesktop)
            {
                RemoteDesktop.RemoteDesktopManager.instance.SetMousePos(mouseX / (float)RemoteDesktop.RemoteDesktopManager.instance.ScreenWidth, mouseY / (float)RemoteDesktop.RemoteDesktopManager.instance.ScreenHeight);
            }
            else
            {
                PDSVirtualDesktopManager.instance.SetCursorPositionByMonitorId(monitorId, mouseX, mouseY);
            }
        }
    }
    private void TriggerMouseLeftDown()
    {
        // Down always records the press. The matching Up sends only when a press is recorded, so
        // the extra Up calls made during takeover, leave and reset send nothing.
        isMouseLeftDown = true;
        if (!isRemoteDesktop)
        {
            PDSVirtualDesktopManager.instance.SetMouseLeftDownByMonitorId(monitorId, mouseX, mouseY);
        }
        else
        {
            RemoteDesktop.RemoteDesktopManager.instance.MouseAction("Left", "Down", mouseX / (float)RemoteDesktop.RemoteDesktopManager.instance.ScreenWidth, mouseY / (float)RemoteDesktop.RemoteDesktopManager.instance.ScreenHeight);
        }
    }
    private void TriggerMouseLeftUp()
    {
        if (isMouseLeftDown)
        {
            if (!isRemoteDesktop)
            {
                PDSVirtualDesktopManager.instance.SetMouseLeftUpByMonitorId(monitorId, mouseX, mouseY);
            }
            else
            {
                RemoteDesktop.RemoteDesktopManager.instance.MouseAction("Left", "Up", mouseX / (float)RemoteDesktop.RemoteDesktopManager.instance.ScreenWidth, mouseY / (float)RemoteDesktop.RemoteDesktopManager.instance.ScreenHeight);
            }
            isMouseLeftDown = false;
        }
    }
    private void TriggerMouseRightDown()
    {
        isMouserRightDown = true;
        if (!isRemoteDesktop)
        {
            PDSVirtualDesktopManager.instance.SetMouseRightDownByMonitorId(monitorId, mouseX, mouseY);
        }
        else
        {
            RemoteDesktop.RemoteDesktopManager.instance.MouseAction("Right", "Down", mouseX / (float)RemoteDesktop.RemoteDesktopManager.instance.ScreenWidth, mouseY / (float)RemoteDesktop.RemoteDesktopManager.instance.ScreenHeight);
        }
    }
    private void TriggerMouseRightUp()
    {
        if (isMouserRightDown)
        {
            if (!isRemoteDesktop)
            {
                PDSVirtualDesktopManager.instance.SetMouseRightUpByMonitorId(monitorId, mouseX, mouseY);
            }
            else
            {
                RemoteDesktop.RemoteDesktopManager.instance.MouseAction("Right", "Up", mouseX / (float)RemoteDesktop.RemoteDesktopManager.instance.ScreenWidth, mouseY / (float)RemoteDesktop.RemoteDesktopManager.instance.ScreenHeight);
            }
            isMouserRightDown = false;
        }
    }
    private void TriggerMouseScrollUp()
    {
        // In local mode the wheel event is sent at the current cursor pixel. In remote mode fixed
        // arguments 0 and 10 (-10 for down) are sent instead of the position.
        if (isSetControlHand)
        {
            if (!isRemoteDesktop)
            {
                PDSVirtualDesktopManager.instance.SetMouseWheelUpByMonitorId(monitorId, mouseX, mouseY);
            }
            else
            {
                RemoteDesktop.RemoteDesktopManager.instance.MouseAction("Middle", "Scroll", 0, 10);
            }
        }
    }
    private void TriggerMouseScrollDown()
    {
        if (isSetControlHand)
        {
            if (!isRemoteDesktop)
            {
                PDSVirtualDesktopManager.instance.SetMouseWheelDownByMonitorId(monitorId, mouseX, mouseY);
            }
            else
            {
                RemoteDesktop.RemoteDesktopManager.instance.MouseAction("Middle", "Scroll", 0, -10);
            }
        }
    }
    /// <summary>
    /// Each hand's pair is registered at most once, guarded by its flag. UnregisterScrollCommand
    /// mirrors this, so repeated enter and leave events stay balanced.
    /// </summary>
    private void RegisterScrollCommand(Hand inHand)
    {
        if (Hand.RIGHT == inHand)
        {
            if (!isRegisteredScrollCommandForRightHand)
            {
                VRMeetingControllerHotKeyManager.instance.RegisterTouchPad2WayUpButtonCommand(scrollBarScrollUpByRightHandControllerButtonCommand, Command.TriggerHand.RightOnly);
                VRMeetingControllerHotKeyManager.instance.RegisterTouchPad2WayDownButtonCommand(scrollBarScrollDownByRightHandControllerButtonCommand, Command.TriggerHand.RightOnly);
                isRegisteredScrollCommandForRightHand = true;
            }
        }
        else if (Hand.LEFT == inHand)
        {
            if (!isRegisteredScrollCommandForLeftHand)
            {
                VRMeetingControllerHotKeyManager.instance.RegisterTouchPad2WayUpButtonCommand(scrollBarScrollUpByLeftHandControllerButtonCommand, Command.TriggerHand.LeftOnly);
                VRMeetingControllerHotKeyManager.instance.RegisterTouchPad2WayDownButtonCommand(scrollBarScrollDownByLeftHandControllerButtonCommand, Command.TriggerHand.LeftOnly);
                isRegisteredScrollCommandForLeftHand = true;
            }
        }
        else
        {
            Debug.LogError("[PDSVirtualDesktopMouseControl][RegisterScrollCommand] Unknown hand : " + inHand);
        }
    }
    private void UnregisterScrollCommand(Hand inHand)
    {
        if (Hand.RIGHT == inHand)
        {
            if (isRegisteredScrollCommandForRightHand)
            {
                VRMeetingControllerHotKeyManager.instance.UnregisterTouchPad2WayUpButtonCommand(scrollBarScrollUpByRightHandControllerButtonCommand, Command.TriggerHand.RightOnly);
                VRMeetingControllerHotKeyManager.instance.UnregisterTouchPad2WayDownButtonCommand(scrollBarScrollDownByRightHandControllerButtonCommand, Command.TriggerHand.RightOnly);
                isRegisteredScrollCommandForRightHand = false;
            }
        }
        else if (Hand.LEFT == inHand)
        {
            if (isRegisteredScrollCommandForLeftHand)
            {
                VRMeetingControllerHotKeyManager.instance.UnregisterTouchPad2WayUpButtonCommand(scrollBarScrollUpByLeftHandControllerButtonCommand, Command.TriggerHand.LeftOnly);
                VRMeetingControllerHotKeyManager.instance.UnregisterTouchPad2WayDownButtonCommand(scrollBarScrollDownByLeftHandControllerButtonCommand, Command.TriggerHand.LeftOnly);
                isRegisteredScrollCommandForLeftHand = false;
            }
        }
        else
        {
            Debug.LogError("[PDSVirtualDesktopMouseControl][RegisterScrollCommand] Unknown hand : " + inHand);
        }
    }
    /// <summary>
    /// The commands are created and hooked here. Each callback checks the controlling hand again,
    /// so a command that fires for a hand which is no longer in control does nothing.
    /// </summary>
    private void Awake()
    {
        raycastHits = new RaycastHit[5];
        scrollBarScrollUpByRightHandControllerButtonCommand = new ScrollBarScrollUpByControllerButtonCommand();
        scrollBarScrollDownByRightHandControllerButtonCommand = new ScrollBarScrollDownByControllerButtonCommand();
        scrollBarScrollUpByRightHandControllerButtonCommand.Callback += RightHandScrollUp;
        scrollBarScrollDownByRightHandControllerButtonCommand.Callback += RightHandScrollDown;
        scrollBarScrollUpByLeftHandControllerButtonCommand = new ScrollBarScrollUpByControllerButtonCommand();
        scrollBarScrollDownByLeftHandControllerButtonCommand = new ScrollBarScrollDownByControllerButtonCommand();
        scrollBarScrollUpByLeftHandControllerButtonCommand.Callback += LeftHandScrollUp;
        scrollBarScrollDownByLeftHandControllerButtonCommand.Callback += LeftHandScrollDown;
    }
    void RightHandScrollUp()
    {
        if (isSetControlHand && currentControlHand == Hand.RIGHT)
        {
            TriggerMouseScrollUp();
        }
    }
    void RightHandScrollDown()
    {
        if (isSetControlHand && currentControlHand == Hand.RIGHT)
        {
            TriggerMouseScrollDown();
        }
    }
    void LeftHandScrollUp()
    {
        if (isSetControlHand && currentControlHand == Hand.LEFT)
        {
            TriggerMouseScrollUp();
        }
    }
    void LeftHandScrollDown()
    {
        if (isSetControlHand && currentControlHand == Hand.LEFT)
        {
            TriggerMouseScrollDown();
        }
    }
    /// <summary>
    /// Uses hysteresis: a press is sent at a trigger value of 0.3 or more and a release at 0.2 or
    /// less. Values in between keep the current state, so a trigger resting at 0.25 neither repeats
    /// clicks nor releases.
    /// </summary>
    private void CheckMouseBehavior()
    {
        if (isSetControlHand)
        {
            if (CommonComponent.VRSystem.instance.Input.GetTriggerValue(currentControlHand) >= 0.3f && !isMouseClicked)
            {
                isMouseClicked = true;
                SendMouseClicked();
            }
            if (CommonComponent.VRSystem.instance.Input.GetTriggerValue(currentControlHand) <= 0.2f && isMouseClicked)
            {
                isMouseClicked = false;
                TriggerMouseLeftUp();
            }
        }
    }

    private void OnDestroy()
    {
        // Unregistering comes before the fields are nulled below, because UnregisterScrollCommand
        // passes those same command objects to the hotkey manager.
        UnregisterScrollCommand(Hand.RIGHT);
        UnregisterScrollCommand(Hand.LEFT);

        //移除註冊事件
        if (scrollBarScrollUpByRightHandControllerButtonCommand != null)
        {
            scrollBarScrollUpByRightHandControllerButtonCommand.Callback -= RightHandScrollUp;
            scrollBarScrollUpByRightHandControllerButtonCommand = null;
        }
        if (scrollBarScrollDownByRightHandControllerButtonCommand != null)
        {
            scrollBarScrollDownByRightHandControllerButtonCommand.Callback -= RightHandScrollDown;
            scrollBarScrollDownByRightHandControllerButtonCommand = null;
        }
        if (scrollBarScrollUpByLeftHandControllerButtonCommand != null)
        {
            scrollBarScrollUpByLeftHandControllerButtonCommand.Callback -= LeftHandScrollUp;
            scrollBarScrollUpByLeftHandControllerButtonCommand = null;
        }
        if (scrollBarScrollDownByLeftHandControllerButtonCommand != null)
        {
            scrollBarScrollDownByLeftHandControllerButtonCommand.Callback -= LeftHandScrollDown;
            scrollBarScrollDownByLeftHandControllerButtonCommand = null;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (!this.enabled) return;

        // Remote mode re-enables cursor updates every frame, so a click there freezes the cursor
        // for at most one frame.
        if (isRemoteDesktop)
        {
            isEnableUpdateCursor = true;
        }
        else
        {
            if (isSetControlHand)
            {
                CheckComputerMouseMove();
            }
            // The freeze ends early if the real cursor is 10 or more percentage points away from
            // the pointed pixel, by the same metric as CheckComputerMouseMove. Otherwise it ends
            // after mouseClickedInterval, after which a held trigger drags.
            if (pauseMouseTracker)
            {
                curPos = PDSVirtualDesktopManager.instance.GetCursorPositionByMonitorId(monitorId);
                if (Mathf.Abs(raycastPosX - curPos.x) * 100.0f / (float)PDSVirtualDesktopManager.instance.GetMonitorWidth(monitorId) + Mathf.Abs(raycastPosY - curPos.y) * 100.0f / (float)PDSVirtualDesktopManager.instance.GetMonitorHeight(monitorId) >= 10.0f)
                {
                    pauseMouseTracker = false;
                    isEnableUpdateCursor = true;
                    mousePausedTimer = 0.0f;
                    return;
                }
                mousePausedTimer += Time.deltaTime;
                if (mousePausedTimer >= mouseClickedInterval)
                {
                    pauseMouseTracker = false;
                    isEnableUpdateCursor = true;
                }
            }
        }
    }
}
