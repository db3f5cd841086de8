/*
 * Base for a file entry in the browser. Show stores the file record, writes its name, formatted
 * size and local time into the labels, activates the object, then hides and re-shows the name
 * label over two frames. Start localizes the open button text and its disabled hint and picks GC
 * interval values by headset type. While enabled, a language settings change localizes them again.
 * Subclasses override Show, Hide and the L10N setup, ask their parent panel for focus through
 * OnBtnClickToMakeFocus, and can scale textures with ResizeTexture.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using VRMeeting.Events.UI;
using VRMeeting.Menu.InteractionMenu;
using SmartLocalization;
using UnityEngine.Events;
using CommonComponent;
using VRMeeting.Events.PDS;
using System;
using UnityEngine.UI;
using VRMeeting.Events.HostControl;
//using VRMeeting.PDS.SDK;

namespace VRMeeting.PDS.UI.Panel
{
    public class PDSFileDisplayerBase : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI filename;
        [SerializeField]
        private TextMeshProUGUI fileSize;       //檔案大小
        [SerializeField]
        private TextMeshProUGUI fileTime;
        [SerializeField]
        protected InteractButton openBtn;
        [SerializeField]
        protected TextMeshProUGUI openBtnText;

        /// <summary>
        /// Set only by Show and stays null before the first call.
        /// </summary>
        protected FileOpUiEvents.SingleFileData fileData;       //顯示當前irdoc或pdf檔的檔案名、大小、時間
        /// <summary>
        /// Null until SetParentPanelGameObject is called, and a focus request does nothing while it
        /// is null.
        /// </summary>
        protected GameObject parentPanelGameObject = null;

        /// <summary>
        /// Subclasses override this to show a different disabled-button hint; it is read in
        /// SetupNumberLimitWarningMsg.
        /// </summary>
        protected virtual string NumberLimitWarningMsgKey { get { return "STRING_ContentWin_NumberLimit_Warning_Msg"; } }

        /// <summary>
        /// Start overwrites both values: 10 and 30 on high-end headsets, 1 and 5 otherwise, so
        /// these initial values match the low-end case.
        /// </summary>
        protected int gcForEvery4kPages = 1;        //用於之後判斷gc頻率設定用的，若硬體device較高階則值較大
        protected int gcForEveryNon4kPages = 5;      //用於之後判斷gc頻率設定用的，若硬體device較高階則值較大
        protected bool isHighEndDevice = true;       //用來判斷是否是高階裝置，若是非高階裝置則要用比較保守的資源管理方式(現在先用於pdf讀取cache決策上)
        

        #region Initial
        private void Start()
        {
            SetupL10NTexts();
            // The device is checked once here; a headset change later does not update these
            // values.
            isHighEndDevice = CheckHighEndDevices();
            if (isHighEndDevice)
            {
                gcForEvery4kPages = 10;
                gcForEveryNon4kPages = 30;
            }
            else
            {
                gcForEvery4kPages = 1;
                gcForEveryNon4kPages = 5;
            }
        }

        /// <summary>
        /// An override that skips the base call leaves language changes unheard.
        /// </summary>
        protected virtual void OnEnable()
        {
            EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
        }

        protected virtual void OnDisable()
        {
            EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
        }
        #endregion
        #region Override

        /// <summary>
        /// The base ignores inOtherParam, inCb and inErrCb, and fileData must not be null because
        /// its fields are read at once.
        /// </summary>
        public virtual void Show(FileOpUiEvents.SingleFileData inFileData, object inOtherParam = null, CallbackDefs.ObjDelegate inCb = null, CallbackDefs.StringDelegate inErrCb = null)
        {
            // otherParam is not used.
            fileData = inFileData;

            // Use file data to set file information display in UI.
            SetFileInfoText(fileData.name, fileData.lastWriteTimeStamp, fileData.size);
            this.gameObject.SetActive(true);

            // Started after SetActive(true), because Unity cannot start a coroutine on an inactive
            // object.
            StartCoroutine(RefreshText(filename));
        }

        public virtual void Hide()
        {
            this.gameObject.SetActive(false);
        }


        public virtual void SetParentPanelGameObject(GameObject inParentPanel)
        {
            parentPanelGameObject = inParentPanel;
        }
        #endregion

        #region Functions
        // Set filename and file last updated time to the desplayer UI.
        public virtual void SetFileInfoText(string inFilename, long inTimestamp, long inSize)
        {
            if (null != filename)
            {
                filename.text = inFilename;
            }

            if (null != fileSize)
            {
                // A zero or negative size hides the size label instead of showing it.
                if (inSize <= 0)
                {
                    Debug.Log("[PDSFileDisplayerBase][SetFileInfoText] File size is 0, no need to show it, file name : " + inFilename);
                    if (fileSize.gameObject.activeSelf)
                    {
                        fileSize.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (!fileSize.gameObject.activeSelf)
                    {
                        fileSize.gameObject.SetActive(true);
                    }
                    // For example, 500 gives "500 Bytes", 1536 gives 1536/1024.0 = 1.5, shown as
                    // "1.5k Bytes", and 1048576 gives "1M Bytes".
                    fileSize.text = ProcessFileSize(inSize) + " Bytes";     //顯示檔案大小
                }
            }

            if (null != fileTime)
            {
                //UTC
                var localTimeSpan = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
                // The timestamp is read as seconds since the Unix epoch in UTC. The current local
                // offset is added, not the offset in force at the file's time. For example,
                // timestamp 0 with a +8 h offset shows 1970-Jan-01 08:00:00, with the month name
                // taken from the current culture.
                var time = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(inTimestamp + localTimeSpan.TotalSeconds);
                fileTime.text = time.ToString("yyyy-MMM-dd HH:mm:ss");
            }
        }

        /// <summary>
        /// Process file size. Conver it into 100K or 1.12M format which we want to show.
        /// </summary>
        /// <param name="inSizeInByte">File size in bytes.</param>
        private string ProcessFileSize(long inSizeInByte)
        {
            string str = null;
            // Each band is a power of 1024. "##.##" keeps up to two decimals and drops trailing
            // zeros, so 1024 gives "1k". A negative size falls to the last branch, but
            // SetFileInfoText never passes one.
            if (inSizeInByte >= 0 && inSizeInByte < 1024)
            {
                str = inSizeInByte.ToString();
            }
            else if (inSizeInByte >= 1024 && inSizeInByte < 1024 * 1024)
            {
                str = string.Format("{0:##.##}", (inSizeInByte / 1024.0)) + "k";
            }
            else if (inSizeInByte >= 1024 * 1024 && inSizeInByte < 1024 * 1024 * 1024)
            {
                str = String.Format("{0:##.##}", (inSizeInByte / (1024.0 * 1024.0))) + "M";
            }
            else
            {
                str = String.Format("{0:##.##}", (inSizeInByte / (1024.0 * 1024.0 * 1024.0))) + "G";
            }
            return str;
        }

        private IEnumerator RefreshText(TextMeshProUGUI inText)
        {
            // A null label makes the coroutine end at once. Otherwise the label is turned off one
            // frame later and back on the frame after that.
            if (null != inText)
            {
                yield return null;              //this line is to avoid some special un-given bug. Don't remove.
                inText.gameObject.SetActive(false);

                yield return null;
                inText.gameObject.SetActive(true);
            }
        }

        public virtual void EnableOpenBtn(bool inEnable)
        {
            if (null != openBtn)
            {
                openBtn.SetBtnEnable(inEnable);
            }
        }
        #endregion

        //show warning message when maxamount of files in a public folder
        private void SetupNumberLimitWarningMsg()
        {
            if (null != openBtn)
            {
                // The hint is looked up on each call, so SetupL10NTexts refreshes it after a
                // language change.
                string tmpText = LanguageManager.Instance.GetTextValue(NumberLimitWarningMsgKey);
                openBtn.SetHintTextWhenDisabled(tmpText);
            }
        }

        public virtual void OnBtnClickToMakeFocus()
        {
            // Ask the parent panel to be focused.
            //這個才是讓那些菜單下的panel focus的關鍵
            if (null != parentPanelGameObject)
            {
                // Focus is requested by setting IsFocus on the parent's PDSUiStackObj; a parent
                // without that component is ignored.
                PDSUiStackObj uiStackObj = parentPanelGameObject.GetComponent<PDSUiStackObj>();
                if (null != uiStackObj)
                {
                    uiStackObj.IsFocus = true;
                }
            }
        }

        protected virtual void SetupL10NTexts()
        {
            if (null != openBtnText)
            {
                openBtnText.text = LanguageManager.Instance.GetTextValue("STRING_FileBrowser_Btn_Open");
            }

            SetupNumberLimitWarningMsg();
        }

        private void OnPDSSettingsChangedEvent(PDSSettingsChangedEvent inEvent)
        {
            if (null != inEvent)
            {
                // Only the Language setting triggers re-localization; other settings are ignored.
                if (SettingsItemId.Language == inEvent.settingItemId)
                {
                    SetupL10NTexts();
                }
            }
        }

        /// <summary>
        /// 檢查是否是高階裝置，若是非高階裝置則要用比較保守的資源管理方式(現在先用於pdf讀取cache決策上)
        /// </summary>
        private bool CheckHighEndDevices()
        {
            Debug.Log($"[PDSFileDisplayerBase][CheckHighEndDevices] CurrentHeadSetDevice : {VRSystem.instance.CurrentHeadSetDevice}");

            // Any headset not in this list, including values added later, counts as low-end.
            if (VRSystem.instance.CurrentHeadSetDevice == VRHeadSetDevice.Index ||
                VRSystem.instance.CurrentHeadSetDevice == VRHeadSetDevice.Oculus ||
                VRSystem.instance.CurrentHeadSetDevice == VRHeadSetDevice.PurePc ||
                VRSystem.instance.CurrentHeadSetDevice == VRHeadSetDevice.Sunrise ||
                VRSystem.instance.CurrentHeadSetDevice == VRHeadSetDevice.Vive ||
                VRSystem.instance.CurrentHeadSetDevice == VRHeadSetDevice.VivePro ||
                VRSystem.instance.CurrentHeadSetDevice == VRHeadSetDevice.VivePro2 ||
                VRSystem.instance.CurrentHeadSetDevice == VRHeadSetDevice.OculusQuest
                )
            {
                return true;
            }

            return false;
        }

        protected Texture2D ResizeTexture(Texture2D inTex2D, int inNewWidth, int inNewHeight, string inTextureName)
        {
            // A temporary render target at the requested size with a 32-bit depth buffer.
            RenderTexture resizeRT = new RenderTexture(inNewWidth, inNewHeight, 32);
            resizeRT.name = inTextureName;      //中間暫存區的，就不用太新體貼名称跳号
            // ReadPixels below reads from RenderTexture.active, so the target must be made active
            // before the blit.
            RenderTexture.active = resizeRT;
            Graphics.Blit(inTex2D, resizeRT);
            // The caller owns this new texture and must destroy it when done; this method keeps no
            // reference to it.
            Texture2D resizeTex = new Texture2D(inNewWidth, inNewHeight);
            // Copies the full new size from the origin of the active target into the texture, then
            // Apply uploads it.
            resizeTex.ReadPixels(new Rect(0, 0, inNewWidth, inNewHeight), 0, 0);
            resizeTex.Apply();

            //rendertexture不用了就清除，避免memoryleak
            RenderTexture.active = null;
            // Active was cleared first so nothing reads from the target after release; Release
            // then Destroy frees both the GPU memory and the object.
            resizeRT.Release();
            Destroy(resizeRT);
            return resizeTex;
        }
    }
}
