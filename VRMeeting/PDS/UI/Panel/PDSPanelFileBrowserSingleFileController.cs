/*
 * Drives one row of the file list. Setup stores the file data and the owning slot and fills the
 * row view. A press-down followed by a press-up selects the row: the slot clears all selections,
 * this row is highlighted and the file is sent to preview. A release is ignored when no press-down
 * came first or when a hand-tracking pinch is active on the slot's scroll helper.
 */
namespace VRMeeting.PDS.UI.Panel
{
    //新版介面 : FileBrowser 之 FileList 內 "單一檔案所使用的 Controller" 

    public class PDSPanelFileBrowserSingleFileController : UnityEngine.MonoBehaviour
	{
		[UnityEngine.SerializeField]
		PDSPanelFileBrowserSingleFileView view;

		PDSPanelFileBrowserFileListSlot slotRef;
		VRMeeting.Events.UI.FileOpUiEvents.SingleFileData data;

		/// <summary>
		/// Set by OnPressDown and cleared only after a completed select, so a release without an
		/// earlier press is ignored.
		/// </summary>
		bool isPressedDown = false;

		public void Setup(VRMeeting.Events.UI.FileOpUiEvents.SingleFileData inData, PDSPanelFileBrowserFileListSlot inSlot)
		{
			slotRef = inSlot;
			data = inData;
			view.SetFileName (data.name);
            view.SetLastWriteTime (data.lastWriteTimeStamp);
			view.SetTypeIcon (data.name, inData.is360Video);
		}

		public void SetValidArea(UnityEngine.Collider inCollider)
		{
			view.SetValidArea (inCollider);
		}

		public void OnPressDown()
		{
			isPressedDown = true;
		}

		public void OnPressUp()
		{
			if (!isPressedDown) {
				UnityEngine.Debug.Log ("[PDSPanelFileBrowserSingleFileController][OnPressUp] Not press down but got press up, file : " + data.name);
				return;
			}

			if (null != slotRef && null != slotRef.PointAtScrollHelper){
				// A pinch on either hand means the gesture is a drag of the list, so the row is
				// not selected.
				if (slotRef.PointAtScrollHelper.HandTrackingRightPinched || slotRef.PointAtScrollHelper.HandTrackingLeftPinched) {
					UnityEngine.Debug.Log ("[PDSPanelFileBrowserSingleFileController][OnPressUp] Hand tracking pinch to dragging, no need to execute select");
					return;
				}
			}

			UnityEngine.Debug.Log ("[PDSPanelFileBrowserSingleFileController][OnPressUp] File : " + data.name);
			isPressedDown = false;

			// Clearing every row first and then selecting this one leaves it as the only
			// highlighted row in the slot.
			slotRef.UnSelectedAll ();
			SetSelected ();
			slotRef.ShowFileInPreviewSlot (data);
		}

		public void SetSelected()
		{
			view.SetSelected ();
		}

		public void SetUnSelected()
		{
			view.SetUnSelected ();
		}
			
		//2024 year, height file controller version.
		public virtual void OnBtnClickToMakeFocus()
		{
			// Does nothing until Setup has supplied a slot.
			if (null != slotRef) {
				slotRef.MakeParentWindowFocus ();
			}
		}
	}

}
