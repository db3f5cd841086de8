/*
 * Fetches the current file room's file list and builds the browser panel from it. OnEnable wires
 * each slot back to this controller and sends the web request with the blocker shown. On success,
 * asset bundle and zip entries first get the URLs of their platform counterparts copied into them.
 * A coroutine then clears the file list slots and adds one file view per frame to the slot
 * matching each file's category, skipping prefixed files and HD copies of 360 videos. Finally the
 * slots are resized and scrolled to the top, the default category is shown and the blocker is
 * dropped.
 */
using System.Collections;
using System.IO;
using System.Linq;
using CommonComponent;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Data;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.Events.PDS.UI.Panel;
using VRMeeting.Events.SyncMenu;
using static VRMeeting.Events.UI.FileOpUiEvents;

namespace VRMeeting.PDS.UI.Panel
{
    public class PDSPanelFileBrowserController : PDSPanelBaseController
    {
        [SerializeField] private PDSPanelFileBrowserView panelView;
        [SerializeField] private PDSPanelFileBrowserCategorySlot categorySlot;
        /// <summary>
        /// Each slot takes files whose category text contains the slot's Category. Array order
        /// matters because the first matching slot wins.
        /// </summary>
        [SerializeField] private PDSPanelFileBrowserFileListSlot[] filelistSlots;
        [SerializeField] private PDSPanelFileBrowserPreviewSlot previewSlot;

        [SerializeField] private Collider fileScrollingArea;
        [SerializeField] private PDSPanelFileBrowserSingleFileController singleFileTemplate;
        [SerializeField] private PDSPanelFileBrowserHintController hintController;

        /// <summary>
        /// Compared against the lowercased name without extension, so "_HD" and "_hd" both match.
        /// </summary>
        private const string videoHdFilePostFixInLowerCase = "_hd";

        /// <summary>
        /// Handle of the running list build, kept so a newer reply can stop it before starting its
        /// own.
        /// </summary>
        private Coroutine createFilesCoroutine = null;
        
        /// <summary>
        /// Runs every time the panel is enabled, so the list is fetched anew on each opening.
        /// </summary>
        private void OnEnable()
        {
            Debug.Log("[PDSPanelFileBrowserController][OnEnable]");
            
            if (filelistSlots != null)
            {
                for (int i = 0; i < filelistSlots.Length; i++)
                {
                    if (null != filelistSlots[i])
                    {
                        filelistSlots[i].SetFileBrowserRef(this);
                    }
                }
            }
            
            // Unlike the file list slots, the preview and category slots are not null-checked and
            // must be assigned.
            previewSlot.SetFileBrowserRef(this);
            categorySlot.SetFileBrowserRef(this);

            if (null != hintController)
            {
                // The hint is shown until the user's saved data records that it was closed.
                hintController.Show(!VRMeetingDataManager.instance.PersonalSavedData.TotalData.ClosedUploadFileHint);
            }
            
            SendGetFileListInfoWebRequest();
        }

        private void SendGetFileListInfoWebRequest()
        {
            Debug.Log("[PDSPanelFileBrowserController][SendGetFileListInfoWebRequest]");
            // The blocker stays up until the error callback, the empty-list branch or the end of
            // CreateFilesSmoothly lowers it.
            panelView.SetBlockerActive(true);

            FileAndTokenData data = new FileAndTokenData();
            data.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            data.filepath = "";
            data.viveportId = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId;
            
            // The result comes back through OnGetFileListRequestComplete or
            // OnGetFileListRequestError.
            VrMeetingWebServiceHelper VRMCSWH = new VrMeetingWebServiceHelper();
            VRMCSWH.GetFileListRequest(data, OnGetFileListRequestComplete, OnGetFileListRequestError);
        }

