/*
 * Drives the host code dialogs in a fixed order. The open button clears the cached code, opens the
 * in-room keyboard and the input dialog, and announces a pop-up, after which keyboard keys fill
 * the input field. Confirm caches the typed code, shows the overlay and raises a check event;
 * CheckHostCodeValidResult then either moves to the confirm dialog or shows the error and clears
 * the field. The final confirm raises the co-host assignment with the cached code; it and cancel
 * both clear inputHostCode, so each attempt starts empty.
 */
using CommonComponent;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.Multiplayer.HostControl;
using VRMeeting.Menu;

namespace VRMeeting.PDS.UI.Panel
{
    public class PDSPanelHostCodeDialogController : UnityEngine.MonoBehaviour
    {
        //Reference
        [UnityEngine.SerializeField]
        PDSPanelHostCodeDialogView dialogView;
        [UnityEngine.SerializeField]
        BaseKeyBoardSpawner keyboardSpawner;

        //Cache
        private string inputHostCode = "";

        public void Initialize()
        {
            dialogView.CloseInputCodeDialog();
            dialogView.CloseConfirmHostDialog();
            dialogView.ShowErrorMsg(false);
            dialogView.SetInputFieldFocus(false);
        }

        /// <summary>
        /// Called with the outcome of the check raised by OnConfirmHostCodeBtnClick; the overlay
        /// goes away on either result.
        /// </summary>
        public void CheckHostCodeValidResult(bool isValid)
        {
            dialogView.SetOverlayActive(false);
            if (isValid)
            {
                CloseKeyboard();
                dialogView.CloseInputCodeDialog();
                dialogView.OpenConfirmHostDialog();
            }
            else
            {
                dialogView.ShowErrorMsg(true);
                dialogView.SetInputText(string.Empty);
            }
        }


        public void OnOpenHostCodeDialogBtnClick()
        {
            inputHostCode = "";
            OpenInputCodeDialog();
            EventBus.TriggerEvent(new PDSHostControlOpenPopupDialogEvent());
        }

        public void OnConfirmHostCodeBtnClick()
        {
            inputHostCode = dialogView.HostCode;
            dialogView.SetOverlayActive(true);
            EventBus.TriggerEvent(new PDSHostControlCheckHostCodeEvent(inputHostCode));
        }

        public void OnCancelHostCodeBtnClick()
        {
            inputHostCode = "";
            CloseInputCodeDialog();
            EventBus.TriggerEvent(new PDSHostControlClosePopupDialogEvent());
        }

        public void OnConfirmBtnClick()
        {
            dialogView.CloseConfirmHostDialog();

            // The code sent is the one cached when the check was raised, not the field's current
            // text; it is cleared afterwards, so another assignment needs a new check.
            EventBus.TriggerEvent(new VRMeetingMultiplayerHostControlBeAssignedCoHostEvent(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, inputHostCode));
            inputHostCode = "";
        }

        public void OnInputClick()
        {
            if (!keyboardSpawner.IsKeyboardEnabled())
            {
                CreatOrOpenKeyboard();
            }
        }

        private void OpenInputCodeDialog()
        {
            CreatOrOpenKeyboard();
            dialogView.OpenInputCodeDialog();
            dialogView.ShowErrorMsg(false);
        }

        private void CloseInputCodeDialog()
        {
            CloseKeyboard();
            dialogView.CloseInputCodeDialog();
        }

        private void CreatOrOpenKeyboard()
        {
            // The close callback is added on every open and removed only by OnKeyboardClose.
            MultiKeyboardTransHandler.Reset();
            keyboardSpawner.CreateOrReOpenInRoomKeyboard(OnKeyPress, CurrentKeyboardPlace.Room);
            keyboardSpawner.AddOnCloseBtnClickedCallback(OnKeyboardClose);

            dialogView.SetInputText(string.Empty);
            dialogView.SetInputFieldFocus(true);
        }

        private void OnKeyPress(MultiLanguageKeyboardBaseController.KeyType type, string text)
        {

            // OUTPUT and CHAR both replace the whole field text with the keyboard's text and hide
            // any error; other key types are ignored.
            switch (type)
            {
                case MultiLanguageKeyboardBaseController.KeyType.OUTPUT:
                case MultiLanguageKeyboardBaseController.KeyType.CHAR:
                    dialogView.SetInputText(text);
                    dialogView.ShowErrorMsg(false);
                    break;
            }
        }

        private void OnKeyboardClose()
        {
            keyboardSpawner.RemoveOnCloseBtnClickedCallback(OnKeyboardClose);
            dialogView.SetInputFieldFocus(false);
        }

        private void CloseKeyboard()
        {
            keyboardSpawner.CloseInRoomKeyboard();
        }
    }
}
