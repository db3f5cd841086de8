/*
 * Holds the file rows for one category of the file browser. Rows are handed in through
 * AssignSingleFile, placed under the scroll content root and tracked in a list, and ClearFiles
 * destroys them. The caller then sizes the content with ReCalculatePanelSize and can reset or
 * scroll its position. A row press comes back here: every row's selection is cleared and the file
 * data goes to the browser controller, given through SetFileBrowserRef, for preview. Column titles
 * are localized at Start and again on each language settings change while the slot is enabled.
 */
using System.Collections.Generic;
using System.Linq;

namespace VRMeeting.PDS.UI.Panel
{



    //新版介面 : FileBrowser 之 FileList 之 "檔案清單

	public class PDSPanelFileBrowserFileListSlot : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// Category label of this slot, exposed read-only and written into the assignment log.
		/// </summary>
		[UnityEngine.SerializeField]
		string category = "";
		public string Category
		{
			get => category;
		}

		[UnityEngine.SerializeField]
		UnityEngine.RectTransform scrollRectRoot = null;

		[UnityEngine.SerializeField]
		VRMeeting.Menu.IScrollBarHelper scrollBarHelper = null;

		/// <summary>
		/// Rows owned by this slot, in assignment order. ClearFiles destroys them, and
		/// ReCalculatePanelSize and UnSelectedAll walk this list.
		/// </summary>
		List<PDSPanelFileBrowserSingleFileController> files = new List<PDSPanelFileBrowserSingleFileController> ();

		[UnityEngine.SerializeField]
		UnityEngine.Collider validArea = null;

		[UnityEngine.SerializeField]
		TMPro.TextMeshProUGUI fileNameTitleText;

		[UnityEngine.SerializeField]
		TMPro.TextMeshProUGUI fileTypeTitleText;

		[UnityEngine.SerializeField]
		TMPro.TextMeshProUGUI fileDateTitleText;

		[UnityEngine.SerializeField]
		VRMeeting.Menu.PDSPointAtUiAndScrollHelper pointAtScrollHelper;
		public VRMeeting.Menu.PDSPointAtUiAndScrollHelper PointAtScrollHelper
		{ get => pointAtScrollHelper; }

		const float oneSingleFileHeight = 50;

		PDSPanelFileBrowserController fileBrowserRef = null;

		void OnEnable()
		{
			// Paired with the unsubscribe in OnDisable, so the handler never runs while the slot
			// is disabled.
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.PDS.PDSSettingsChangedEvent> (OnPDSSettingsChangedEvent);
		}

		void OnDisable()
		{
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.PDS.PDSSettingsChangedEvent> (OnPDSSettingsChangedEvent);
			// Disabling also clears every row's highlight, so a reopened list starts with nothing
			// selected.
			UnSelectedAll ();
		}

		void Start()
		{
			SetupL10NTexts ();
		}

		public void SetFileBrowserRef(PDSPanelFileBrowserController inFileBrowser)
		{
			fileBrowserRef = inFileBrowser;
		}

		public void ClearFiles()
		{
			UnityEngine.Debug.Log ("[PDSPanelFileBrowserFileListSlot][ClearFiles][Enter]");

			// Unity defers Object.Destroy to the end of the frame, so the rows may still exist
			// briefly. The list is emptied at once so that no later call touches them.
			for (int i = 0; i < files.Count; i++) {
				UnityEngine.Object.Destroy(files[i].gameObject);
				files [i] = null;
			}

			files.Clear ();

			ResourceUtils.GCCollect ("PDSPanelFileBrowserFileListSlot ClearFiles");

			UnityEngine.Debug.Log ("[PDSPanelFileBrowserFileListSlot][ClearFiles][Leave]");
		}

