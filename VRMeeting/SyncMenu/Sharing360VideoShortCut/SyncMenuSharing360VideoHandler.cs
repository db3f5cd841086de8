/*
 * Join button handler for the 360-video share prompt: it calls SetPublishBtnStatus(true, false)
 * and then Show(null, true) on Video360SphereManager, without a null check on the instance.
 */
using CommonComponent;
using HTCMoviePlayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Events;
using VRMeeting.Events.PDS;
using VRMeeting.Events.UI;
using VRMeeting.Menu;
using VRMeeting.Menu.InteractionMenu;

namespace VRMeeting.SyncMenu.Sharing360VideoShortCut
{
    public class SyncMenuSharing360VideoHandler : MonoBehaviour
    {
        [SerializeField] private InteractButton joinBtn;

        public void OnJoinBtnClicked()
        {
            Debug.Log("SyncMenuSharing360VideoHandler::OnJoinBtnClicked");
            Video360SphereManager.Instance.SetPublishBtnStatus(true, false);
            Video360SphereManager.Instance.Show(null, true);
        }
    }
}
