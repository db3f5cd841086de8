/*
 * Shows a preview of a private annotation text file in a PDS file panel and lets the user open it
 * as an annotation unless the host has locked team notes. Show sends a one-off web request built
 * from the current file room token and the file name; the success or error callback fills the
 * preview text, then restarts a coroutine that hides the text object for one frame and shows it
 * again. While enabled, the component listens for host lock requests and device lock-state
 * replies, and it asks for the current lock state straight away so the open button starts out
 * right. Clicking open raises an event with the file name and the file browser's pose, then closes
 * the browser.
 */
using UnityEngine;
using TMPro;
using VRMeeting.Events.UI;
using CommonComponent;
using VRMeeting.Session;
using VRMeeting.Events.Annotation;
using VRMeeting.Events.PDS.UI.Panel;
using VRMeeting.Events.HostControl;

namespace VRMeeting.PDS.UI.Panel
{
    public class PDSFileDisplayerForAnnotation : PDSFileDisplayerBase
    {
        [SerializeField]
        private TextMeshProUGUI previewText;

        /// <summary>
        /// Holds the running hide-and-show coroutine so that a later response can stop it before
        /// starting a new one; it is null when no coroutine is tracked.
        /// </summary>
        private Coroutine reEnableTextCoroutine = null;

        #region Initial
        protected override void OnEnable()
        {
            base.OnEnable();
            EventBus.StartListeningEvent<HostControlBeRequestedToLockTeamNoteEvent>(OnHostControlBeRequestedToLockTeamNoteEvent);
            EventBus.StartListeningEvent<AnnotationDeviceReturnLockStateEvent>(OnAnnotationDeviceReturnLockStateEvent);      //回傳當前device是否被host鎖住
            // The query is sent only after both listeners are registered, so a reply raised while
            // the trigger is still running can still reach OnAnnotationDeviceReturnLockStateEvent.
            EventBus.TriggerEvent(new AnnotationDisplayerQueryLockStateEvent());
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventBus.StopListeningEvent<HostControlBeRequestedToLockTeamNoteEvent>(OnHostControlBeRequestedToLockTeamNoteEvent);
            EventBus.StopListeningEvent<AnnotationDeviceReturnLockStateEvent>(OnAnnotationDeviceReturnLockStateEvent);
        }
        #endregion

        /// <summary>
        /// inCb and inErrCb are not passed to base.Show or used here. The preview is filled only
        /// through this class's own request callbacks.
        /// </summary>
        public override void Show(FileOpUiEvents.SingleFileData inFileData, object inOtherParam, CallbackDefs.ObjDelegate inCb = null, CallbackDefs.StringDelegate inErrCb = null)
        {
            Debug.Log("[PDSFileDisplayerForAnnotation][Show][Enter]");
            base.Show(inFileData, inOtherParam);

            //明確傳出file name送到server端訪問private file，未來不能只靠UI element傳值因為尾部可能有\n導致request error
            if (null != inFileData && !string.IsNullOrEmpty(inFileData.name))
            {
                GetAnnotationTxtInputData tmpInput = new GetAnnotationTxtInputData();
                // The request is tied to the room token of the file room in the current session
                // data, so that data must be set before Show is called.
                tmpInput.belongRoomToken = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;

                tmpInput.filename = inFileData.name;

                VrMeetingWebServiceHelperForAnnotation webHelper = new VrMeetingWebServiceHelperForAnnotation();       //一次性的都用unity木偶，不用c#wrapper
                webHelper.GetPrivateAnnotationTxtRequest(tmpInput, OnGetPrivateAnnotationTxtRequestComplete, OnGetPrivateAnnotationTxtRequestError);      //換成渲染private內容的(並非annotation專案中的render範例中的public渲染方法)
            }
            else
            {
                Debug.LogError("[PDSFileDisplayerForAnnotation][Show] inFileData is null or file name is empty");
            }

            Debug.Log("[PDSFileDisplayerForAnnotation][Show][Leave]");

        }

        public override void Hide()
        {
            Debug.Log("[PDSFileDisplayerForAnnotation][Hide]");
            base.Hide();
        }


