/*
 * Counts how many file-close requests are still waiting for an answer, so that leaving the room
 * can wait until none remain. The count rises on each close request and falls when that file's
 * close completes or fails. Other code reads IsClosingFile through the single instance. The
 * instance is either found in the scene or created on first use and kept across scene loads. It
 * only follows the close events while enabled.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.UI;

namespace VRMeeting
{
    /// <summary>
    /// Keeps the user from leaving while an open file is being closed on the web service: a close request is in
    /// flight from the request until the service answers (closed or failed). The room disconnection waits for it.
    /// </summary>
    public class VRMeetingWebProtectManager : MonoBehaviour
    {
        #region Singleton
        private static VRMeetingWebProtectManager webProtectManager;

        public static VRMeetingWebProtectManager instance
        {
            get
            {
                // Unity's overloaded bool test makes a destroyed instance count as missing, so it
                // is searched for again or recreated.
                if (!webProtectManager)
                {
                    webProtectManager = FindObjectOfType(typeof(VRMeetingWebProtectManager)) as VRMeetingWebProtectManager;
                    if (!webProtectManager)
                    {
                        GameObject managerObj = new GameObject("VRMeetingWebProtectManager");
                        DontDestroyOnLoad(managerObj);
                        webProtectManager = managerObj.AddComponent<VRMeetingWebProtectManager>();
                    }
                }
                return webProtectManager;
            }
        }
        #endregion Singleton

        /// <summary>
        /// Close requests without an answer yet. For example, two requests give 2, and one
        /// completion gives 1, so IsClosingFile stays true until the second answer comes.
        /// </summary>
        private int closingFiles;

        public bool IsClosingFile
        {
            get { return closingFiles > 0; }
        }

        private void OnEnable()
        {
            EventBus.StartListeningEvent<CloseFileRequestEvent>(OnCloseFileRequest);
            EventBus.StartListeningEvent<CloseFileCompleteEvent>(OnCloseFileComplete);
            EventBus.StartListeningEvent<CloseFileRequestErrorEvent>(OnCloseFileRequestError);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<CloseFileRequestEvent>(OnCloseFileRequest);
            EventBus.StopListeningEvent<CloseFileCompleteEvent>(OnCloseFileComplete);
            EventBus.StopListeningEvent<CloseFileRequestErrorEvent>(OnCloseFileRequestError);
        }

        private void OnCloseFileRequest(CloseFileRequestEvent theEvent)
        {
            closingFiles++;
        }

        private void OnCloseFileComplete(CloseFileCompleteEvent theEvent)
        {
            // Clamping at zero stops a completion with no matching request, such as one heard
            // before this object was enabled, from making the count negative and leaving it stuck.
            closingFiles = Mathf.Max(0, closingFiles - 1);
        }

        private void OnCloseFileRequestError(CloseFileRequestErrorEvent theEvent)
        {
            closingFiles = Mathf.Max(0, closingFiles - 1);
        }
    }
}
