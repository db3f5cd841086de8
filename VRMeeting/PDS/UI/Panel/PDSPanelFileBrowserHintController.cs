/*
 * Runs a dismissable hint beside the file browser whose text depends on whether the current file
 * room is personal. The text is set each time the object is enabled. It is set again when a
 * language setting change arrives, which is heard only while the object is enabled. Clicking the
 * text opens a web page window next to the parent window and then takes the same close path as the
 * close button: the closed flag is saved to the server, and the hint hides once the save answers.
 */
using UnityEngine;
using TMPro;

using VRMeeting.Events;
using VRMeeting.Events.UI;
//using VRMeeting.Events.Localization;
using VRMeeting.Events.PDS;
using VRMeeting.Events.PDS.UI;
using VRMeeting.Events.PDS.UI.ContentWindow;
using CommonComponent;

using SmartLocalization;

namespace VRMeeting.PDS.UI.Panel
{
	public class PDSPanelFileBrowserHintController : MonoBehaviour
	{
        [SerializeField]
        private Transform parentWinTrans;
        [SerializeField]
		private TextMeshProUGUI hintText;


        private void OnEnable()
		{
            SetupL10n();
            EventBus.StartListeningEvent<VRMeeting.Events.PDS.PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
        }

		private void OnDisable()
		{
            EventBus.StopListeningEvent<VRMeeting.Events.PDS.PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
        }

		public void Show(bool inShow)
		{
			Debug.Log("[PDSPanelFileBrowserHintController][Show] show : " + inShow);
			// SetActive is called only on a real change, so repeated calls with the same value do
			// not run OnEnable or OnDisable again.
			if (inShow != gameObject.activeSelf)
			{
				gameObject.SetActive(inShow);
			}
		}

		public void OnHintTextClick()
		{
			Debug.Log("[PDSPanelFileBrowserHintController][OnHintTextClick]");

            // 產生一個網頁開啟 Window 並顯示在 FileBrowser 的右側
            Vector3 pos = parentWinTrans.position + parentWinTrans.forward * (-0.1f);
            Quaternion rot = parentWinTrans.rotation;
            // The window goes 0.1 units against the parent's forward direction, with the parent's
            // rotation, for the right hand.
            EventBus.TriggerEvent(new PDSCreateWebPageWindowAtFixedPointEvent(Hand.RIGHT, null, pos, rot, false, null, null));

            // 關閉提示視窗
            OnCloseHintBtnClick();
        }

        public void OnCloseHintBtnClick()
        {
            Debug.Log("[PDSPanelFileBrowserHintController][OnCloseHintBtnClick]");

            // 關閉提示視窗並保存狀態 (已關閉過如果非本次執行期間不再顯示)
            VRMeetingDataManager.instance.PersonalSavedData.TotalData.ClosedUploadFileHint = true;
            // The hint hides only in the save callback, whatever inOk is, so it stays visible
            // until the server answers.
            VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer(OnSavePersonalDataComplete);
        }

        private void OnSavePersonalDataComplete(bool inOk)
        {
            Debug.Log("[PDSPanelFileBrowserHintController][OnSavePersonalDataComplete] inOk : " + inOk);
            Show(false);
        }

        private void SetupL10n()
        {
            string l10nKey = "";
            if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonal)
                l10nKey = "STRING_FileBrowser_LoFi_FileManagement_Hint";
            else
                l10nKey = "STRING_FileBrowser_Sync_FileManagement_Hint";

            var translation = LanguageManager.Instance.GetTextValue(l10nKey);
            // A missing translation shows the key itself rather than an empty label.
            hintText.text = string.IsNullOrEmpty(translation) ? l10nKey : translation;
        }

        private void OnPDSSettingsChangedEvent(PDSSettingsChangedEvent inEvent)
        {
            if (null != inEvent && SettingsItemId.Language == inEvent.settingItemId)
            {
                Debug.Log("[PDSPanelFileBrowserHintController][OnPDSSettingsChangedEvent] Language changed to lang : " + (string)inEvent.newSettingValue);
                SetupL10n();
            }
        }
    }
}