        private void OnGetFileListRequestComplete(ShowFileListEvent inEvent)
        {
            Debug.Log("[PDSPanelFileBrowserController][OnGetFileListRequestComplete][Enter]");

            // These run before the null check because both return on a null event or file array
            // themselves. They edit the entries in place, so the URL arrays are complete before
            // any view is built.
            PrepareAssetBundleURLsForPlatforms(inEvent);
            PrepareOriginalModelURLsForPlatforms(inEvent);
            
            // A reply without files shows the default category over whatever the slots already
            // hold, and lowers the blocker at once.
            if (inEvent == null || inEvent.files == null)
            {
                Debug.Log("[PDSPanelFileBrowserController][OnGetFileListRequestComplete] no files, show the default category");
                categorySlot.ShowDefaultCategory();
                categorySlot.SetDefaultTabBtns();
                
                panelView.SetBlockerActive(false);
            }
            else
            {
                // An unfinished build must be stopped, because it would keep adding views to the
                // slots the new build has just cleared, giving duplicates.
                if (null != createFilesCoroutine)
                {
                    Debug.Log("[PDSPanelFileBrowserController][OnGetFileListRequestComplete] createFilesCoroutine is running, stop it");
                    StopCoroutine(createFilesCoroutine);
                    createFilesCoroutine = null;
                }
                
                createFilesCoroutine  = StartCoroutine(CreateFilesSmoothly(inEvent));
            }
            
            Debug.Log("[PDSPanelFileBrowserController][OnGetFileListRequestComplete][Leave]");
        }

        /// <summary>
        /// Yields one frame after each file that reaches the end of the loop body, so a long list
        /// is built without one long frame.
        /// </summary>
        private IEnumerator CreateFilesSmoothly(ShowFileListEvent inEvent)
        {
            Debug.Log($"[PDSPanelFileBrowserController][CreateFilesSmoothly][Enter] time : {Time.realtimeSinceStartup}");
            
            // clear all duplicated files
            if (filelistSlots != null)
            {
                // Clearing first makes a refetch replace the lists instead of appending to them.
                for (int ci = 0; ci < filelistSlots.Length; ++ci)
                {
                    if (null != filelistSlots[ci])
                    {
                        filelistSlots[ci].ClearFiles();
                    }
                }
            }
            
            // inEvent.files is non-null here, because the only caller starts this coroutine after
            // checking it.
            for (int fi = 0; fi < inEvent.files.Length; ++fi)
            {
                // Files with this prefix are never shown. The continue also skips the yield, so
                // they cost no frame.
                if (inEvent.files[fi].name.StartsWith("x2498HTC_"))
                {
                    Debug.Log($"[PDSPanelFileBrowserController][CreateFilesSmoothly] File name : {inEvent.files[fi].name}, no need to show in file browser");
                    continue;
                }
                else
                {
                    // check 360 video HD file
                    bool isAHdFileOf360Video = false;
                    // Example: "tour_HD.mp4" gives "tour_HD", which ends with "_hd" once
                    // lowercased. The last three characters are cut and the extension is added
                    // back, giving "tour.mp4" to search for.
                    if (Path.GetFileNameWithoutExtension(inEvent.files[fi].name).ToLower().EndsWith(videoHdFilePostFixInLowerCase))
                    {
                        var nameWithoutHd = Path.GetFileNameWithoutExtension(inEvent.files[fi].name);
                        var ext = Path.GetExtension(inEvent.files[fi].name);
                        var originalFileName = nameWithoutHd.Substring(0, nameWithoutHd.Length - videoHdFilePostFixInLowerCase.Length) + ext;
                        Debug.Log($"[PDSPanelFileBrowserController][CreateFilesSmoothly] The file might be 360 movie HD file, try to find original file : {originalFileName}");
                        
                        // The search is an exact, case-sensitive name match, so an HD file whose
                        // original is missing or differs in case is still shown.
                        for (int fii = 0; fii < inEvent.files.Length; fii++)
                        {
                            if (inEvent.files[fii].name == originalFileName)
                            {
                                Debug.Log($"[PDSPanelFileBrowserController][CreateFilesSmoothly] It's 360 HD file");
                                isAHdFileOf360Video = true;
                                break;
                            }
                        }
                    }

                    // do not show the HD file of a 360 video whose original file exists
                    if (isAHdFileOf360Video)
                    {
                        continue;
                    }
                    
                    // main thing, create file view
                    if (string.IsNullOrEmpty(inEvent.files[fi].category))
                    {
                        // Files with no category fall back to "document", and the value is written
                        // back into the event data.
                        inEvent.files[fi].category = "document";
                    }

                    // Each file has its own try, so a failing entry is logged and the loop moves
                    // on to the next one.
                    try
                    {
                        GameObject clone = Instantiate(singleFileTemplate.gameObject);
                        if (null != clone)
                        {
                            var component = clone.GetComponent<PDSPanelFileBrowserSingleFileController>();
                            if (null != component)
                            {
                                for (int flsi = 0; flsi < filelistSlots.Length; flsi++)
                                {
                                    // With Contains, the slot's Category only has to appear
                                    // somewhere inside the file's category. The break hands the
                                    // file to the first such slot only.
                                    if (inEvent.files[fi].category.Contains(filelistSlots[flsi].Category))
                                    {
                                        filelistSlots[flsi].AssignSingleFile(inEvent.files[fi], component);
                                        break;
                                    }
                                }
                                
                                Debug.Log($"[PDSPanelFileBrowserFileListSlot][CreateSingleFilesCoroutine] Created single file, file name : {inEvent.files[fi].name}, category : {inEvent.files[fi].category}");
                            }
                            else
                            {
                                Debug.LogError($"[PDSPanelFileBrowserFileListSlot][CreateSingleFilesCoroutine] Unable to create file UI for file : {inEvent.files[fi].name}");
                            }
                        }
                        else
                        {
                            Debug.LogError($"[PDSPanelFileBrowserFileListSlot][CreateSingleFilesCoroutine] Create game object from singleFileTemplate failed, file name : {inEvent.files[fi].name}");
                        }
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError($"[PDSPanelFileBrowserFileListSlot][CreateSingleFilesCoroutine] Exception : {e.Message}, inner : {e.InnerException?.Message}");
                    }
                }
                // Also reached after a caught exception; only the continue branches above skip it.
                yield return null;
            }

            if (filelistSlots != null)
            {
                // Sizes, scroll position and vertical position are reset only after all views
                // exist, so they reflect the complete list.
                for (int si = 0; si < filelistSlots.Length; si++)
                {
                    if (null != filelistSlots[si])
                    {
                        filelistSlots[si].ReCalculatePanelSize();
                        filelistSlots[si].SetScrollTo(0);
                        filelistSlots[si].ResetPanelVerticalPos();
                    }
                }
            }

            // The blocker is lowered last, once the lists and category tabs are in their final
            // state.
            categorySlot.ShowDefaultCategory();
            categorySlot.SetDefaultTabBtns();
            
            panelView.SetBlockerActive(false);
            
            Debug.Log($"[PDSPanelFileBrowserController][CreateFilesSmoothly][Leave] time : {Time.realtimeSinceStartup}");
        }

