/*
 * Opens the in-room keyboard for the virtual desktop and turns its key events into input on either
 * a remote desktop or the local machine. A button click resets the keyboard state, opens the
 * keyboard as non-private and focuses the desktop menu. The focus callback is registered only
 * once, and the keyboard closes when focus is lost. SetIsUseRemoteDesktop decides whether keys go
 * to RemoteDesktopManager as named actions or are injected locally as virtual key codes.
 */
using VRMeeting;
using VRMeeting.Menu;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.NORVATEC.UI.ContentWindow;
using CommonComponent;
using uDesktopDuplication;
using WindowsInput.Native;
using UnityEngine;
using VRMeeting.RemoteDesktop;

public class VirtualDesktopKeyboardControl : MonoBehaviour
{
    [SerializeField]
    private InteractButton keyboardBtn;
    [SerializeField]
    private BaseKeyBoardSpawner keyboardSpawner;
    [SerializeField]
    private NORVATECContentWindowVirtualDesktopMenuController virtualDesktopMenuController;
    /// <summary>
    /// Guards against registering OnFocusCallback again each time the keyboard is reopened.
    /// </summary>
    private bool isRegisterCallback = false;
    private bool isUseRemoteDesktop = false;

    public void SetIsUseRemoteDesktop(bool isUseRemoteDesktop)
    {
        Debug.Log(string.Format("[VirtualDesktopKeyboardControl::SetIsUseRemoteDesktop] {0}", isUseRemoteDesktop));
        this.isUseRemoteDesktop = isUseRemoteDesktop;
    }

    private void OnDestroy()
    {
        // Closes the keyboard with this component so it does not stay open after the desktop view
        // goes away.
        keyboardSpawner.CloseInRoomKeyboard();
    }

    public void DisableKeyboardBtn()
    {
        keyboardSpawner.CloseInRoomKeyboard();
        keyboardBtn.SetBtnEnable(false);
    }

    public void OnKeyBoardBtnClicked()
    {
        Debug.Log("[VirtualDesktopKeyboardControl::OnKeyboardBtnClicked]");
        CreatOrOpenKeyboard();
        virtualDesktopMenuController.OnBtnClickToMakeFocus();
    }

    private void CreatOrOpenKeyboard()
    {
        // Keyboard state is reset and privacy turned off before the keyboard is opened, so it
        // starts without earlier input.
        MultiKeyboardTransHandler.Reset();
        ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetPrivate(false);
        keyboardSpawner.CreateOrReOpenInRoomKeyboard(OnKeyPress, CurrentKeyboardPlace.VirtualDesktop);

        if (!isRegisterCallback)
        {
            virtualDesktopMenuController.RegisterSetFocusCallback(OnFocusCallback);
            isRegisterCallback = true;
        }
    }

    private void OnFocusCallback(bool isFocus)
    {
        // Only a keyboard that is open is closed when focus leaves the desktop menu; gaining focus
        // leaves it as it is.
        if (keyboardSpawner.IsKeyboardEnabled() && !isFocus)
        {
            keyboardSpawner.CloseInRoomKeyboard();
        }
    }

    public void ClearInputString()
    {
        if (keyboardSpawner.IsCurrentKeyboardUsed())
        {
            ManagerComponent<MultiLanguageKeyboardManager>.Instance.ClearInputString();
        }
    }

    private void OnKeyPress(MultiLanguageKeyboardBaseController.KeyType type, string text)
    {
        // The same key types map to RemoteDesktopManager action names in remote mode and to local
        // VirtualKeyCode presses otherwise; key types not listed are ignored in both modes.
        if(isUseRemoteDesktop)
        {
            if( type == MultiLanguageKeyboardBaseController.KeyType.OUTPUT)
            {
                // Output text is sent as one string, then the keyboard's input string is cleared
                // if the keyboard is in use.
                RemoteDesktopManager.instance.TypeStringAction(text);
                ClearInputString();
            }
            else if (type == MultiLanguageKeyboardBaseController.KeyType.DELETE)
            {
                RemoteDesktopManager.instance.KeyboardAction("backspace", "click");
            }
            else if (type == MultiLanguageKeyboardBaseController.KeyType.ENTER)
            {
                RemoteDesktopManager.instance.KeyboardAction("enter", "click");
            }
            else if (type == MultiLanguageKeyboardBaseController.KeyType.LEFTARROW)
            {
                RemoteDesktopManager.instance.KeyboardAction("left", "click");
            }
            else if (type == MultiLanguageKeyboardBaseController.KeyType.RIGHTARROW)
            {
                RemoteDesktopManager.instance.KeyboardAction("right", "click");
            }
            else if (type == MultiLanguageKeyboardBaseController.KeyType.ESC)
            {
                RemoteDesktopManager.instance.KeyboardAction("escape", "click");
            }
        }
        else
        {
            if (type == MultiLanguageKeyboardBaseController.KeyType.DELETE)
            {
                Utility.VirtualKeyboardInputPress(VirtualKeyCode.BACK);
            }
            else if (type == MultiLanguageKeyboardBaseController.KeyType.OUTPUT)
            {
                Utility.VirtualKeyboardInputChar(text);;
                ClearInputString();
            }
            else if (type == MultiLanguageKeyboardBaseController.KeyType.ENTER)
            {
                Utility.VirtualKeyboardInputPress(VirtualKeyCode.RETURN);
            }
            else if (type == MultiLanguageKeyboardBaseController.KeyType.LEFTARROW)
            {
                Utility.VirtualKeyboardInputPress(VirtualKeyCode.LEFT);
            }
            else if (type == MultiLanguageKeyboardBaseController.KeyType.RIGHTARROW)
            {
                Utility.VirtualKeyboardInputPress(VirtualKeyCode.RIGHT);
            }
            else if (type == MultiLanguageKeyboardBaseController.KeyType.ESC)
            {
                Utility.VirtualKeyboardInputPress(VirtualKeyCode.ESCAPE);
            }
        }
    }
}
