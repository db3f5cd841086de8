using UnityEngine;
using VRMeeting.PDS.UI;
using VRMeeting.PDS.UI.ContentWindow;

namespace VRMeeting.Start
{
    /// <summary>
    /// The picture window's upsell publish button (the status bar's publishBtnForUpSell, its press handled by the bar
    /// controller's OnPublishBtnForUpSellClick, which opens the upsell dialog in the window) with the upsell button handler
    /// on it, knowing the window it belongs to.
    /// </summary>
    internal static class UpsellButtonPrefab
    {
        internal static void Fill(VRMeetingPrefabManager prefabManager)
        {
            GameObject window = prefabManager.PDSStackUiPrefabsCategory.pdsStackUiCntWinPicTemplate;
            PDSStatusBarBaseView view = window.GetComponent<PDSContentWindowBaseController>().StatusBar.StatusBarView;
            GameObject button = new GameObject("PublishBtnForUpSell");
            button.transform.SetParent(view.transform, false);
            VRMeetingStart.Wire(view, "publishBtnForUpSell", VRMeetingStart.Button(button));
            VRMeetingStart.WireClicks(view.transform, ("PublishBtnForUpSell", window.GetComponent<PDSContentWindowBaseController>().StatusBar.OnPublishBtnForUpSellClick));
            GameObject hover = new GameObject("UpsellBtnHandler");
            hover.transform.SetParent(button.transform, false);
            VRMeetingUpsellBtnHandler handler = hover.AddComponent<VRMeetingUpsellBtnHandler>();
            VRMeetingStart.Wire(handler, "baseController", window.GetComponent<PDSContentWindowBaseController>());
            // The pointer on the button raises the handler's hover.
            CommonComponent.HoverInteractable pointed = button.AddComponent<CommonComponent.HoverInteractable>();
            UnityEditor.Events.UnityEventTools.AddPersistentListener(pointed.everySingleHandHoverEnterEvents, handler.OnEverySingleHandHoverEnter);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(pointed.everySingleHandHoverExitEvents, handler.OnEverySingleHandHoverExit);
            // The lock, the quota messages and the button's own hint the handler shows on a reached limit or a hover:
            // hidden until then, as the window prefab holds them.
            foreach (string piece in new[] { "lockObj", "castLimitedMsg", "castLimitedMsgWhenSharing", "oriBtnHint" })
            {
                GameObject shown = VRMeetingStart.WireHidden(handler, piece, hover);
                // Each quota message holds its text, shown and hidden with it.
                if (piece.StartsWith("castLimitedMsg"))
                {
                    VRMeetingStart.Wire(handler, piece + "Text", WindowsPrefabs.Child(shown, piece + "Text").AddComponent<TMPro.TextMeshProUGUI>());
                }
            }
        }
    }
}
