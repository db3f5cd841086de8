/*
 * Shows quota hints on a cast or publish button for users of the XR_Suite paid type, whose casting
 * time is limited. Remaining seconds come from CastDataLimited for the current room and user.
 * Awake shows the lock at once when none remain and subscribes to the limit-reached event to show
 * it later. Hovering shows either a countdown with the time left or a no-quota message in place of
 * the button's normal hint, and leaving hides both messages. Other paid types keep the normal
 * hint.
 */
using System.Collections;
using System.Collections.Generic;
using CommonComponent;
using TMPro;
using UnityEngine;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.PDS.UI.ContentWindow;

namespace VRMeeting.PDS.UI
{
    public class VRMeetingUpsellBtnHandler : MonoBehaviour
    {
        [SerializeField]
        private PDSContentWindowBaseController baseController;
        [SerializeField]
        private GameObject lockObj;
        [SerializeField]
        private GameObject castLimitedMsg;
        [SerializeField]
        private TextMeshProUGUI castLimitedMsgText;
        [SerializeField]
        private GameObject castLimitedMsgWhenSharing;
        [SerializeField]
        private TextMeshProUGUI castLimitedMsgWhenSharingText;
        [SerializeField]
        private GameObject oriBtnHint;
        /// <summary>
        /// Chooses which localized title heads the hover message: the cast-menu hint when true,
        /// otherwise the publish or unpublish hint.
        /// </summary>
        [SerializeField]
        private bool isBtnCast;

        private InteractButton nowBtn;
        private Coroutine countDownLimistedMsgCoroutine;
        private void Awake()
        {
            Debug.Log($"VRMeetingUpsellBtnHandler::Awake now paidType: {VRMeetingDataManager.instance.UsersData.Me.UserPaidType}");
            // GetComponentInParent checks this GameObject first, so the handler can sit on the
            // button itself or on a child of it.
            nowBtn = gameObject.GetComponentInParent<InteractButton>();
            if (VRMeetingDataManager.instance.UsersData.Me.UserPaidType != ESyncPaidType.XR_Suite)
            {
                return;
            }
            int sec = GetReaminLimitSec();
            Debug.Log($"VRMeetingUpsellBtnHandler::Awake remainSecs:{sec}");
            if (sec == 0)
            {
                lockObj.SetActive(true);
            }
            // Only XR_Suite users reach this subscription, so for them the lock appears as soon as
            // CastDataLimited raises ReachLimited.
            CastDataLimited.Instance.ReachLimited += OnReachLimited;
        }

        private void Start()
        {
           
        }

        /// <summary>
        /// Hides both messages and stops any running coroutine, so a disabled button leaves no
        /// quota message showing.
        /// </summary>
        private void OnDisable()
        {
            castLimitedMsg.SetActive(false);
            castLimitedMsgWhenSharing.SetActive(false);
            StopAllCoroutines();
            countDownLimistedMsgCoroutine = null;
        }

        private void OnReachLimited(object sender, System.EventArgs args)
        {
            Debug.Log("[VRMeetingUpsellBtnHandler:OnReachLimited] OnReachLimited");
            // Any exception while showing the lock is logged here rather than passed back to the
            // code raising the event.
            try
            {
                if (lockObj != null)
                {
                    lockObj.SetActive(true);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError($"[VRMeetingUpsellBtnHandler][OnReachLimited] error: {e.ToString()}");
            }
        }

        /// <summary>
        /// Shows the no-quota message, waits ten seconds of scaled game time, then hides it.
        /// </summary>
        private IEnumerator StartHideMsgCountDown()
        {
            castLimitedMsg.SetActive(true);
            yield return new WaitForSeconds(10f);
            castLimitedMsg.SetActive(false);
        }
   
        public void OnEverySingleHandHoverEnter(Hand hand, InputInfo info)
        {
            if (VRMeetingDataManager.instance.UsersData.Me.UserPaidType != ESyncPaidType.XR_Suite)
            {
                if (oriBtnHint != null)
                {
                    oriBtnHint.SetActive(true);
                }
                return;
            }
            if (nowBtn.IsEnable == false)
            {
                if (oriBtnHint != null)
                {
                    oriBtnHint.SetActive(true);
                }
                return;
            }
            // An unpublished window with no lock showing keeps its current hint state and shows no
            // quota message.
            if (baseController.IsPublished == false &&
                lockObj.activeInHierarchy == false)
            {
                return;
            }
            if (oriBtnHint != null)
            {
                oriBtnHint.SetActive(false);
            }
            int sec = GetReaminLimitSec();
            // With time left, the countdown message uses the unpublish title; with none left, the
            // no-quota message uses the publish title. For example, 125 remaining seconds become a
            // TimeSpan of 2 minutes 5 seconds, shown as "02:05".
            if (sec != 0)
            {
                System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(sec);
                string formattedTime = string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
                string desString = string.Empty;
                if (isBtnCast)
                {
                    desString = "<b>" + SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ContentWindow_OpenCastBigScreenMenuBtn_HintText") +
                                "</b>" + "\n";
                }
                else
                {
                    desString = "<b>" + SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ContentWindow_UnPublishBtn_HintText") +
                                "</b>" + "\n";
                }
                desString += SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Business_Web_HoveCountDown");
                if (desString == null) desString += "{0}";


                // The localized countdown text must hold a {0} placeholder for the time. The title
                // is part of the format string too, so any other brace in either part would make
                // string.Format throw.
                desString = string.Format(desString, formattedTime);
                castLimitedMsgWhenSharingText.text = desString;
                castLimitedMsgWhenSharing.SetActive(true);
                castLimitedMsg.SetActive(false);
            }
            else
            { 

                castLimitedMsgWhenSharing.SetActive(false);
                castLimitedMsg.SetActive(true);
                string desString = string.Empty;
                if (isBtnCast)
                {
                    desString = "<b>" + SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ContentWindow_OpenCastBigScreenMenuBtn_HintText") +
                                "</b>" + "\n";
                }
                else
                {
                    desString = "<b>" + SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_ContentWindow_PublishBtn_HintText") +
                                "</b>" + "\n";
                }
                desString += SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_Business_Web_NoQuotaLeft");
                castLimitedMsgText.text = desString;
            }
        }

        /// <summary>
        /// Only XR_Suite users with an enabled button get the messages hidden, and the normal hint
        /// is not shown again here.
        /// </summary>
        public void OnEverySingleHandHoverExit(Hand hand, InputInfo info)
        {
            if (VRMeetingDataManager.instance.UsersData.Me.UserPaidType != ESyncPaidType.XR_Suite)
            {
                return;
            }
            if (nowBtn.IsEnable == false)
            {
                return;
            }
            castLimitedMsgWhenSharing.SetActive(false);
            castLimitedMsg.SetActive(false);
        }

        /// <summary>
        /// Queries CastDataLimited with the current meeting room's ID and the local user's profile
        /// vpId. Callers treat 0 as no quota left, showing the lock and the no-quota message.
        /// </summary>
        private int GetReaminLimitSec()
        {
            string rid = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
            string vpId = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId;
            return CastDataLimited.Instance.GetLimitedSecsByRoomAndId(rid, vpId);
        }
    }
}
