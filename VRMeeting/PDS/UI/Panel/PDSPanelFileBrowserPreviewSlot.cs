/*
 * Previews one file by using its filename extension to choose which of the serialized displayers
 * to show, hiding all the others. The checks run in this order: PPT, 3D model, movie, picture,
 * PDF, then annotation text, so an extension found in more than one list goes to the first match.
 * Movie detection uses either the RTSP or the HLS extension list, chosen by a debug flag. While
 * enabled, it listens for content-window count changes and turns the open button of each picture,
 * PDF, PPT or movie displayer off when the count manager reports that type over its limit.
 * SetFileBrowserRef must run before any preview so that every displayer knows the browser's game
 * object.
 */
using UnityEngine;

namespace VRMeeting.PDS.UI.Panel
{
    //新版介面 : FileBrowser 之 Preview 漂浮檢視視窗

    public class PDSPanelFileBrowserPreviewSlot : MonoBehaviour
    {
        #region reference
        /// <summary>
        /// Entries are matched by runtime type, so ShowFileDisplayer shows every entry of the
        /// chosen type or a type derived from it and hides the rest.
        /// </summary>
        [SerializeField]
        PDSFileDisplayerBase[] fileDisplayers = null;

        PDSPanelFileBrowserController fileBrowserRef = null;
        #endregion

        #region caches
        // "jpeg" too
        readonly string[] picFilenameExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".tif", ".tiff" };
        readonly string[] pptFilenameExtensions = { ".ppt", "pptx" };
        /// <summary>
        /// The RTSP and HLS lists share .ts and .264, so those names count as movies in either
        /// streaming mode. The HLS list adds container formats and .m3u8.
        /// </summary>
        readonly string[] rtspFilenameExtensions = { ".ts", ".264" };
        readonly string[] hlsFilenameExtensions = { ".ts", ".264", ".avi", ".mp4", ".mpg", ".mov", ".wmv", ".m3u8" };
        readonly string[] pdfFilenameExtensions = { ".pdf" };
        /// <summary>
        /// .zip is claimed by the model check, which runs before every type except PPT, so any
        /// archive goes to the model displayer.
        /// </summary>
        readonly string[] modelFilenameExtensions = { ".zip", ".ab", ".fbx", ".obj", ".glb", ".gltf" };
        readonly string[] annotationFilenameExtensions = { ".txt" };
        #endregion

        #region unity funcs
        void OnEnable()
        {
            // Paired with the unsubscribe in OnDisable, so limits are re-checked only while the
            // preview is enabled.
            CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.PDS.UI.PDSContentWindowNumChangedEvent>(OnPDSContentWindowNumChangedEvent);
        }

        void OnDisable()
        {
            CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.PDS.UI.PDSContentWindowNumChangedEvent>(OnPDSContentWindowNumChangedEvent);
        }

