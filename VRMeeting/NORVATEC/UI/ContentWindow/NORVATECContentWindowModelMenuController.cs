/*
 * Turns a press-up on the model window's close button into a request on the event bus: a
 * NORVATECCloseModelWindowEvent that names the right hand and this window's game object, for
 * whatever listens to close the window.
 */
using CommonComponent;
using Photon.Pun;
using VRMeeting.Events.NORVATEC.UI.ContentWindow;
// using VRMeeting.UI.FileOp;
using UnityEngine;
// using VRMeeting.VRPhotonManager.PhotonObject;
// using VRMeeting.VRPhotonManager;
using UnityEngine.EventSystems;
// using VRMeeting.UI.EventUIControll;
// using VRMeeting.Events.UI.TimelineEvent;
using TMPro;



namespace VRMeeting.NORVATEC.UI.ContentWindow
{
    public class NORVATECContentWindowModelMenuController : NORVATECContentWindowBaseController
    {
        public void OnCloseBtnPressUp()
        {
            //請求關閉
            EventBus.TriggerEvent(new NORVATECCloseModelWindowEvent(Hand.RIGHT,this.gameObject,null));
        }

    }
}
