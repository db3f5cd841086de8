/*
 * Shows a preview of a picture file inside a file browser panel. Show stores the display
 * parameters, then RequestOpenPicFile picks a CDN, regional blob or token-based web server source
 * and downloads into a temp folder under persistent data; OnDownloadPicComplete decodes the bytes
 * into currentTexture, retries once after a random delay if the result is tiny, scales it down to
 * fit 1920x1080 and wraps it in a sprite positioned by displayParam. currentTexture is created and
 * destroyed here: on Hide, on OnDestroy and before each reload. The open button hands the texture
 * to a new picture window and closes the browser.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using VRMeeting.Events.UI;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.Data;
using System;
using System.IO;

namespace VRMeeting.PDS.UI.Panel
{
public class PDSFileDisplayerForPic : PDSFileDisplayerBase
{
	[SerializeField]
	private Image displayImg;
	/// <summary>
	/// Texture decoded from the last download; this component creates and destroys it, and it is
	/// what the open button passes on.
	/// </summary>
	Texture2D currentTexture;
	/// <summary>
	/// Position and scale applied to the image after each successful load.
	/// </summary>
	private PDSDisplayPicParam displayParam;
	private readonly float mipmapBias;
	private readonly int anisotropicLevel = 16;
	/// <summary>
	/// Cleared at the start of every request and set only after a texture has been turned into the
	/// sprite, so it reports whether the current file is on screen.
	/// </summary>
	private bool imgDownloaded = false;
	/// <summary>
	/// Counts small-texture retries; the retry branch in OnDownloadPicComplete runs only while it
	/// is 0.
	/// </summary>
	private int retryCounter = 0;
	/// <summary>
	/// Handle of the pending retry, kept so a new retry can stop the old one and at most one is
	/// waiting.
	/// </summary>
	Coroutine delayRequestOpenPicFileAgainCoroutine = null;
	/// <summary>
	/// Set in OnDestroy and checked first in OnDownloadPicComplete, because the download callback
	/// can arrive after the object is gone.
	/// </summary>
	private bool isDestroyed = false; // To check if the parent gameobject of this script was destroyed
	/// <summary>
	/// Cached on first use by UpdateImagePosAndSize.
	/// </summary>
	private RectTransform imgRectTrans;

	public Texture2D CurrentTexture
	{
		get{ return currentTexture; }
	}
	
	public bool ImgDownloaded
	{
		get{ return imgDownloaded; }
	}

	public override void Show(
		 FileOpUiEvents.SingleFileData inFileData
		,object inOtherParam
		, CallbackDefs.ObjDelegate inCb = null
		, CallbackDefs.StringDelegate inErrCb = null)
	{
		Debug.Log("[PDSFileDisplayerForPic][Show]");

		base.Show(
			inFileData
			, inOtherParam
			);

		string filename = fileData.name;

		// A null argument or one of another type falls back to a default, so OnDownloadPicComplete
		// always has values to position with.
		displayParam = inOtherParam as PDSDisplayPicParam;
		if (displayParam == null) {
			displayParam = new PDSDisplayPicParam(0f, 0f, 1f, 1f);
		}

        // Applies the anisotropic level and bias to whatever texture the image already shows,
        // before the new download replaces it.
        if (null != displayImg && null != displayImg.mainTexture) {
            displayImg.mainTexture.anisoLevel = anisotropicLevel;
            displayImg.mainTexture.mipMapBias = mipmapBias;
            Debug.Log("[PDSFileDisplayerForPic][Show] displayImg.mainTexture.anisoLevel : " + displayImg.mainTexture.anisoLevel + ", mipmap : " + displayImg.mainTexture.mipmapCount);
        }

		// Do the jobs when downloaded
		RequestOpenPicFile(filename, fileData.underFolder, fileData.blobData, new WebRequestDownloadComplete(OnDownloadPicComplete) );

		// The button state is set from the private picture window count, whether or not the
		// download has finished.
		bool isOverLimit = CommonComponent.ManagerComponent<VRMeetingPDSContentWindowNumManager>.Instance.IsOverPrivatePicNumberLimit();
		if (isOverLimit) {
			Debug.Log("[PDSFileDisplayerForPic][Show] Over limit, disable the open button");
			EnableOpenBtn(false);
		} else {
			Debug.Log("[PDSFileDisplayerForPic][Show] Not over limit, enable the open button");
			EnableOpenBtn(true);
		}
	}

	public override void Hide()
	{
		Debug.Log("[PDSFileDisplayerForPic][Hide]");

		// The decoded texture is released immediately rather than at end of frame, before the base
		// class hides the panel.
		if (null != currentTexture) {
			DestroyImmediate(currentTexture);
			currentTexture = null;
		}
		base.Hide();
	}

	public void RequestOpenPicFile(string inFilename, string inUnderFolder, FileOpUiEvents.FileBlobInfoData inBlobInfoData, WebRequestDownloadComplete inCb)
	{
		// Reset first so ImgDownloaded stays false until OnDownloadPicComplete finishes building
		// the sprite for this request.
		imgDownloaded = false;

        // Check web request manager
		VRMeetingWebRequestManager webRequestManager = CommonComponent.ManagerComponent<WebRequestManager>.Instance as VRMeetingWebRequestManager;
        string regionKey = string.Empty;
		string fastUrl = string.Empty;
		// Without a manager the region key stays empty, which rules out the regional blob URL
		// below.
		if (null != webRequestManager) {
			regionKey = webRequestManager.GetFastAreaKey();
		}

		// Try to get fast host from blob info
		if (null != inBlobInfoData) {
			// Source order: CDN URL if present, else the blob URL for the region key, else fastUrl
			// stays empty and the token-based web server path is used.
			if (!string.IsNullOrEmpty(inBlobInfoData.cdnServiceURL)) {
				Debug.Log("[PDSFileDisplayerForPic][RequestOpenPicFile] CDN URL existed, use it");
				fastUrl = inBlobInfoData.cdnServiceURL;
			} else if (null != inBlobInfoData.blobServiceURL &&
				inBlobInfoData.blobServiceURL.Length > 0 &&
				!string.IsNullOrEmpty(regionKey)) {
				fastUrl = inBlobInfoData.GetBlobUrl(regionKey);
			}
		}
		Debug.Log("[PDSFileDisplayerForPic][RequestOpenPicFile] Fast url : " + fastUrl);

		VrMeetingWebServiceHelper service = new VrMeetingWebServiceHelper();
		FileOpUiEvents.DownloadFileBtnClickEvent tempDownloadFileBtnClickEvent = new FileOpUiEvents.DownloadFileBtnClickEvent();
		string fileNameString = inFilename;
        // Files land under persistentDataPath/temp, keeping any subfolders in the file name.
        string folderString = Path.Combine(Application.persistentDataPath, "temp");
		string landingPath = Path.Combine(folderString, fileNameString);
		// The full-path check rejects names that climb out of temp; for example, a file name of
		// ../x.png resolves beside temp, not inside it, so the request stops and reports an error
		// instead of downloading.
		if (!IsPathInsideFolder(folderString, landingPath)) {
			OnDownloadPictureError("Landing path is outside the temp folder : " + inFilename);
			return;
		}
		// Backslashes become forward slashes only after the containment check, then any subfolders
		// in the name are created so the download can write there.
		landingPath = PathProcess(landingPath);
		Directory.CreateDirectory(Path.GetDirectoryName(landingPath));

		tempDownloadFileBtnClickEvent.landingPath = landingPath;
		tempDownloadFileBtnClickEvent.filename = inFilename;
        tempDownloadFileBtnClickEvent.underFolder = inUnderFolder;

		if (string.IsNullOrEmpty(fastUrl)) {
			Debug.Log("[PDSFileDisplayerForPic][RequestOpenPicFile] Blob URL is empty, download from web server");

			// The web server path authenticates with the current file room's session token.
			var fileToken = new FileAndTokenData();
			fileToken.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
			fileToken.filepath = inFilename;
            fileToken.underFolder = inUnderFolder;

			service.DownloadFileWithTokenRequestEx(
				fileToken,
				tempDownloadFileBtnClickEvent,
				inCb : inCb, inErrCb : OnDownloadPictureError);
		} else {
			Debug.Log("[PDSFileDisplayerForPic][RequestOpenPicFile] Download from blob URL, url : " + fastUrl);
			service.DownloadFromUrl(
				fastUrl,
				tempDownloadFileBtnClickEvent,
				null,
				inCb,
				OnDownloadPictureError);
			return;
		}
	}

	public void OnDownloadPicComplete(byte[] inData, string inPath)
	{
		if (isDestroyed) {
			Debug.LogError("[PDSFileDisplayerForPic][OnDownloadPicComplete] The parent gameObject was destroyed, no need to execute the callback");
			return;
		}

		Debug.Log("[PDSFileDisplayerForPic][OnDownloadPicComplete] File size : " + (null != inData ? inData.Length : 0) + ", path : " + inPath);
		// Null or empty data ends the method without touching the old texture or setting
		// imgDownloaded.
		if (null != inData && inData.Length > 0) {
			Debug.Log("[PDSFileDisplayerForPic][OnDownloadPicComplete] Try to load as texture");

			// Destroy existed texture
			if (null != currentTexture) {
				Debug.Log("[PDSFileDisplayerForPic][OnDownloadPicComplete] Previous page existed, release it");
				GameObject.Destroy(currentTexture);
				currentTexture = null;
				ResourceUtils.UnloadUnusedAssets("PDSFileDisplayerForPic OnDownloadPicComplete");
			}

			// Create texture
			if (null == currentTexture) {
				// Starts at 2x2 with mipmaps; LoadImage resizes it to the decoded image's
				// dimensions.
				currentTexture = new Texture2D(2, 2, TextureFormat.ARGB32, true);
				currentTexture.mipMapBias = mipmapBias;
				currentTexture.anisoLevel = anisotropicLevel;
				currentTexture.name = "PicTex_" + inPath;
			}
	        currentTexture.LoadImage(inData);
	        Debug.Log("[PDSFileDisplayerForPic][OnDownloadPicComplete] currentTexture width : " + currentTexture.width + ", height : " + currentTexture.height);
	        Debug.Log("[PDSFileDisplayerForPic][OnDownloadPicComplete] retryCounter : " + retryCounter);
	        // A texture 8 pixels or less on either side is treated as a failed load: it is
	        // destroyed, any pending retry is stopped, and one new request is scheduled; later
	        // small loads fall through and are shown as they are.
	        if (retryCounter < 1) {	// For first try only
		        if (currentTexture.width <= 8 || currentTexture.height <= 8) {
		        	Debug.LogError("[PDSFileDisplayerForPic][OnDownloadPicComplete] Loaded a very small texture, need to re-download it again");
		        	GameObject.Destroy(currentTexture);
					currentTexture = null;
					
					if (null != delayRequestOpenPicFileAgainCoroutine) {
						StopCoroutine(delayRequestOpenPicFileAgainCoroutine);
						delayRequestOpenPicFileAgainCoroutine = null;
					}
					delayRequestOpenPicFileAgainCoroutine = StartCoroutine(DelayRequestOpenPicFileAgain(fileData));

					retryCounter += 1;
			        return;
		        }
		    }

			// Setup for transform
			int newWidth, newHeight;
			// Caps the image to 1920x1080 while keeping its aspect ratio; see DetermineNewSize.
			DetermineNewSize(currentTexture.width, currentTexture.height, out newWidth, out newHeight);
			
			if (currentTexture.width != newWidth || currentTexture.height != newHeight) {
				// currentTexture is replaced by the resized texture, which keeps the same name.
				currentTexture = ResizeTexture(currentTexture, newWidth, newHeight, currentTexture.name);
			}

	        // The sprite covers the whole texture with a centered pivot, 100 pixels per unit, a
	        // full-rect mesh and no border.
	        displayImg.sprite = Sprite.Create(
	                currentTexture,
	                new Rect(0, 0, currentTexture.width, currentTexture.height),
	                new Vector2(0.5f, 0.5f),
	                100.0f,
	                0,
	                SpriteMeshType.FullRect,
	                new Vector4(0, 0, 0, 0),
	                false);

			// displayParam is filled in Show, so the null branch only hits when this runs without
			// Show having been called.
			if (null != displayParam) {
				UpdateImagePosAndSize(displayParam.x, displayParam.y, displayParam.scaleX, displayParam.scaleY);
			} else {
				Debug.LogError("[PDSFileDisplayerForPic][OnDownloadPicComplete] displayParam is null");
			}

			imgDownloaded = true;
		}
	}

	/// <summary>
	/// Waits a random 1 to 3 seconds, then repeats the request for the same file with the same
	/// completion callback, re-entering OnDownloadPicComplete with retryCounter already at 1.
	/// </summary>
	private IEnumerator DelayRequestOpenPicFileAgain(FileOpUiEvents.SingleFileData inFileData)
	{
		float tempDelay = UnityEngine.Random.Range(1f, 3f);
		Debug.Log("[PDSFileDisplayerForPic][DelayRequestOpenPicFileAgain] tempDelay : " + tempDelay);
		yield return new WaitForSeconds(tempDelay);

		RequestOpenPicFile(inFileData.name, inFileData.underFolder, inFileData.blobData, new WebRequestDownloadComplete(OnDownloadPicComplete));
	}

	public void CopyTextureAndShowOnDisplayImg(Texture2D inTex)
	{
		Debug.Log("[PDSFileDisplayerForPic][CopyTextureAndShowOnDisplayImg][Enter]");
		if (null == inTex) {
			Debug.LogError("[PDSFileDisplayerForPic][CopyTextureAndShowOnDisplayImg] Input texture is null");
			return;
		}

		Debug.Log("[PDSFileDisplayerForPic][CopyTextureAndShowOnDisplayImg] inTex : " + inTex.width + ", " + inTex.height + ", format : " + inTex.format);
		currentTexture = null;
		// The copy matches the source's size and format, since Graphics.CopyTexture needs
		// compatible textures; it gets the same anisotropic and bias settings as downloaded
		// textures.
		currentTexture = new Texture2D(inTex.width, inTex.height, inTex.format, true);
		currentTexture.mipMapBias = mipmapBias;
		currentTexture.anisoLevel = anisotropicLevel;
		Graphics.CopyTexture(inTex, currentTexture);

        displayImg.sprite = Sprite.Create(
                currentTexture,
                new Rect(0, 0, currentTexture.width, currentTexture.height),
                new Vector2(0.5f, 0.5f),
                100.0f,
                0,
                SpriteMeshType.FullRect,
                new Vector4(0, 0, 0, 0),
                false);
		Debug.Log("[PDSFileDisplayerForPic][CopyTextureAndShowOnDisplayImg][Leave]");
	}

	/// <summary>
	/// Logs the error and raises a FileRequestErrorEvent on the event bus; both download routes and
	/// the path check report here.
	/// </summary>
	private void OnDownloadPictureError(string inError)
	{
		Debug.LogError("[PDSFileDisplayerForPic][OnDownloadPictureError] Error : " + inError);
		CommonComponent.EventBus.TriggerEvent<FileRequestErrorEvent>(
            new FileRequestErrorEvent("")
		);
	}

	/// <summary>
	/// Normalises Windows separators so the landing path uses forward slashes only.
	/// </summary>
	private string PathProcess(string p_path)
    {
        return p_path.Replace('\\', '/');
    }

	private bool IsPathInsideFolder(string inFolder, string inPath)
	{
		// A trailing separator is forced onto the folder so a sibling such as temp2 does not pass
		// as being inside temp; the comparison is ordinal and case-sensitive.
		string fullFolder = Path.GetFullPath(inFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		string fullPath = Path.GetFullPath(inPath);
		return fullPath.StartsWith(fullFolder, StringComparison.Ordinal);
	}

	/// <summary>
	/// Frees the texture and marks the component destroyed so late download callbacks return
	/// without doing anything.
	/// </summary>
	private void OnDestroy()
	{
		if (null != currentTexture) {
			DestroyImmediate(currentTexture);
			currentTexture = null;
		}
		isDestroyed = true;
	}

	public void OnOpenBtnClick()
	{
		Debug.Log("[PDSFileDisplayerForPic][OnOpenBtnClick]");

		// Send event to create picture window
		var dataPackage = new PDSPicDataPackage(
			fileData
			, currentTexture);

		PDSPanelFileBrowserController fileBrowserController = null;
		if (null != parentPanelGameObject) {
			fileBrowserController = parentPanelGameObject.GetComponent<PDSPanelFileBrowserController>();
		} else {
			Debug.LogError("[PDSFileDisplayerForPic][OnOpenBtnClick] No parentPanelGameObject");
		}

		// Check if the file browser is being dragging
		if (null != fileBrowserController && fileBrowserController.StatusBar.IsDragging()) {
			Debug.Log("[PDSFileDisplayerForPic][OnOpenBtnClick] The file browser is dragging, need to stop drag to put it in a new stack then create new content window");
			fileBrowserController.StatusBar.StopDragging();
		}

		CommonComponent.EventBus.TriggerEvent<PDSCreatePicFileWindowEvent>(
			new PDSCreatePicFileWindowEvent(
				CommonComponent.Hand.RIGHT
				, parentPanelGameObject
				, dataPackage)
		);

		// Check limit
		bool isOverLimit = CommonComponent.ManagerComponent<VRMeetingPDSContentWindowNumManager>.Instance.IsOverPrivatePicNumberLimit();
		if (isOverLimit) {
			Debug.Log("[PDSFileDisplayerForPic][OnOpenBtnClick] Over limit, disable the open button");
			EnableOpenBtn(false);
		} else {
			Debug.Log("[PDSFileDisplayerForPic][OnOpenBtnClick] Not over limit, enable the open button");
			EnableOpenBtn(true);
		}

		// Close the file browser
		if (null != fileBrowserController) {
			Debug.Log("[PDSFileDisplayerForPic][OnOpenBtnClick] Try to close file browser when open a content window");
			fileBrowserController.OnCloseBtnPressUp();
		} else {
			Debug.LogError("[PDSFileDisplayerForPic][OnOpenBtnClick] parentPanelGameObject is not a file browser");
		}

		// Send telemetry
		Debug.Log("[PDSFileDisplayerForPic][OnOpenBtnClick] Send telemetry");
		CommonComponent.EventBus.TriggerEvent<TelemetryOpenFileRequestEvent>(
			new TelemetryOpenFileRequestEvent(FileType.Picture)
		);
	}

	public void UpdateImagePosAndSize(float inX, float inY, float inScaleX, float inScaleY)
	{
		if (null == displayImg) {
			Debug.LogError("[PDSFileDisplayerForPic][UpdateImagePosAndSize] displayImg is null");
			return;
		}
		if (null == imgRectTrans) {
			imgRectTrans = displayImg.GetComponent<RectTransform>();
		}
		if (null == imgRectTrans) {
			Debug.LogError("[PDSFileDisplayerForPic][UpdateImagePosAndSize] imgRectTrans is null");
			return;
		}

		if (null != imgRectTrans) {
			// Position and scale are set in local space; only x and y change, and z is kept from
			// the current transform.
			imgRectTrans.localPosition = new Vector3(inX, inY, imgRectTrans.localPosition.z);
			imgRectTrans.localScale = new Vector3(inScaleX, inScaleY, imgRectTrans.localScale.z);
		}
	}

	public void ReEnableImg()
	{
		if (null != displayImg) {
			// Turning the Image off and on again runs its disable and enable handling, while it
			// ends up enabled as before.
			displayImg.enabled = false;
			displayImg.enabled = true;
		}
	}

	private void DetermineNewSize(int inWidth, int inHeight, out int newWidth, out int newHeight)
	{
		// Scales down to fit 1920x1080 keeping aspect ratio; images already within both limits, or
		// with a non-positive side, come back unchanged.
		Debug.Log("[PDSFileDisplayerForPic][DetermineNewSize][Enter] inWidth : " + inWidth + ", inHeight : " + inHeight);
		newWidth = inWidth;
		newHeight = inHeight;

		if (inWidth <= 0 || inHeight <= 0) {
			Debug.Log("[PDSFileDisplayerForPic][DetermineNewSize][Leave] inWidth or inHeight is smaller than 0");
			return;
		}

		float widthRatio = (float)inWidth / 1920;
		float heightRatio = (float)inHeight / 1080;

		if (widthRatio > 1 || heightRatio > 1) {
			// The larger ratio decides which side is pinned; e.g. 3840x1080 gives ratios 2 and 1,
			// so width becomes 1920 and height 1080*(1920/3840)=540.
			if (widthRatio >= heightRatio) {
				newWidth = 1920;
        		newHeight = (int)((float)inHeight * ((float)1920 / (float)inWidth));
			Debug.Log("[PDSFileDisplayerForPic][DetermineNewSize] Calc based on width, newWidth : " + newWidth + ", newHeight : " + newHeight);
			} else {
				// E.g. 1000x2160 gives ratios about 0.52 and 2, so height becomes 1080 and width
				// 1000*(1080/2160)=500; the int cast truncates any fraction.
				newHeight = 1080;
        		newWidth = (int)((float)inWidth * ((float)1080 / (float)inHeight));
				Debug.Log("[PDSFileDisplayerForPic][DetermineNewSize] Calc based on height, newWidth : " + newWidth + ", newHeight : " + newHeight);
			}
		} else {
			Debug.Log("[PDSFileDisplayerForPic][DetermineNewSize] width and height are both not over 1080p, no need to re-scale");
		}
		Debug.Log("[PDSFileDisplayerForPic][DetermineNewSize][Leave]");
	}
}
}