        /// <summary>
        /// Model and annotation displayers have no branch here, so their open buttons are never
        /// changed. For the other types, the button keeps the state set by the last event until the
        /// next one arrives.
        /// </summary>
        private void OnPDSContentWindowNumChangedEvent(VRMeeting.Events.PDS.UI.PDSContentWindowNumChangedEvent inEvent)
        {
            // 檢查目前 enable 之 Display 是否超過 Media 限制
            for (int i = 0; i < fileDisplayers.Length; i++)
            {
                if (fileDisplayers[i] is PDSFileDisplayerForPic)
                {
                    // The shared count manager is asked at event time, so the button reflects the
                    // counts right after the change.
                    if (CommonComponent.ManagerComponent<VRMeetingPDSContentWindowNumManager>.Instance.IsOverPrivatePicNumberLimit()) {
                        UnityEngine.Debug.Log("[PDSPanelFileBrowserPreviewSlot][OnPDSContentWindowNumChangedEvent] Over limit, disable the open button");
                        fileDisplayers[i].EnableOpenBtn(false);
                    }
                    else {
                        UnityEngine.Debug.Log("[PDSPanelFileBrowserPreviewSlot][OnPDSContentWindowNumChangedEvent] Not over limit, enable the open button");
                        fileDisplayers[i].EnableOpenBtn(true);
                    }
                }
                else if (fileDisplayers[i] is PDSFileDisplayerForPdf)
                {
                    if (CommonComponent.ManagerComponent<VRMeetingPDSContentWindowNumManager>.Instance.IsOverPrivatePdfNumberLimit()) {
                        UnityEngine.Debug.Log("[PDSPanelFileBrowserPreviewSlot][OnPDSContentWindowNumChangedEvent] Over limit, disable the open button");
                        fileDisplayers[i].EnableOpenBtn(false);
                    }
                    else {
                        UnityEngine.Debug.Log("[PDSPanelFileBrowserPreviewSlot][OnPDSContentWindowNumChangedEvent] Not over limit, enable the open button");
                        fileDisplayers[i].EnableOpenBtn(true);
                    }
                }
                else if (fileDisplayers[i] is PDSFileDisplayerForPpt)
                {
                    if (CommonComponent.ManagerComponent<VRMeetingPDSContentWindowNumManager>.Instance.IsOverPrivatePptNumberLimit()) {
                        UnityEngine.Debug.Log("[PDSPanelFileBrowserPreviewSlot][OnPDSContentWindowNumChangedEvent] Over limit, disable the open button");
                        fileDisplayers[i].EnableOpenBtn(false);
                    }
                    else {
                        UnityEngine.Debug.Log("[PDSPanelFileBrowserPreviewSlot][OnPDSContentWindowNumChangedEvent] Not over limit, enable the open button");
                        fileDisplayers[i].EnableOpenBtn(true);
                    }
                }
                else if (fileDisplayers[i] is PDSFileDisplayerForMov)
                {
                    // Movies check private and published windows together, while the other types
                    // check private counts only.
                    if (CommonComponent.ManagerComponent<VRMeetingPDSContentWindowNumManager>.Instance.IsOverPrivateAndPublishedMovNumberLimit()) {
                        UnityEngine.Debug.Log("[PDSPanelFileBrowserPreviewSlot][OnPDSContentWindowNumChangedEvent] Over limit, disable the open button");
                        fileDisplayers[i].EnableOpenBtn(false);
                    }
                    else {
                        UnityEngine.Debug.Log("[PDSPanelFileBrowserPreviewSlot][OnPDSContentWindowNumChangedEvent] Not over limit, enable the open button");
                        fileDisplayers[i].EnableOpenBtn(true);
                    }
                }
            }
        }
        #endregion

        public void SetFileBrowserRef(PDSPanelFileBrowserController inFileBrowser)
        {
            // inFileBrowser must not be null, because its gameObject is read in the loop below.
            this.fileBrowserRef = inFileBrowser;
            for (int i = 0; i < fileDisplayers.Length; i++)
            {
                //很重要! 
                fileDisplayers[i].SetParentPanelGameObject(fileBrowserRef.gameObject);
            }
        }

        public PDSPanelFileBrowserController GetFileBrowserRef()
        {
            return fileBrowserRef;
        }

        public void ShowFilePreview(VRMeeting.Events.UI.FileOpUiEvents.SingleFileData inData)
        {
            UnityEngine.Debug.Log("[PDSPanelFileBrowserPreviewSlot][ShowFilePreview] file : " + inData.name);
            // Worked example: for "clip.MP4" the PPT and model checks fail. In HLS mode the movie
            // check matches ".mp4" and the movie displayer is shown. In RTSP mode the picture, PDF
            // and text checks also fail, so every displayer is hidden and an error is logged.
            string filename = inData.name;

            if (!string.IsNullOrEmpty(filename)){
                // 1.PPT
                if (IsPptExtFilename(filename)){
                    ShowFileDisplayer<PDSFileDisplayerForPpt>(inData);
                }
                // 2.3D ASSET (PDSFileDisplayerForModel)
                else if (Is3DModelExtFilename(filename)){
                    ShowFileDisplayer<PDSFileDisplayerForModel>(inData);
                }
                // 3.MOV (PDSFileDisplayerForMov);
                else if (IsMovieExtFilename(filename)){
                    ShowFileDisplayer<PDSFileDisplayerForMov>(inData);
                }
                // 4.PIC (PDSFileDisplayerForPic)
                else if (IsPictureExtensionFilename(filename)){
                    ShowFileDisplayer<PDSFileDisplayerForPic>(inData);
                }
                // 5.PDF (PDSFileDisplayerForPdf)
                else if (IsPdfExtFilename(filename)){
                    ShowFileDisplayer<PDSFileDisplayerForPdf>(inData);
                }
                // 6.歸檔註記 (PDSFileDisplayerForAnnotation)
                else if (IsAnnotationExtFilename(filename)){
                    ShowFileDisplayer<PDSFileDisplayerForAnnotation>(inData);
                }
                else {
                    HideAllFileDisplayer();
                    UnityEngine.Debug.LogError("[PDSPanelFileBrowserPreviewSlot][ShowFilePreview] The file format is still not handled: " + filename);
                }
            }
            else
            {
                // An empty or null name hides every displayer, so no earlier preview stays
                // visible.
                HideAllFileDisplayer();
                UnityEngine.Debug.LogError("[PDSPanelFileBrowserPreviewSlot][ShowFilePreview] File name is null or empty");
            }
        }

