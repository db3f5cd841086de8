// using BISTA;
// using ColorNameConverter;
// using CommonComponent.SettingsConfig;
using CommonComponent;
// using HTC.UnityPlugin.Multimedia;
// using HTC.UnityPlugin.Utility;
using Newtonsoft.Json;
using Photon.Pun;
using Photon.Voice.PUN;
using Photon.Voice.Unity;
using SmartLocalization;
using TMPro;
using UnityEngine.UI;
using UnityEngine.XR;
// using VRMeeting.Global;
using VRMeeting.Multiplayer;
using VRMeeting.UI;
// using VRMeeting.Utility;
// using VRPrototype.PersistenceService;
using VRPrototype.VoiceRecognition.Definitions;
using VRPrototype.VoiceRecognition.SpeechToTextService;
using UnityEngine;
using VRMeeting.Menu.InteractionMenu;

namespace VRMeeting.Menu.MultiLangKeyboard
{
    public class VRMeetingMulKbInputSpaceView : MonoBehaviour
    {
        [SerializeField]
        private InteractButton startVotBtn = null;

        [SerializeField]
        private InteractButton stopVotBtn = null;

        [SerializeField]
        private VOTKeyboardController votKeyboardController = null;

        /// VOT delegate

        public void OnStartVotBtnClick()
        {
            currentInputString = "";

            //used for replace subsequence final text result
            latestWholeResultStr = "";

            Debug.Log("[VRMeetingMulKbInputSpaceView][OnStartVotBtnClick][Enter]");         

            if (null != startVotBtn)
            {
                startVotBtn.gameObject.SetActive(false);
            }

            if (null != stopVotBtn)
            {
                stopVotBtn.gameObject.SetActive(true);
            }

            Debug.Log("[VRMeetingMulKbInputSpaceView][OnStartVotBtnClick][Leave]");         
        }

        /// <summary>
        /// Hides the stop button and shows the start button, then switches the keyboard back
        /// through votKeyboardController.OnSwitchENGBtnClicked. Neither stored string is cleared,
        /// so GetContentText still returns the last text after stopping.
        /// </summary>
        public void OnStopVotBtnClick()
        {
            Debug.Log("[VRMeetingMulKbInputSpaceView][OnStopVotBtnClick][Enter]");         

            if (null != stopVotBtn)
            {
                stopVotBtn.gameObject.SetActive(false);
            }

            if (null != startVotBtn)
            {
                startVotBtn.gameObject.SetActive(true);
            }

            votKeyboardController.OnSwitchENGBtnClicked();

            Debug.Log("[VRMeetingMulKbInputSpaceView][OnStopVotBtnClick][Leave]");         
        }

        public void SetInputAreaText(string inText)
        {
            // Passes the text straight to the keyboard without touching latestWholeResultStr or
            // currentInputString, so the next AppendContentText builds on the stored result, not
            // on this text.
            if (null != votKeyboardController)
            {
                votKeyboardController.OnRecognizeVOTText(inText);
            }
        }
        public void SetDetectVoiceVisualVOT(bool enabled)
        {
            if (null != votKeyboardController)
            {
                votKeyboardController.SetIsDetectVoice(enabled);
            }
        }

        /// <summary>
        /// Holds every final result joined so far. Interim text shown by ReplaceContentText is
        /// never added to it.
        /// </summary>
        string latestWholeResultStr = "";
        public void AppendContentText(string inText)
        {
            string tempResultStr;

            // The space is left out when the keyboard's cursor is at the start. For example, a
            // first result "hello" gives "hello", and a later "world" gives "hello world".
            if (votKeyboardController.IsCusorAtBegin())
            {
                tempResultStr = latestWholeResultStr + inText;
            }
            else
            {
                tempResultStr = latestWholeResultStr + " " + inText;
            }

            latestWholeResultStr = tempResultStr;
            currentInputString = tempResultStr;

            votKeyboardController.OnRecognizeVOTText(latestWholeResultStr);
        }

        public void ReplaceContentText(string inStr)
        {
            // Shows an interim result after the committed text with no separating space. For
            // example, a stored "hello" plus "wor" gives "hellowor". The next call replaces it
            // instead of adding to it.
            currentInputString = latestWholeResultStr + inStr;
            votKeyboardController.OnRecognizeVOTText(latestWholeResultStr + inStr);
        }

        /// <summary>
        /// Holds whatever was last shown, final or interim, and is what GetContentText returns.
        /// </summary>
        string currentInputString = "";
        public string GetContentText()
        {
            return currentInputString;
        }

        public void ResetButtonStatus()
        {
            startVotBtn.gameObject.SetActive(true);

            // Enables the start button only when this user is not recording and a file room is
            // loaded. Otherwise its enabled state is left as it was, and only its visibility is
            // restored.
            if (!VRMeetingDataManager.instance.UsersData.Me.IsRecording &&
                VRMeetingDataManager.instance.SessionData.CurrentFileRoomData != null)
            {
                startVotBtn.SetBtnEnable(true);
            }
            stopVotBtn.gameObject.SetActive(false);
        }

        public void SetStartVotBtnEnable(bool inEnable)
        {
            if (null != startVotBtn)
            {
                startVotBtn.SetBtnEnable(inEnable);
            }
        }
    }
}