        /// <summary>
        /// for testing.
        /// Uses the first blob url of each asset bundle or zip file as its cdn url.
        /// </summary>
        /// <param name="inEvent"></param>
        private void PrepareFakeCDNForTesting(ShowFileListEvent inEvent)
        {
            for (int fi = 0; fi < inEvent.files.Length; ++fi)
            {
                var singleFileData = inEvent.files[fi];

                if (null != singleFileData && null != singleFileData.blobData)
                {
                    if (null != singleFileData.blobData.blobServiceURL && singleFileData.blobData.blobServiceURL.Length > 0)
                    {
                        if (Path.GetExtension(singleFileData.name) == ".ab" || Path.GetExtension(singleFileData.name) == ".zip")
                        {
                            singleFileData.blobData.cdnServiceURL = singleFileData.blobData.blobServiceURL[0].url;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives each platform asset bundle ("_windows.ab", "_android.ab", "_ios.ab") the URLs of
        /// its two sibling bundles. Entries with a CDN URL collect the siblings' CDN URLs into
        /// cdnURLForPlatforms; other entries get sibling blob URLs appended to their own
        /// blobServiceURL. An exception ends the loop for the remaining files, while entries
        /// already processed keep what they got.
        /// </summary>
        private void PrepareAssetBundleURLsForPlatforms(ShowFileListEvent inEvent)
        {
            try
            {
                if (inEvent == null)
                {
                    return;
                }

                if (inEvent.files == null)
                {
                    return;
                }
                
                for (int fi = 0; fi < inEvent.files.Length; ++fi)
                {
                    var singleFileData = inEvent.files[fi];

                    if (null != singleFileData)
                    {
                        // Only names whose extension is exactly ".ab" are handled; the comparison
                        // is case-sensitive.
                        if (Path.GetExtension(singleFileData.name) != ".ab")
                        {
                            continue;
                        }

                        if (null != singleFileData.blobData)
                        {
                            if (!string.IsNullOrEmpty(singleFileData.blobData.cdnServiceURL))
                            {
                                // Example: "car_windows.ab" looks for "car_android.ab" and then
                                // "car_ios.ab", so their CDN URLs land in that order.
                                if (singleFileData.name.EndsWith("_windows.ab"))
                                {
                                    AppendOtherPlatformAssetbundleCDN(singleFileData, singleFileData.name.Replace("_windows.ab", "_android.ab"), inEvent.files);
                                    AppendOtherPlatformAssetbundleCDN(singleFileData, singleFileData.name.Replace("_windows.ab", "_ios.ab"), inEvent.files);
                                }
                                else if (singleFileData.name.EndsWith("_android.ab"))
                                {
                                    AppendOtherPlatformAssetbundleCDN(singleFileData, singleFileData.name.Replace("_android.ab", "_windows.ab"), inEvent.files);
                                    AppendOtherPlatformAssetbundleCDN(singleFileData, singleFileData.name.Replace("_android.ab", "_ios.ab"), inEvent.files);
                                }
                                else if (singleFileData.name.EndsWith("_ios.ab"))
                                {
                                    AppendOtherPlatformAssetbundleCDN(singleFileData, singleFileData.name.Replace("_ios.ab", "_windows.ab"), inEvent.files);
                                    AppendOtherPlatformAssetbundleCDN(singleFileData, singleFileData.name.Replace("_ios.ab", "_android.ab"), inEvent.files);
                                }
                            }
                            else if (singleFileData.blobData.blobServiceURL != null)
                            {
                                // The count is read before any appending, so it caps each
                                // sibling's contribution at this entry's original number of URLs.
                                int cdnUrlCount = singleFileData.blobData.blobServiceURL.Length;
                                if (singleFileData.name.EndsWith("_windows.ab"))
                                {
                                    AppendOtherPlatformBlobURL(singleFileData, cdnUrlCount, singleFileData.name.Replace("_windows.ab", "_android.ab"), inEvent.files);
                                    AppendOtherPlatformBlobURL(singleFileData, cdnUrlCount, singleFileData.name.Replace("_windows.ab", "_ios.ab"), inEvent.files);
                                }
                                else if (singleFileData.name.EndsWith("_android.ab"))
                                {
                                    AppendOtherPlatformBlobURL(singleFileData, cdnUrlCount, singleFileData.name.Replace("_android.ab", "_windows.ab"), inEvent.files);
                                    AppendOtherPlatformBlobURL(singleFileData, cdnUrlCount, singleFileData.name.Replace("_android.ab", "_ios.ab"), inEvent.files);
                                }
                                else if (singleFileData.name.EndsWith("_ios.ab"))
                                {
                                    AppendOtherPlatformBlobURL(singleFileData, cdnUrlCount, singleFileData.name.Replace("_ios.ab", "_windows.ab"), inEvent.files);
                                    AppendOtherPlatformBlobURL(singleFileData, cdnUrlCount, singleFileData.name.Replace("_ios.ab", "_android.ab"), inEvent.files);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("[PrepareAssetBundleCDNForPlatforms][Parse AssetBundle cdn url] " + e);
            }
        }

        /// <summary>
        /// Finds the first file named tryFindName and appends its CDN URL as one more element of
        /// self's cdnURLForPlatforms, creating the array on first use. The first name match ends
        /// the search whether or not it had a URL, and no match leaves self unchanged.
        /// </summary>
        private void AppendOtherPlatformAssetbundleCDN(SingleFileData self, string tryFindName, SingleFileData[] files)
        {
            for (int fi = 0; fi < files.Length; ++fi)
            {
                var singleFileData = files[fi];

                if (singleFileData.name == tryFindName)
                {
                    if (!string.IsNullOrEmpty(singleFileData.blobData.cdnServiceURL))
                    {
                        if (null == self.blobData.cdnURLForPlatforms)
                        {
                            self.blobData.cdnURLForPlatforms = new string[0];
                        }
                        int newAddUrlCount = 1;
                        // Example: an array holding one URL is resized to two, and the sibling's
                        // URL goes into index 1.
                        System.Array.Resize<string>(ref self.blobData.cdnURLForPlatforms, self.blobData.cdnURLForPlatforms.Length + newAddUrlCount);
                        self.blobData.cdnURLForPlatforms[self.blobData.cdnURLForPlatforms.Length - 1] = singleFileData.blobData.cdnServiceURL;
                        return;
                    }
                    else
                    {
                        Debug.LogError($"[AppendOtherPlatformAssetbundleCDN] file {tryFindName} missing cdn url.");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Appends up to originalSize blob URLs, taken from the start of a same-named sibling's
        /// blobServiceURL, to the end of self's array. Siblings without blob data or a URL array
        /// are skipped. The loop does not stop at a match, so every entry with that name
        /// contributes.
        /// </summary>
        private void AppendOtherPlatformBlobURL(SingleFileData self, int originalSize, string tryFindName, SingleFileData[] files)
        {
            for (int fi = 0; fi < files.Length; ++fi)
            {
                var singleFileData = files[fi];

                if (singleFileData.name != tryFindName)
                {
                    continue;
                }
                
                if (null == singleFileData.blobData)
                {
                    continue;
                }

                if (null == singleFileData.blobData.blobServiceURL)
                {
                    continue;
                }
                
                // Example: self had 3 URLs and the sibling has 2, so copySize is 2. Self is
                // resized to 5, and the sibling's two URLs fill indices 3 and 4.
                int copySize = originalSize > singleFileData.blobData.blobServiceURL.Length
                    ? singleFileData.blobData.blobServiceURL.Length
                    : originalSize;
                System.Array.Resize(ref self.blobData.blobServiceURL, self.blobData.blobServiceURL.Length + copySize);
                System.Array.Copy(singleFileData.blobData.blobServiceURL, 0, self.blobData.blobServiceURL, self.blobData.blobServiceURL.Length - copySize, copySize);
            }
        }

        /// <summary>
        /// Pairs a model zip with its mobile variant, such as "chair.zip" with "chair_mobile.zip",
        /// and shares URLs the same way as the asset bundle pass. An entry with its own CDN URL
        /// gets the sibling's CDN URL; otherwise it gets sibling blob URLs capped at its own count.
        /// Null input returns before the try.
        /// </summary>
        private void PrepareOriginalModelURLsForPlatforms(ShowFileListEvent inEvent)
        {
            if (inEvent == null)
            {
                return;
            }

            if (inEvent.files == null)
            {
                return;
            }

            try
            {
                for (int fi = 0; fi < inEvent.files.Length; ++fi)
                {
                    var singleFileData = inEvent.files[fi];

                    if (singleFileData != null)
                    {
                        if (Path.GetExtension(singleFileData.name) != ".zip")
                        {
                            continue;
                        }

                        if (singleFileData.blobData != null)
                        {
                            if (!string.IsNullOrEmpty(singleFileData.blobData.cdnServiceURL))
                            {
                                // The "_mobile.zip" test must come first, because those names also
                                // end with ".zip".
                                if (singleFileData.name.EndsWith("_mobile.zip"))
                                {
                                    AppendOtherPlatformAssetbundleCDN(singleFileData, singleFileData.name.Replace("_mobile.zip", ".zip"), inEvent.files);
                                }
                                else if (singleFileData.name.EndsWith(".zip"))
                                {
                                    AppendOtherPlatformAssetbundleCDN(singleFileData, singleFileData.name.Replace(".zip", "_mobile.zip"), inEvent.files);
                                }
                            }
                            else if (singleFileData.blobData.blobServiceURL != null)
                            {
                                int cdnUrlCount = singleFileData.blobData.blobServiceURL.Length;
                                if (singleFileData.name.EndsWith("_mobile.zip"))
                                {
                                    AppendOtherPlatformBlobURL(singleFileData, cdnUrlCount, singleFileData.name.Replace("_mobile.zip", ".zip"), inEvent.files);
                                }
                                else
                                {
                                    // Reached by every zip not ending in "_mobile.zip", since the
                                    // extension check above already guaranteed ".zip".
                                    AppendOtherPlatformBlobURL(singleFileData, cdnUrlCount, singleFileData.name.Replace(".zip", "_mobile.zip"), inEvent.files);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("[PrepareOriginalModelCDNForPlatforms][Parse Original Model cdn url] " + e);
            }
        }
        
        private void AppendOtherPlatformOriginalModelCDN(SingleFileData self, string tryFindName, SingleFileData[] files)
        {
            for (int fi = 0; fi < files.Length; ++fi)
            {
                var singleFileData = files[fi];

                if (singleFileData.name == tryFindName)
                {
                    if (!string.IsNullOrEmpty(singleFileData.blobData.cdnServiceURL))
                    {
                        if (null == self.blobData.cdnURLForPlatforms)
                        {
                            self.blobData.cdnURLForPlatforms = new string[0];
                        }
                        int newAddUrlCount = 1;
                        System.Array.Resize<string>(ref self.blobData.cdnURLForPlatforms, self.blobData.cdnURLForPlatforms.Length + newAddUrlCount);
                        self.blobData.cdnURLForPlatforms[self.blobData.cdnURLForPlatforms.Length - 1] = singleFileData.blobData.cdnServiceURL;
                        return;
                    }
                    else
                    {
                        Debug.LogError($"[AppendOtherPlatformOriginalModelCDN] file {tryFindName} missing cdn url.");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Only the blocker is lowered; the slots keep whatever they showed before.
        /// </summary>
        private void OnGetFileListRequestError(string inErr)
        {
            Debug.LogError($"[PDSPanelFileBrowserController][OnGetFileListRequestError] inErr : {inErr}");
            
            panelView.SetBlockerActive(false);
        }

        /// <summary>
        /// Sends the same open-then-close pair of events, in the same order, as the model
        /// displayer's open button, with this panel's object as the source.
        /// </summary>
        public void OnCloseBtnPressUp()
        {
            Debug.Log($"[PDSPanelFileBrowserController][OnCloseBtnPressUp]");
            EventBus.TriggerEvent(new PDSOpenFileBrowserPanelEvent(Hand.RIGHT, this.gameObject));
            EventBus.TriggerEvent(new PDSClosePanelEvent(PDSClosePanelEvent.PanelType.FileBrowser));
        }

        /// <summary>
        /// Stops any preview still loading, then hides every file displayer of the preview slot.
        /// </summary>
        public void HideAndClearPreview()
        {
            previewSlot.StopLoadingPreview();
            previewSlot.HideAllFileDisplayer();
        }

        public void ShowFileInPreview(SingleFileData inData)
        {
            previewSlot.ShowFilePreview(inData);
        }

        public void OnOpenPptFileContentWindowPressUp()
        {
            Debug.Log($"[PDSPanelFileBrowserController][OnOpenPptFileContentWindowPressUp]");

            string title = "test";
            EventBus.TriggerEvent(new PDSCreatePptFileWindowEvent(Hand.RIGHT, this.gameObject, title));
        }
        
        public void OnOpenPdfFileContentWindowPressUp()
        {
            Debug.Log($"[PDSPanelFileBrowserController][OnOpenPdfFileContentWindowPressUp]");

            string title = "test";
            EventBus.TriggerEvent(new PDSCreatePdfFileWindowEvent(Hand.RIGHT, this.gameObject, title));
        }
        
        public void OnOpenMovFileContentWindowPressUp()
        {
            Debug.Log($"[PDSPanelFileBrowserController][OnOpenMovFileContentWindowPressUp]");

            string title = "test";
            EventBus.TriggerEvent(new PDSCreateMovFileWindowEvent(Hand.RIGHT, this.gameObject, title));
        }
        
        public void OnOpenModelFileContentWindowPressUp()
        {
            Debug.Log($"[PDSPanelFileBrowserController][OnOpenModelFileContentWindowPressUp]");

            string title = "test";
            EventBus.TriggerEvent(new PDSCreateModelFileWindowEvent(Hand.RIGHT, this.gameObject, title));
        }
        
        /// <summary>
        /// Disabling the collider takes the scroll area out of physics raycasts until it is enabled
        /// again.
        /// </summary>
        public void SetFileScrollingEnable(bool inEnable)
        {
            fileScrollingArea.enabled = inEnable;
        }
    }
}