        public void StopLoadingPreview()
        {
        }

        private void ShowFileDisplayer<T>(VRMeeting.Events.UI.FileOpUiEvents.SingleFileData inFileData) where T : PDSFileDisplayerBase
        {
            UnityEngine.Debug.Log("[PDSPanelFileBrowserPreviewSlot][ShowFileDisplayer] Try to show file displayer : " + typeof(T));
            for (int i = 0; i < fileDisplayers.Length; i++)
            {
                if (null != fileDisplayers[i]){
                    // Show runs for matching entries and Hide for all others, in array order. Null
                    // entries are left untouched.
                    if (fileDisplayers[i] is T){
                        fileDisplayers[i].Show(inFileData);
                    }
                    else {
                        fileDisplayers[i].Hide();
                    }
                }
            }
        }

        /// <summary>
        /// Used when the name is empty or matches no list, so no stale preview stays on screen.
        /// </summary>
        public void HideAllFileDisplayer()
        {
            UnityEngine.Debug.Log("[PDSPanelFileBrowserPreviewSlot][HideAllFileDisplayer]");
            for (int i = 0; i < fileDisplayers.Length; i++)
            {
                fileDisplayers[i].Hide();
            }
        }

        #region helpers
        private bool IsMovieExtFilename(string inFilename)
        {
            // The flag is read on every call, so switching it changes movie detection from the
            // next preview onward.
            if (VRMeetingDebugManager.instance.UseRtspStreaming)
            {
                return IsRtspMovieExtFilename(inFilename);
            }
            else
            {
                return IsHlsMovieExtFilename(inFilename);
            }
        }

        private bool IsRtspMovieExtFilename(string inFilename)
        {
            // Every extension helper lowercases the name before calling EndsWith, so "CLIP.TS"
            // matches ".ts". The lists must therefore stay lowercase. Each helper returns true on
            // the first hit and false when nothing matches.
            for (int i = 0; i < rtspFilenameExtensions.Length; i++)
            {
                if (inFilename.ToLower().EndsWith(rtspFilenameExtensions[i]))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsHlsMovieExtFilename(string inFilename)
        {
            for (int i = 0; i < hlsFilenameExtensions.Length; i++)
            {
                if (inFilename.ToLower().EndsWith(hlsFilenameExtensions[i]))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsPictureExtensionFilename(string inFilename)
        {
            for (int i = 0; i < picFilenameExtensions.Length; i++)
            {
                if (inFilename.ToLower().EndsWith(picFilenameExtensions[i]))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsPdfExtFilename(string inFilename)
        {
            for (int i = 0; i < pdfFilenameExtensions.Length; i++)
            {
                if (inFilename.ToLower().EndsWith(pdfFilenameExtensions[i]))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsAnnotationExtFilename(string inFilename)
        {
            for (int i = 0; i < annotationFilenameExtensions.Length; i++)
            {
                if (inFilename.ToLower().EndsWith(annotationFilenameExtensions[i]))
                {
                    return true;
                }
            }
            return false;
        }

        private bool Is3DModelExtFilename(string inFilename)
        {
            for (int i = 0; i < modelFilenameExtensions.Length; i++)
            {
                // Because .zip sits in this list, any archive name reaches the model displayer,
                // even one holding pictures or documents.
                if (inFilename.ToLower().EndsWith(modelFilenameExtensions[i]))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsPptExtFilename(string inFilename)
        {
            for (int i = 0; i < pptFilenameExtensions.Length; i++)
            {
                if (inFilename.ToLower().EndsWith(pptFilenameExtensions[i]))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
