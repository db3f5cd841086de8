/*
 * Lets the user open a 3D model file from the panel by placing it in the scene. When enabled, the
 * open button is turned on or off by a model count limit. A click hands the file to the placing
 * flow, swaps the file browser and records telemetry.
 */
using CommonComponent;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Events.ModelPlacing;
using VRMeeting.Events.PDS.UI.Panel;
using VRMeeting.Events.SyncMenu;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.UI;
using VRMeeting.Menu;
// using VRMeeting.PDS.SDK;
using SmartLocalization;
using VRMeeting.Menu.InteractionMenu;

namespace VRMeeting.PDS.UI.Panel
{
    public class PDSFileDisplayerForModel : PDSFileDisplayerBase
    {
        /// <summary>
        /// Supplies the base class with the localization key for the model number limit warning.
        /// </summary>
        protected override string NumberLimitWarningMsgKey { get { return "STRING_ContentWin_ModelNumberLimit_Warning_Msg"; } }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Enterprise users keep the default true. For everyone else, one owned model is enough
            // to disable the button.
            bool tmpEnable = true;
            if (VRMeetingDataManager.instance.UsersData.Me.UserPaidType != ESyncPaidType.Enterprise)      //如果不是enterprise會用到限制
            {
                tmpEnable = ModelViewingDevice.instance.MyOwnedModelNumber <= 0;        //判斷下次是否可以放入Model
            }
            openBtn.GetComponent<InteractButton>().SetBtnEnable(tmpEnable);     //本身的use material改變
        }

        public void OnOpenBtnClick()
        {
            Debug.Log("[PDSFileDisplayerForModel][OnOpenBtnClick]");

            // PressHand is read from the same button, so placing starts on the hand that pressed
            // it.
            EventBus.TriggerEvent(new BeginPlaceModelEvent(openBtn.GetComponent<InteractButton>().PressHand, fileData));        //告知ModelPlacingManager ModelViewingDevice開始製作本地端的placing model
            EventBus.TriggerEvent(new PDSOpenFileBrowserPanelEvent(Hand.RIGHT, gameObject));    //重新開啟PDSPanelFileBrowserController並偷偷記住是誰打開他的，以便lock住
            EventBus.TriggerEvent(new PDSClosePanelEvent(PDSClosePanelEvent.PanelType.FileBrowser));    //關閉與自己同一個的PDSPanelFileBrowserController(下脅的那個)

            Debug.Log("[PDSFileDisplayerForModel][OnOpenBtnClick] Send telemetry");
            EventBus.TriggerEvent(new TelemetryOpenFileRequestEvent(FileType.Any3DModel));     //記錄模型載入
        }
    }
}