		public void AssignSingleFile(VRMeeting.Events.UI.FileOpUiEvents.SingleFileData inData, PDSPanelFileBrowserSingleFileController inSingleFile)
		{
			UnityEngine.Debug.Log ("[PDSPanelFileBrowserFileListSlot][AssignSingleFile] file name : " + inData.name + ", slot category : " + category);
			inSingleFile.Setup (inData, this);
			inSingleFile.SetValidArea (validArea);
			// Moving the row under the scroll content root and resetting its local scale, rotation
			// and position places it in the content's space. The content height is not changed
			// here, so callers run ReCalculatePanelSize after adding rows.
			inSingleFile.transform.SetParent (scrollRectRoot);
			inSingleFile.transform.localScale = UnityEngine.Vector3.one;
			inSingleFile.transform.localRotation = UnityEngine.Quaternion.identity;
			inSingleFile.transform.localPosition = UnityEngine.Vector3.zero;
			inSingleFile.gameObject.SetActive (true);

			files.Add (inSingleFile);
		}

		public void ReCalculatePanelSize()
		{
			// Worked example: 25 rows give i = 2 by integer division, so the height is (50 + 2 *
			// 2) * 25 = 1350. With 9 rows, i = 0 and the height is 450. Only the height changes;
			// the width is kept.
			int i = files.Count / 10; //因為每幾個才會有背景，所以背景的間隔高度不是每個都增加，要除以10。 2024.03.27 ->  margin 拿掉了，不是除以10，這部份沒改是因為之後可能需要不同 margin 的 background

			scrollRectRoot.sizeDelta = new UnityEngine.Vector2(scrollRectRoot.sizeDelta.x, (oneSingleFileHeight + i * 2) * files.Count);
		}

		public void ResetPanelVerticalPos()
		{
			// Reads the current height, so it belongs after ReCalculatePanelSize. A height of 1350
			// puts the content at y = -675, with x and z kept.
			scrollRectRoot.localPosition = new UnityEngine.Vector3(scrollRectRoot.localPosition.x, -scrollRectRoot.sizeDelta.y/2, scrollRectRoot.localPosition.z);
		}

		public void SetScrollTo(float inValue)
		{
			// Scrolling is skipped when no scroll bar helper is assigned.
			if (null != scrollBarHelper) {
				scrollBarHelper.SetScrollValue (inValue);
			}
		}

		//移除掉所有檔案的選擇狀態
		public void UnSelectedAll()
		{
			for (int i = 0; i < files.Count; i++)
			{
				files[i].SetUnSelected();
			}
		}

		public void ShowFileInPreviewSlot(VRMeeting.Events.UI.FileOpUiEvents.SingleFileData inData)
		{
			// The previous preview is cleared before the new file is shown. This relies on
			// SetFileBrowserRef having been called first.
			fileBrowserRef.HideAndClearPreview();
			fileBrowserRef.ShowFileInPreview(inData);
		}

		//2024 year, height file controller version.
		public void MakeParentWindowFocus()
		{
			if (null != fileBrowserRef) {
				fileBrowserRef.IsFocus = true;
			}
		}

		private void OnPDSSettingsChangedEvent(VRMeeting.Events.PDS.PDSSettingsChangedEvent inEvent)
		{
			// Only a language change reapplies the titles; other settings and a null event are
			// ignored.
			if (null != inEvent && SettingsItemId.Language == inEvent.settingItemId) {
				SetupL10NTexts ();
			}
		}

		private void SetupL10NTexts()
		{
			// Each title text is optional, and an unassigned one is skipped.
			if (null != fileNameTitleText) {
				fileNameTitleText.text = SmartLocalization.LanguageManager.Instance.GetTextValue ("STRING_FileBrowser_FileName");
			}
			if (null != fileTypeTitleText) {
				fileTypeTitleText.text = SmartLocalization.LanguageManager.Instance.GetTextValue ("STRING_FileBrowser_Type");
			}
			if (null != fileDateTitleText) {
				fileDateTitleText.text = SmartLocalization.LanguageManager.Instance.GetTextValue ("STRING_FileBrowser_Date");
			}
		}
	}


}