        /// <summary>
        /// Callback function when annotation text can be successfully retrieved.
        /// </summary>
        private void OnGetPrivateAnnotationTxtRequestComplete(string inStr)
        {
            Debug.Log("[PDSFileDisplayerForAnnotation][OnGetPrivateAnnotationTxtRequestComplete][Enter]");
            AnnotationTxtData tmpAnnotationTxtData = JsonUtility.FromJson<AnnotationTxtData>(inStr);
            // A null parse result goes to the else branch, which clears the preview so that text
            // from a file shown earlier does not remain.
            if (null != tmpAnnotationTxtData)
            {
                previewText.text = tmpAnnotationTxtData.contents;
            }
            else
            {
                Debug.LogError("[PDSFileDisplayerForAnnotation][OnGetPrivateAnnotationTxtRequestComplete] Parse AnnotationTxtData failed, raw string : " + inStr);
                previewText.text = "";
            }

            //文字會不對齊那是正常。但是這樣可能會觸發UI Layout Rebuild，視覺上可能還是不美觀
            if (null != reEnableTextCoroutine)
            {
                StopCoroutine(reEnableTextCoroutine);
                reEnableTextCoroutine = null;
            }
            reEnableTextCoroutine = StartCoroutine(ReEnableTextCoroutine());

            Debug.Log("[PDSFileDisplayerForAnnotation][OnGetPrivateAnnotationTxtRequestComplete][Leave]");
        }

        /// <summary>
        /// Callback function when annotation text retrieving is failed.
        /// </summary>
        /// <param name="inErr">Error message.</param>
        private void OnGetPrivateAnnotationTxtRequestError(string inErr)
        {
            Debug.LogError("[PDSFileDisplayerForAnnotation][OnGetPrivateAnnotationTxtRequestError] Err : " + inErr);
            // The preview is cleared on failure, so an error never leaves the previous file's
            // contents on screen.
            previewText.text = "";

            //文字會不對齊那是正常。但是這樣可能會觸發UI Layout Rebuild，視覺上可能還是不美觀
            if (null != reEnableTextCoroutine)
            {
                StopCoroutine(reEnableTextCoroutine);
                reEnableTextCoroutine = null;
            }
            reEnableTextCoroutine = StartCoroutine(ReEnableTextCoroutine());
        }

        public void OnOpenBtnClick()
        {
            Debug.Log("[PDSFileDisplayerForAnnotation][OnOpenBtnClick][Enter] fileData.name : " + fileData.name);

            PDSPanelFileBrowserController tmpFileBrowser = null;
            if (null != parentPanelGameObject)
            {
                tmpFileBrowser = parentPanelGameObject.GetComponent<PDSPanelFileBrowserController>();
            }
            else
            {
                Debug.LogError("[PDSFileDisplayerForAnnotation][OnOpenBtnClick] No parentPanelGameObject");
            }

            // The annotation is created at the file browser's position, and its rotation is passed
            // as Euler angles rather than as a quaternion.
            EventBus.TriggerEvent(new PDSCreateAnnotationFromTextFileEvent(fileData.name, tmpFileBrowser.transform.position, tmpFileBrowser.transform.rotation.eulerAngles));

            // The browser is closed only after the event has been raised, so the event still reads
            // the browser's transform while the browser is open.
            tmpFileBrowser.OnCloseBtnPressUp();
        }


        /// <summary>
        /// #Team#Note
        /// 當host request系統鎖住team note時
        /// </summary>
        private void OnHostControlBeRequestedToLockTeamNoteEvent(HostControlBeRequestedToLockTeamNoteEvent inEvent)
        {
            Debug.Log("[PDSFileDisplayerForAnnotation][OnHostControlBeRequestedToLockTeamNoteEvent] lock : " + inEvent.isLock.ToString());
            // The lock flag is inverted before it is passed on. For example, isLock true gives
            // EnableOpenBtn(false), so the open button is disabled while the host holds the lock.
            EnableOpenBtn(!inEvent.isLock);
        }

        /// <summary>
        /// #Team#Note
        /// 切換文件時獲知device對注釋的鎖定狀態
        /// </summary>
        private void OnAnnotationDeviceReturnLockStateEvent(AnnotationDeviceReturnLockStateEvent inEvent)
        {
            Debug.Log("[PDSFileDisplayerForAnnotation][OnAnnotationDeviceReturnLockStateEvent] lock : " + inEvent.isLock.ToString());
            // This is the reply to the query sent in OnEnable, and it uses the same inversion as
            // the host lock handler.
            EnableOpenBtn(!inEvent.isLock);
        }

        /// <summary>
        /// The text object is deactivated, yield return null waits one frame, and the object is
        /// then reactivated. This makes the text component go through disable and enable once after
        /// its contents change.
        /// </summary>
        private System.Collections.IEnumerator ReEnableTextCoroutine()
        {
            previewText.gameObject.SetActive(false);

            yield return null;
            previewText.gameObject.SetActive(true);
        }


        private void OnDestroy()         //當沒有request api response時，可能還在等待瞬間GameObject們就消失了，需要停止這個coroutine
        {
            // The field is cleared after the coroutine is stopped, so the component never keeps a
            // reference to a coroutine that has ended.
            if (null != reEnableTextCoroutine)
            {
                StopCoroutine(reEnableTextCoroutine);
                reEnableTextCoroutine = null;
            }
        }
    }
}
