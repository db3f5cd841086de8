/*
 * Shows legal documents on a VR menu and runs the agree-to-terms confirmation step. At Start,
 * LegalInfosInit fills one URL, title and zoom entry per LegalInfoType. OpenLegalInfo then points
 * a single shared web view at the chosen entry, or, when UseWebpage is false, opens a separate
 * legacy menu for that document. The open, close, retry and resume paths all share
 * currentlyUsingWebpage and isClosed, and every asynchronous callback checks isClosed so nothing
 * loads after CloseLegalInfo. The confirmation menu is created lazily, and its answer, or a
 * LegalAgreeClickEvent from the EventBus, always ends in LegalConfirmCallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommonComponent;
using SmartLocalization;
using UnityEngine;
using UnityEngine.Events;
using VRMeeting.Menu;
using VRMeeting.Events.UI;

namespace VRMeeting
{
	public class VRMeetingLegalInfoManager : MonoBehaviour
	{
		/// <summary>
		/// The document shown in the web view, used by retries, resume and the zoom step. COUNT
		/// means no document has been opened yet, and the resume handler skips reloading while it
		/// holds that value.
		/// </summary>
		private LegalInfoType currentlyUsingWebpage = LegalInfoType.COUNT;

		/// <summary>
		/// Each member's integer value is its index into legalInfos, so the order here must match
		/// the indices assigned in LegalInfosInit.
		/// </summary>
		public enum LegalInfoType
		{
			EULA,
			Privacy_Policy,
			HTC_Accounts_Terms_and_conditions,
			Service_Agreement,
			Terms_of_Use,
			/// <summary>
			/// Not a document: it gives the array length and serves as the out-of-range and "none
			/// open" value.
			/// </summary>
			COUNT
		}

		private GameObject legalMenu;
		private ThirdPartyLegalConfirmMenuController thirdPartyLegalConfirmMenuController;
		/// <summary>
		/// Guards InstantiateLegalInfoMenu so the info menus are instantiated only once, however
		/// often OpenLegalInfo runs.
		/// </summary>
		private bool isInitLegalInfoMenu = false;

		/// <summary>
		/// Receives the final agree or decline result from OnIAgreeCallback, whether it came from
		/// the confirm menu or from the event bus.
		/// </summary>
		public Action<bool> LegalConfirmCallback { get; set; }

		[SerializeField] private Transform LegalMenuTrans;

		private bool UseWebpage = true;
		/// <summary>
		/// A PDF open-parameters fragment asking the viewer to fit the page and hide its toolbars
		/// and panes; it is appended only on platforms where the code chooses to.
		/// </summary>
		private string PDFfittingULR = "#view=fit&toolbar=0&statusbar=0&messages=0&navpanes=0&scrollbar=0";

		/// <summary>
		/// One table row per document. Zoom is applied after a page finishes loading, and
		/// LegacyLegalInfoMenuController is set only in non-webpage mode.
		/// </summary>
		public class LegalInfo
		{
			public string URL;
			public string MenuTitle;
			public float Zoom;
			public ThirdPartyLegalInfoMenuController LegacyLegalInfoMenuController = null;
		}
		LegalInfo[] legalInfos;

		private Transform webViewTransform = null;
		private IWebViewController webViewController = null;
		private SelteRen.WebViewActionsController webViewActionsController = null;


		/// <summary>
		/// Pixel size of the web view texture, passed to the web view Init.
		/// </summary>
		private static Vector2Int webPageRes = new Vector2Int(1768, 1600);
		/// <summary>
		/// Converts pixels to world scale at 1000 pixels per unit, giving 1768 and 1600 pixels
		/// scales of 1.768 by 1.6, so the quad keeps the texture's aspect ratio.
		/// </summary>
		private Vector3 webpageScale = new Vector3(webPageRes.x / 1000f, webPageRes.y / 1000f, 1f);

		private WebpageLegalInfoMenuController webpageLegalInfoMenuController = null;
		/// <summary>
		/// Set by CloseLegalInfo and cleared by OpenLegalInfo; load callbacks, retries and the
		/// initialized handlers all stop early while it is true.
		/// </summary>
		private bool isClosed = false;
		/// <summary>
		/// When set, CheckLegalMenuAgreed shows the confirm menu even if the user has already
		/// agreed.
		/// </summary>
		[SerializeField] private bool debugUnsetting;

		/// <summary>
		/// Cached by the instance getter so FindObjectOfType runs only until a manager is found.
		/// </summary>
		private static VRMeetingLegalInfoManager manager = null;

		// Singleton
		public static VRMeetingLegalInfoManager instance
		{
			get
			{
				// Unity's overloaded bool test also treats a destroyed manager as missing, so a
				// new lookup runs after the old one is destroyed.
				if (!manager)
				{
					// If no active manager exists, the error is logged and the getter returns
					// null, so callers must handle that.
					manager = FindObjectOfType(typeof(VRMeetingLegalInfoManager)) as VRMeetingLegalInfoManager;
					if (!manager)
					{
						Debug.LogError("There need to be one active VRMeetingLegalInfoManager script on a GameObject in your scene.");
					}
				}
				return manager;
			}
		}

		private void Start()
		{
			// The table must exist before anything can open a document or react to a load failure.
			LegalInfosInit();
			// setup webpage info menu
			if (UseWebpage)
			{
				InstantiateWebview();
			}
			// Lets an agree click raised elsewhere in the app take the same path as the confirm
			// menu's own callback.
			EventBus.StartListeningEvent<LegalAgreeClickEvent>(OnEventAgreeClicked);
		}

		private void Destroy()
		{
			EventBus.StopListeningEvent<LegalAgreeClickEvent>(OnEventAgreeClicked);
		}

		private void LegalInfosInit()
		{
			// 0 : EULA
			legalInfos = new LegalInfo[(int)LegalInfoType.COUNT];
			// On iPhone the EULA URL is used bare; every other platform gets the PDF fitting
			// fragment.
			legalInfos[0] = new LegalInfo();
			// This platform test differs from the later entries, which also leave out the fragment
			// on Android.
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				legalInfos[0].URL = "https://assets.vendor.example/static-misc/documents/Sync-App-EULA-and-PP-Language-(Phone-iOS-Android)-FINAL.pdf";
			}
			else
			{
				legalInfos[0].URL = "https://assets.vendor.example/static-misc/documents/Sync-App-EULA-and-PP-Language-(Phone-iOS-Android)-FINAL.pdf" + PDFfittingULR;
			}
			legalInfos[0].MenuTitle = "<u>EULA</u>";
			legalInfos[0].Zoom = 1.75f;

			// 1 : Privacy Policy
			string url;
			// This start-up choice uses the system language, and any Chinese variant maps to the
			// traditional-Chinese URL. Opening the document replaces it with a choice based on the
			// app's loaded culture.
			if (IsLanguageChinese())
			{
				url = UrlUtils.PrivacyCHT;
			}
			else
			{
				url = UrlUtils.PrivacyEN;
			}

			string menuTitle;
			if (IsLanguageChinese())
			{
				menuTitle = "<u>隱私權政策</u>";
			}
			else
			{
				menuTitle = "<u>Privacy Policy</u>";
			}
			
			legalInfos[1] = new LegalInfo();
			legalInfos[1].URL = url;
			legalInfos[1].MenuTitle = menuTitle;
			legalInfos[1].Zoom = 1.75f;


			// 2 : Accounts Terms and conditions
			legalInfos[2] = new LegalInfo();
			legalInfos[2].URL = "https://account.vendor.example/legaldoc/terms-and-conditions";
			legalInfos[2].MenuTitle = "<u>NORVEX ACCOUNT'S TERMS AND CONDITIONS</u>";
			legalInfos[2].Zoom = 1.75f;


			// 3 : Service Agreement
			string url2;
			if (IsLanguageChinese())
			{
				url2 = "https://docs.google.com/viewer?url=https://business.vendor.example/documents/global_tw_zhtw/terms/terms-of-use";
			}
			else
			{
				url2 = "https://docs.google.com/viewer?url=https://business.vendor.example/documents/global_us_enus/terms/terms-of-use";
			}
			// Only desktop and other non-mobile platforms get the fitting fragment appended.
			if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
			{
				url2 += PDFfittingULR;
			}

			string menuTitle2 = "<u>SERVICE AGREEMENT</u>";
			legalInfos[3] = new LegalInfo();
			legalInfos[3].URL = url2;
			legalInfos[3].MenuTitle = menuTitle2;
			legalInfos[3].Zoom = 1.75f;


			// 4 : Terms of Use
			string url3;
			if (IsLanguageChinese())
			{
				url3 = UrlUtils.VRTermsOfUseCHT;
			}
			else
			{
				url3 = UrlUtils.VRTermsOfUseEN;
			}
			if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
			{
				url3 += PDFfittingULR;
			}

			string menuTitle3;
			if (IsLanguageChinese())
			{
				menuTitle3 = "<u>House of Light 使用條款</u>";
			}
			else
			{
				menuTitle3 = "<u>House of Light Terms of Use</u>";
			}
			
			legalInfos[4] = new LegalInfo();
			legalInfos[4].URL = url3;
			legalInfos[4].MenuTitle = menuTitle3;
			legalInfos[4].Zoom = 1.75f;
		}

		/// <summary>
		/// Reads the device language only; the app's chosen culture is handled by the Update
		/// methods at the end of the class.
		/// </summary>
		private bool IsLanguageChinese()
		{
			return Application.systemLanguage == SystemLanguage.ChineseTraditional || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.Chinese;
		}

		private bool IsLanguageChineseSimplified()
		{
			return Application.systemLanguage == SystemLanguage.ChineseSimplified;
		}

		private void InstantiateLegalConfirmMenu()
		{
			Debug.LogFormat("[VRMeetingLegalInfoManager::InstantiateLegalConfirmMenu]");

			if (legalMenu == null)
			{
				// Created under LegalMenuTrans on the first call, then reused.
				legalMenu = legalMenu = Instantiate(VRMeetingPrefabManager.instance.LobbyPrefab.MenuPrefabsCategory.thirdPartyLegalConfirmMenuPrefab, LegalMenuTrans);
			}
			if (thirdPartyLegalConfirmMenuController == null)
			{
				thirdPartyLegalConfirmMenuController = legalMenu.GetComponent<ThirdPartyLegalConfirmMenuController>();
				// The handler is subscribed once, when the controller is first fetched, and
				// OnDestroy unsubscribes it.
				thirdPartyLegalConfirmMenuController.IAgreeCallback += OnIAgreeCallback;
				// The menu starts hidden; OpenLegalMenu shows it.
				thirdPartyLegalConfirmMenuController.Close();
			}
		}

		private void InstantiateLegalInfoMenu()
		{
			Debug.LogFormat("[VRMeetingLegalInfoManager::InstantiateLegalInfoMenu]");

			if (isInitLegalInfoMenu)
			{
				return;
			}
			isInitLegalInfoMenu = true;

			// Webpage mode needs only one shared menu. Legacy mode creates one menu per document
			// from indices 0 to 3, and only EULA and Privacy Policy get page textures.
			if (UseWebpage)
			{
				GameObject tempObj = Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.webpageLegalInfoMenuPrefab, LegalMenuTrans);
				webpageLegalInfoMenuController = tempObj.GetComponent<WebpageLegalInfoMenuController>();
				webpageLegalInfoMenuController.Close();
			}
			else
			{
				GameObject legalInfoMenu = Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.thirdPartyLegalInfoMenuPrefab, LegalMenuTrans);
				// EULA
				legalInfos[0].LegacyLegalInfoMenuController = legalInfoMenu.GetComponent<ThirdPartyLegalInfoMenuController>();
				legalInfos[0].LegacyLegalInfoMenuController.SetTitleText(legalInfos[0].MenuTitle);
				legalInfos[0].LegacyLegalInfoMenuController.SetPageTexturesByResourcePath("ScriptableObjects/TexturesEULA");
				legalInfos[0].LegacyLegalInfoMenuController.Close();

				// Privacy policy
				legalInfoMenu = Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.thirdPartyLegalInfoMenuPrefab, LegalMenuTrans);
				legalInfos[1].LegacyLegalInfoMenuController = legalInfoMenu.GetComponent<ThirdPartyLegalInfoMenuController>();
				legalInfos[1].LegacyLegalInfoMenuController.SetTitleText(legalInfos[1].MenuTitle);
				legalInfos[1].LegacyLegalInfoMenuController.SetPageTexturesByResourcePath("ScriptableObjects/TexturesPrivacyPolicy");
				legalInfos[1].LegacyLegalInfoMenuController.Close();

				// Accounts Terms and conditions
				legalInfoMenu = Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.thirdPartyLegalInfoMenuPrefab, LegalMenuTrans);
				legalInfos[2].LegacyLegalInfoMenuController = legalInfoMenu.GetComponent<ThirdPartyLegalInfoMenuController>();
				legalInfos[2].LegacyLegalInfoMenuController.SetTitleText(legalInfos[2].MenuTitle);
				legalInfos[2].LegacyLegalInfoMenuController.Close();

				// Service Agreement (single page)
				legalInfoMenu = Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.thirdPartyLegalInfoMenuPrefab, LegalMenuTrans);
				legalInfos[3].LegacyLegalInfoMenuController = legalInfoMenu.GetComponent<ThirdPartyLegalInfoMenuController>();
				legalInfos[3].LegacyLegalInfoMenuController.SetTitleText(legalInfos[3].MenuTitle);
				legalInfos[3].LegacyLegalInfoMenuController.Close();
			}
		}

		private void InstantiateWebview()
		{
			GameObject go = Instantiate(VRMeetingPrefabManager.instance.InitPrefab.WebviewPrefabsCategory.legalWebview, LegalMenuTrans);
			webViewTransform = go.transform;

			webViewController = go.GetComponent<IWebViewController>();
			// The actions controller sits on the web view's own object, not on the wrapper prefab,
			// so it is fetched through GetWebView.
			webViewActionsController = webViewController.GetWebView().GetComponent<SelteRen.WebViewActionsController>();

			// The web view object is kept active from Start on, and only its contents are shown or
			// hidden later through webViewActionsController.
			webViewController.gameObject.SetActive(true);
			InitWebView();
		}


		/// <summary>
		/// Initialises the web view at webPageRes and subscribes the load-failure retry.
		/// OpenLegalInfo calls it again when the view is not initialised.
		/// </summary>
		public void InitWebView()
		{
			if (UseWebpage)
			{
				SelteRen.WebView.WebViewParamInit param = new SelteRen.WebView.WebViewParamInit();
				param.height = webPageRes.y;
				param.width = webPageRes.x;
				webViewController.GetWebView().Init(param);

				webViewController.GetWebView().AddOnLoadFailed(OnLoadPageFail);
			}
		}

		/// <summary>
		/// Reverses InitWebView by unsubscribing the retry handler before UnInit.
		/// </summary>
		public void UinitWebView()
		{
			if (UseWebpage)
			{
				webViewController.GetWebView().RemoveOnLoadFailed(OnLoadPageFail);
				webViewController.GetWebView().UnInit();
			}
		}
		/// <summary>
		/// Starts a retry for every failure while a document is open, so a lasting failure keeps
		/// retrying once a second until CloseLegalInfo sets isClosed.
		/// </summary>
		private void OnLoadPageFail()
		{
			// might be no internet
			if (isClosed)
			{
				return;
			}
			Debug.Log($"[VRMeetingLegalInfoManager::OnLoadPageFail] load page fail, set url again");
			StartCoroutine(StartReloadPage());
		}

		private IEnumerator StartReloadPage()
		{
			// The one-second delay spaces out retries, and isClosed is checked again afterwards
			// because the menu may have closed during the wait.
			yield return new WaitForSeconds(1f);
			if (isClosed)
			{
				yield break;
			}
			Debug.Log($"[VRMeetingLegalInfoManager::StartReloadPage] start load page");
			// Reloads whatever document is current now, which may differ from the one that failed.
			SetUrlAndZoomAndTitle(currentlyUsingWebpage);
		}

		public void OpenLegalInfo(LegalInfoType legalInfoType, Transform anchor, Action CloseCallback)
		{
			// Takes the anchor's world pose, and its lossyScale becomes the menu's localScale.
			OpenLegalInfo(legalInfoType, anchor.position, anchor.rotation, anchor.lossyScale, CloseCallback);
		}

		public void OpenLegalInfo(LegalInfoType legalInfoType, Vector3 anchorPosition, Quaternion anchorRotation, Vector3 anchorScale, Action CloseCallback)
		{
			// Runs before validation, so even a rejected call creates the menus once.
			InstantiateLegalInfoMenu();

			if (legalInfoType < 0 || legalInfoType >= LegalInfoType.COUNT)
			{
				Debug.LogErrorFormat("[VRMeetingLegalInfoManager::OpenLegalInfo] legalInfoType incorrect");
				return;
			}

			if (UseWebpage)
			{
				// Cleared first so that the initialized handler and the load callbacks started
				// below are not ignored.
				isClosed = false;
				currentlyUsingWebpage = legalInfoType;
				Transform tr = webpageLegalInfoMenuController.transform;

				tr.position = anchorPosition;
				tr.rotation = anchorRotation;
				tr.localScale = anchorScale;

				webViewTransform.position = webpageLegalInfoMenuController.GetWebViewAnchor().position;
				webViewTransform.rotation = webpageLegalInfoMenuController.GetWebViewAnchor().rotation;
				// The web view is placed on the menu's anchor and its world scale is multiplied by
				// webpageScale, so the page size follows both the anchor and the pixel aspect
				// ratio.
				webViewTransform.localScale = Vector3.Scale(webpageLegalInfoMenuController.GetWebViewAnchor().lossyScale, webpageScale);

				webViewController.GetWebView().SetInteractive(true);
				// If the view is not ready, loading is deferred to its initialized event. Each
				// such call adds another handler, and each handler loads the type captured for
				// that call.
				if (!webViewController.GetWebView().IsInitialized())
				{
					webViewController.GetWebView().initialized += (object sender, EventArgs e) => {
						if (isClosed)
						{
							return;
						}
						SetUrlAndZoomAndTitle(legalInfoType);
					};
					InitWebView();
				}
				else
				{
					SetUrlAndZoomAndTitle(legalInfoType);
				}

				// The title is read now, but for Privacy Policy, Terms of Use and account terms,
				// SetUrlAndZoomAndTitle may update the stored title afterwards, and that update
				// does not reach this menu.
				webpageLegalInfoMenuController.SetTitleText(legalInfos[(int)legalInfoType].MenuTitle);
				webViewController.UpdateWebViewRenderQueue();
				// When the menu finishes closing by itself, it tidies the web view through
				// CloseLegalInfo before telling the caller.
				webpageLegalInfoMenuController.CloseCompleteCallback = delegate ()
				{
					CloseLegalInfo(currentlyUsingWebpage);
					CloseCallback?.Invoke();
				};
				webpageLegalInfoMenuController.Open();
			}
			else if(legalInfoType == LegalInfoType.HTC_Accounts_Terms_and_conditions)
            {
				// In legacy mode the account terms document is not shown, and the caller's close
				// callback runs at once.
				CloseCallback?.Invoke();
			}
            else
            {
				// In legacy mode the caller's callback is handed straight to that document's menu.
				legalInfos[(int)legalInfoType].LegacyLegalInfoMenuController.CloseCompleteCallback = CloseCallback;
				Transform tr = legalInfos[(int)legalInfoType].LegacyLegalInfoMenuController.transform;
				tr.position = anchorPosition;
				tr.rotation = anchorRotation;
				tr.localScale = anchorScale;
				legalInfos[(int)legalInfoType].LegacyLegalInfoMenuController.Open();
			}
		}

		private void SetUrlAndZoomAndTitle(LegalInfoType legalInfoType)
		{
			// Blocks late calls from the retry coroutine or from initialized handlers after the
			// menu is closed.
			if (isClosed)
			{
				Debug.LogErrorFormat("[VRMeetingLegalInfoManager::SetUrlAndZoom] isClosed return");
				return;
			}

			// These three documents get their URL and title again from the app's loaded culture on
			// every load. EULA and Service Agreement keep their start-up values.
			if (legalInfoType == LegalInfoType.Privacy_Policy)
			{
				UpdatePrivacyPolicyTitleByUserSettingsLanguage();
				UpdatePrivacyPolicyUrlByUserSettingsLanguage();
			}
			else if (legalInfoType == LegalInfoType.Terms_of_Use)
			{
				UpdateTermsOfUseTitleByUserSettingsLanguage();
				UpdateTermsOfUseUrlByUserSettingsLanguage();
			}
			else if (legalInfoType == LegalInfoType.HTC_Accounts_Terms_and_conditions)
			{
				UpdateHTCAccountsTermsAndConditionsTitleByUserSettingsLanguage();
				UpdateHTCAccountsTermsAndConditionsUrlByUserSettingsLanguage();
			}

			// The URL is read after the language refresh above, so the refreshed value is the one
			// loaded.
			webViewController.GetWebView().SetUserAgent(true);
			webViewController.GetWebView().SetUrl(legalInfos[(int)legalInfoType].URL, true, (bool onLoaded) =>
			{
				if (isClosed)
				{
					Debug.LogErrorFormat("[VRMeetingLegalInfoManager::SetUrl] isClosed return");
					return;
				}
				if (onLoaded)
				{
					// Zoom comes from currentlyUsingWebpage at load time, not from the type passed
					// in, so a newer selection decides the zoom.
					webViewController.GetWebView().Zoom(legalInfos[(int)currentlyUsingWebpage].Zoom);
					webViewActionsController.Show(true, true);
				}
			});
		}

		/// <summary>
		/// In webpage mode the type is only range-checked, since one shared view serves all
		/// documents; in legacy mode it picks which menu to close.
		/// </summary>
		public void CloseLegalInfo(LegalInfoType legalInfoType)
		{

			if (legalInfoType < 0 || legalInfoType >= LegalInfoType.COUNT)
			{
				Debug.LogErrorFormat("[VRMeetingLegalInfoManager::CloseLegalInfo] legalInfoType incorrect");
				return;
			}
			if (UseWebpage)
			{
				// Set before anything else so that pending loads and retries are dropped.
				isClosed = true;
				// Hiding and resetting zoom to 1 touch the page, so they are skipped when the view
				// was never initialised.
				if (webViewController.GetWebView().IsInitialized())
				{
					webViewActionsController.Show(false, true);
					webViewController.GetWebView().Zoom(1.0f);
				}
				// Cleared before Close, so no completion raised by this Close can re-enter
				// CloseLegalInfo through the delegate set in OpenLegalInfo.
				webpageLegalInfoMenuController.CloseCompleteCallback = null;
				webpageLegalInfoMenuController.Close();
			}
			else
			{
				legalInfos[(int)legalInfoType].LegacyLegalInfoMenuController.CloseCompleteCallback = null;
				legalInfos[(int)legalInfoType].LegacyLegalInfoMenuController.Close();
			}
		}

		/// <summary>
		/// Only the confirm menu's subscription is cleaned up here; the EventBus listener is
		/// removed only by the Destroy method above.
		/// </summary>
		private void OnDestroy()
		{
			Debug.LogFormat("[VRMeetingLegalInfoManager::OnDestory]");
			if (thirdPartyLegalConfirmMenuController != null)
			{
				thirdPartyLegalConfirmMenuController.IAgreeCallback -= OnIAgreeCallback;
				thirdPartyLegalConfirmMenuController.Close();
				Destroy(thirdPartyLegalConfirmMenuController);
				thirdPartyLegalConfirmMenuController = null;
			}
		}

		/// <summary>
		/// The single exit for both agree sources: it closes the confirm menu before reporting, so
		/// the listener sees the menu already gone.
		/// </summary>
		private void OnIAgreeCallback(bool agree)
		{
			Debug.LogFormat("[VRMeetingLegalInfoManager::OnIAgreeCallback] agree:{0}", agree);
			CloseLegalMenu();

			LegalConfirmCallback?.Invoke(agree);
		}

		private void OnEventAgreeClicked(LegalAgreeClickEvent nowEvent)
		{
			Debug.LogFormat("[VRMeetingLegalInfoManager::OnEventAgreeClicked] agree:{0}", nowEvent.isAgree);
			OnIAgreeCallback(nowEvent.isAgree);
		}

		/// <summary>
		/// An already-agreed user skips the menu and gets an immediate true. Otherwise the menu
		/// opens and ShowLegalMenuEvent tells other listeners.
		/// </summary>
		public void CheckLegalMenuAgreed(bool agree)
		{
			if (!agree || debugUnsetting)
			{
				OpenLegalMenu();
				EventBus.TriggerEvent(new ShowLegalMenuEvent());
			}
			else
			{
				OnIAgreeCallback(true);
			}
		}

		/// <summary>
		/// Safe to call repeatedly, since InstantiateLegalConfirmMenu creates the menu only once.
		/// </summary>
		public void OpenLegalMenu()
		{
			Debug.LogFormat("[VRMeetingLegalInfoManager::OpenLegalMenu]");
			InstantiateLegalConfirmMenu();

			if (thirdPartyLegalConfirmMenuController != null)
			{
				thirdPartyLegalConfirmMenuController.Open();
			}
		}

		/// <summary>
		/// Does nothing if the confirm menu was never created.
		/// </summary>
		public void CloseLegalMenu()
		{
			Debug.LogFormat("[VRMeetingLegalInfoManager::CloseLegalMenu]");
			if (thirdPartyLegalConfirmMenuController != null)
			{
				thirdPartyLegalConfirmMenuController.Close();
			}
		}


		private void OnApplicationPause(bool inPause)
		{
			Debug.Log("[VRMeetingLegalInfoManager][OnApplicationPause] inPause : " + inPause);
			if (!UseWebpage)
			{
				return;
			}
			// Resume only subscribes a handler; it reloads the current page when the web view
			// raises initialized again. A handler is added on every resume.
			if (!inPause) //Resume
			{
				webViewController.GetWebView().initialized += (object sender, EventArgs e) => {
					if (isClosed)
					{
						return;
					}
					// Skips reloading while currentlyUsingWebpage is still COUNT, meaning nothing
					// has been opened yet.
					if (currentlyUsingWebpage < 0 || currentlyUsingWebpage >= LegalInfoType.COUNT)
					{
						return;
					}
					SetUrlAndZoomAndTitle(currentlyUsingWebpage);
				};
			}
			else //Pause
			{
				return;
			}
		}

		/// <summary>
		/// Chooses by the app's loaded culture code: zh-TW maps to CHT, zh-CN to CHS, and any other
		/// code falls back to EN.
		/// </summary>
		private void UpdatePrivacyPolicyUrlByUserSettingsLanguage()
		{
			// This overwrites the URL set in LegalInfosInit, including any fitting fragment
			// appended there.
			switch (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode)
			{
				case "zh-TW":
					legalInfos[1].URL = UrlUtils.PrivacyCHT;
					break;
				case "zh-CN":
					legalInfos[1].URL = UrlUtils.PrivacyCHS;
					break;
				default:
					legalInfos[1].URL = UrlUtils.PrivacyEN;
					break;
			}
		}

		private void UpdatePrivacyPolicyTitleByUserSettingsLanguage()
		{
			switch (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode)
			{
				case "zh-TW":
					legalInfos[1].MenuTitle = "<u>隱私權政策</u>";
					break;
				case "zh-CN":
					legalInfos[1].MenuTitle = "<u>隐私权政策</u>";
					break;
				default:
					legalInfos[1].MenuTitle = "<u>Privacy Policy</u>";
					break;
			}
		}

		/// <summary>
		/// Same culture mapping as the privacy title. The titles replace the ones set at start-up.
		/// </summary>
		private void UpdateTermsOfUseTitleByUserSettingsLanguage()
		{
			switch (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode)
			{
				case "zh-TW":
					legalInfos[4].MenuTitle = "<u>VIVE Sync 使用條款</u>";
					break;
				case "zh-CN":
					legalInfos[4].MenuTitle = "<u>VIVE Sync 使用条款</u>";
					break;
				default:
					legalInfos[4].MenuTitle = "<u>VIVE Sync Terms of Use</u>";
					break;
			}
		}

		/// <summary>
		/// Same culture mapping, and it replaces the URL and fitting fragment that LegalInfosInit
		/// set for Terms of Use.
		/// </summary>
		private void UpdateTermsOfUseUrlByUserSettingsLanguage()
		{
			switch (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode)
			{
				case "zh-TW":
					legalInfos[4].URL = UrlUtils.VRTermsOfUseCHT;
					break;
				case "zh-CN":
					legalInfos[4].URL = UrlUtils.VRTermsOfUseCHS;
					break;
				default:
					legalInfos[4].URL = UrlUtils.VRTermsOfUseEN;
					break;
			}
		}

		/// <summary>
		/// Updates the title and URL stored at index 2, using the same zh-TW, zh-CN and default
		/// mapping as the other Update methods.
		/// </summary>
		private void UpdateHTCAccountsTermsAndConditionsTitleByUserSettingsLanguage()
		{
			switch (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode)
			{
				case "zh-TW":
					legalInfos[2].MenuTitle = "<u>Norvex 帳號服務條款</u>";
					break;
				case "zh-CN":
					legalInfos[2].MenuTitle = "<u>Norvex 账户条款与条件</u>";
					break;
				default:
					legalInfos[2].MenuTitle = "<u>NORVEX ACCOUNT'S TERMS AND CONDITIONS</u>";
					break;
			}
		}

		private void UpdateHTCAccountsTermsAndConditionsUrlByUserSettingsLanguage()
		{
			switch (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode)
			{
				case "zh-TW":
					legalInfos[2].URL = UrlUtils.HtcAccountTermsCHT;
					break;
				case "zh-CN":
					legalInfos[2].URL = UrlUtils.HtcAccountTermsCHS;
					break;
				default:
					legalInfos[2].URL = UrlUtils.HtcAccountTermsEN;
					break;
			}
		}
	}
}
