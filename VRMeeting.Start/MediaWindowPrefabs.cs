/*
 * Turns the stack UI's web page, movie and virtual desktop window templates into working windows.
 * It adds views, controllers, status bars and image capture and render parts, then hooks buttons
 * and pointer events to handlers. Each window method adds its view and lets Parts fill the view's
 * unset fields with named children. Only after that does it look those children up by name.
 * StatusBar repeats the pattern on a StatusBar child. Fill builds all three windows before handing
 * each template's PDSUiStackObj to WindowsPrefabs.View, and ends with ModelPlacingPrefabs.Fill.
 */
using TMPro;
using UnityEngine;
using VRMeeting.PDS.UI;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.Panel;
using static VRMeeting.Start.WindowsPrefabs;

namespace VRMeeting.Start
{
    /// <summary>
    /// What the media windows' templates of the stack UI device hold: the web page window (its menu view, status bar
    /// with url and search bars, the web view it instantiates under its background, the tab handler showing the url,
    /// the search bar and the web view keyboard spawner) the movie window (its menu view with the movie plane and
    /// volume bar, and status bar) and the virtual desktop window.
    /// </summary>
    internal static class MediaWindowPrefabs
    {
        internal static void Fill(VRMeetingPrefabManager prefabManager)
        {
            WebPageWindow(prefabManager.PDSStackUiPrefabsCategory.pdsStackUiCntWinWebPageTemplate);
            MovieWindow(prefabManager.PDSStackUiPrefabsCategory.pdsStackUiCntWinMovTemplate);
            // The virtual desktop window also takes the stack UI device prefab, since its managers
            // and stream engine go on that device's children.
            VirtualDesktopWindow(prefabManager.PDSStackUiPrefabsCategory.pdsStackUiCntWinVirtualDesktopTemplate,
                prefabManager.DevicePrefabsCategory.pdsStackUiDevicePrefab);
            // The window controllers are PDSUiStackObj (StatusBar takes them as one), so
            // GetComponent finds one only after the window method has added it.
            WindowsPrefabs.View(prefabManager.PDSStackUiPrefabsCategory.pdsStackUiCntWinWebPageTemplate.GetComponent<PDSUiStackObj>());
            WindowsPrefabs.View(prefabManager.PDSStackUiPrefabsCategory.pdsStackUiCntWinMovTemplate.GetComponent<PDSUiStackObj>());
            WindowsPrefabs.View(prefabManager.PDSStackUiPrefabsCategory.pdsStackUiCntWinVirtualDesktopTemplate.GetComponent<PDSUiStackObj>());
            ModelPlacingPrefabs.Fill(prefabManager);
        }

        private static void WebPageWindow(GameObject window)
        {
            // WireHidden runs before Parts, and Parts fills only fields still null, so these three
            // keep what WireHidden gave them.
            PDSContentWindowWebPageMenuView menuView = window.AddComponent<PDSContentWindowWebPageMenuView>();
            // The message that YouTube is not served in China and the playlist button's hint: hidden until the view shows them.
            VRMeetingStart.WireHidden(menuView, "notSupportYoutubeChinaGo", window);
            VRMeetingStart.WireHidden(menuView, "playlistBtnHintGo", window);
            // The video buttons: hidden until the page plays a video.
            VRMeetingStart.WireHidden(menuView, "videoModeBtnsGo", window);
            // A bookmark menu's item: a button with the bookmark's title.
            GameObject bookmarkItem = UnityHost.NewPrefab("WebPageBookmarkItem");
            VRMeetingStart.Button(bookmarkItem);
            Child(bookmarkItem, "Title").AddComponent<TextMeshProUGUI>();
            VRMeetingStart.Wire(menuView, "bookmarkItemPrefab", bookmarkItem);
            // Parts gives each unset GameObject, text and serializable component field of the view
            // a child named after the field. The children looked up by name below must come from
            // these Parts calls or already be in the template.
            Parts(menuView, window);
            // The bookmark and playlist menu buttons show or hide their menus.
            VRMeetingStart.Button(window.transform.Find("bookmarkMenuBtnGo").gameObject);
            VRMeetingStart.Button(window.transform.Find("playlistMenuBtnGo").gameObject);
            VRMeetingStart.WireClicks(window.transform, ("bookmarkMenuBtnGo", menuView.OnBookmarkMenuBtnClick), ("playlistMenuBtnGo", menuView.OnPlaylistMenuBtnClick));
            // The active web view handler gets its own Parts pass over the same window.
            PDSContentWindowWebPageActiveWebViewHandler tabs = window.AddComponent<PDSContentWindowWebPageActiveWebViewHandler>();
            Parts(tabs, window);

            // The web view the controller instantiates is its own prefab, holding the web view,
            // its actions controller, a cursor presenter and a draggable.
            GameObject webViewPrefab = UnityHost.NewPrefab("WebPageWebView");
            webViewPrefab.AddComponent<SelteRen.WebView>();
            // The page size its prefab holds (read by the capture of a published page): the size the room's streams are encoded at.
            VRMeetingStart.Wire(webViewPrefab.GetComponent<SelteRen.WebView>(), "width", 1280);
            VRMeetingStart.Wire(webViewPrefab.GetComponent<SelteRen.WebView>(), "height", 720);
            webViewPrefab.AddComponent<SelteRen.WebViewActionsController>();
            webViewPrefab.AddComponent<SelteRen.CursorPresenter>();
            webViewPrefab.AddComponent<SelteRen.ScreenContentDraggable>();
            // The YouTube page handler: a YouTube video page is shared by its url (the others open it and follow its play).
            webViewPrefab.AddComponent<SelteRen.YoutubeWebViewActionHandler>();

            // The controller is added after the view and tab handler so it can be wired to both;
            // its bgObj is the window's Bg child.
            PDSContentWindowWebPageMenuController controller = window.AddComponent<PDSContentWindowWebPageMenuController>();
            VRMeetingStart.Wire(controller, "menuView", menuView);
            VRMeetingStart.Wire(controller, "activeWebViewHandler", tabs);
            VRMeetingStart.Wire(controller, "webviewPrefab", webViewPrefab);
            VRMeetingStart.Wire(controller, "bgObj", Child(window, "Bg"));
            // An IWebViewController is added on the window root and given to the controller.
            VRMeetingStart.Wire(controller, "webViewController", window.AddComponent<IWebViewController>());
            // The previous and next page buttons go back and forward in the page's history.
            VRMeetingStart.Button(window.transform.Find("prevPageBtnGo").gameObject);
            VRMeetingStart.Button(window.transform.Find("nextPageBtnGo").gameObject);
            VRMeetingStart.WireClicks(window.transform, ("prevPageBtnGo", controller.OnPrevPageClick), ("nextPageBtnGo", controller.OnNextPageClick));
            // The bookmark button bookmarks the page (or removes its bookmark).
            VRMeetingStart.Button(window.transform.Find("bookmarkBtnGo").gameObject);
            VRMeetingStart.WireClicks(window.transform, ("bookmarkBtnGo", controller.OnBookmarkClick));
            // The playlist button puts the page's YouTube video in the playlist (or takes it out).
            VRMeetingStart.Button(window.transform.Find("playlistBtnGo").gameObject);
            VRMeetingStart.WireClicks(window.transform, ("playlistBtnGo", controller.OnPlaylistBtnClick));
            // The mobile and desktop view buttons (the one of the page's view shown) switch the page to the other view.
            VRMeetingStart.Button(window.transform.Find("mobileViewBtnGo").gameObject);
            VRMeetingStart.Button(window.transform.Find("desktopViewBtnGo").gameObject);
            VRMeetingStart.WireClicks(window.transform, ("mobileViewBtnGo", controller.OnMobileViewClick), ("desktopViewBtnGo", controller.OnMobileViewClick));
            // The play and pause buttons play and pause the page's video.
            VRMeetingStart.Button(window.transform.Find("playBtnGo").gameObject);
            VRMeetingStart.Button(window.transform.Find("pauseBtnGo").gameObject);
            VRMeetingStart.WireClicks(window.transform, ("playBtnGo", controller.OnPlayClicked), ("pauseBtnGo", controller.OnPauseClicked));
            // The audio button mutes the page's video (or gives it back its volume).
            VRMeetingStart.Button(Child(window, "audioBtn"));
            VRMeetingStart.WireClicks(window.transform, ("audioBtn", controller.OnAudioBtnClicked));
            // The reload, zoom and keyboard buttons reload the page, zoom it in or out, open the keyboard for it.
            foreach (string button in new[] { "reloadBtnGo", "zoomInBtnGo", "zoomOutBtnGo", "keyboardBtnGo" })
            {
                VRMeetingStart.Button(Child(window, button));
            }
            VRMeetingStart.WireClicks(window.transform, ("reloadBtnGo", controller.OnReloadClick), ("zoomInBtnGo", controller.OnZoomInBtnClicked),
                ("zoomOutBtnGo", controller.OnZoomOutBtnClicked), ("keyboardBtnGo", controller.OnKeyboardBtnClicked));
            // Search and Keyboard are window children. The same spawner is given to the controller
            // and to the search controller, so both use one keyboard.
            PDSContentWindowWabpageSearchController search = Child(window, "Search").AddComponent<PDSContentWindowWabpageSearchController>();
            VRMeetingStart.Wire(controller, "searchController", search);
            PSDWebPageKeyBoardSpawner keyboardSpawner = Child(window, "Keyboard").AddComponent<PSDWebPageKeyBoardSpawner>();
            VRMeetingStart.Wire(controller, "webpageKeyboardSpawner", keyboardSpawner);
            // The search bar's text box opens the window's keyboard for the bar.
            VRMeetingStart.Wire(search, "keyboardSpawner", keyboardSpawner);
            // SearchTextbox lives under the Search child, so the click lookup starts at
            // search.transform rather than at the window.
            VRMeetingStart.Button(Child(search.gameObject, "SearchTextbox"));
            VRMeetingStart.WireClicks(search.transform, ("SearchTextbox", search.OnTextboxClicked));
            // A published page's image goes out through the capture's senders; an other's comes in through the renderer's
            // receivers, the cursor shown on it.
            SyncImage.SyncImageCapture capture = ImageCapture(window);
            VRMeetingStart.Wire(controller, "capture", capture);
            // The render texture component goes on the capture's own object, next to its senders.
            VRMeetingStart.Wire(controller, "capturedRT", capture.gameObject.AddComponent<SyncImage.WebViewSyncImageRenderTexture>());
            SyncImage.SyncImageRenderer renderer = ImageRenderer(window);
            renderer.gameObject.AddComponent<SelteRen.CursorPresenter>();
            VRMeetingStart.Wire(controller, "webViewRenderer", renderer);
            // A click on an other's streamed page (shown in place of the web view) focuses the window.
            VRMeetingStart.Button(renderer.gameObject);
            // The hook name ImageRenderer matches the child ImageRenderer made, the one just made
            // a button.
            VRMeetingStart.WireClicks(window.transform, ("ImageRenderer", controller.OnWebViewStreamingModeClicked));
            // The warning that the windows are at their number limit: hidden until the window shows it.
            VRMeetingStart.WireHidden(controller, "numberLimitWarningMsgGo", window);
            // StatusBar needs the controller as a PDSUiStackObj. The bar view is then fetched with
            // includeInactive true, so an inactive bar is still found.
            StatusBar<PDSStatusBarForWebPageController, PDSStatusBarForWebPageWindowView>(controller);
            PDSStatusBarForWebPageWindowView barView = controller.GetComponentInChildren<PDSStatusBarForWebPageWindowView>(true);
            // The bar view's video buttons are hidden through WireHidden, as the window view's
            // are.
            VRMeetingStart.WireHidden(barView, "videoModeBtnsGo", barView.gameObject);
            // The bookmark items are in the bar's bookmark menu.
            VRMeetingStart.Wire(menuView, "bookmarkItemRoot", barView.transform.Find("bookmarkMenuGo"));
        }

        private static void MovieWindow(GameObject window)
        {
            // Same order as the web page window: hidden parts first, then Parts, then the
            // controller wired to the view.
            PDSContentWindowMovMenuView view = window.AddComponent<PDSContentWindowMovMenuView>();
            // The movie's blocker and its error panel: hidden until the window shows them.
            VRMeetingStart.WireHidden(view, "blockerGo", window);
            VRMeetingStart.WireHidden(view, "videoErrorPanelGo", window);
            Parts(view, window);
            PDSContentWindowMovMenuController controller = window.AddComponent<PDSContentWindowMovMenuController>();
            VRMeetingStart.Wire(controller, "movMenuView", view);
            // The volume bar (0 to 100) sets the window's volume when it moves.
            UnityEngine.UI.Slider volumeBar = window.transform.Find("volumeBar").GetComponent<UnityEngine.UI.Slider>();
            // m_MaxValue is the Slider's serialized maximum, set by name through Wire.
            VRMeetingStart.Wire(volumeBar, "m_MaxValue", 100f);
            // AddPersistentListener stores the listener in the event's serialized data, so the
            // hook is saved with the prefab.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(volumeBar.onValueChanged, controller.OnVolumeChanged);
            // The time bar (0 to 1 of the movie) below the movie, hit by the laser pointers (a UI-layer box): the trigger pressed on it
            // holds the time there, a drag moves it, and let go (wherever the pointer is) the movie seeks to it.
            UnityEngine.UI.Slider playTimeBar = window.transform.Find("playTimeBar").GetComponent<UnityEngine.UI.Slider>();
            // The time bar sits 0.5 below the window's centre with a flat 0.8 by 0.05 box, which
            // is what the pointers' rays hit.
            playTimeBar.transform.localPosition = new Vector3(0f, -0.5f, 0f);
            playTimeBar.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.05f, 0.01f);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(playTimeBar.onValueChanged, view.OnPlayTimeBarValueChanged);
            // Pointable returns a hover and press pair; only the press part is used here.
            CommonComponent.PressInteractable timePress = VRMeetingStart.Pointable(playTimeBar.gameObject).press;
            UnityEditor.Events.UnityEventTools.AddPersistentListener(timePress.triggerPressDownEvents, controller.OnPlayTimeBarPressDown);
            // The release uses the no-matter-hover event, unlike the volume bar's
            // triggerPressUpEvents, so a drag that ends off the bar still reaches
            // OnPlayTimeBarPressUp.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(timePress.triggerPressUpNoMatterHoverEvents, controller.OnPlayTimeBarPressUp);
            // The volume bar, below the movie, is hit by the laser pointers (a UI-layer box); the trigger let go on it tells the others the volume.
            volumeBar.transform.localPosition = new Vector3(0.3f, -0.6f, 0f);
            volumeBar.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.05f, 0.01f);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(VRMeetingStart.Pointable(volumeBar.gameObject).press.triggerPressUpEvents, controller.OnVolumeBarPressUp);
            // The play and pause buttons play or pause the movie, the audio button mutes or unmutes it.
            VRMeetingStart.Button(window.transform.Find("playBtnGo").gameObject);
            VRMeetingStart.Button(window.transform.Find("pauseBtnGo").gameObject);
            VRMeetingStart.Button(Child(window, "audioBtn"));
            // Play and pause share the one handler OnPlayPauseBtnClicked, so whichever of the two
            // is shown makes the same call.
            VRMeetingStart.WireClicks(window.transform, ("playBtnGo", controller.OnPlayPauseBtnClicked), ("pauseBtnGo", controller.OnPlayPauseBtnClicked), ("audioBtn", controller.OnAudioBtnClicked));
            StatusBar<PDSStatusBarForMovWindowController, PDSStatusBarForMovWindowView>(controller);
            // The bar's 360 button (shown for a 360 video) shows the movie on the sphere around the user.
            Transform bar = window.transform.Find("StatusBar");
            VRMeetingStart.Button(bar.Find("video360BtnGo").gameObject);
            VRMeetingStart.WireClicks(bar, ("video360BtnGo", controller.On360ModeClick));
        }

        // The virtual desktop window shows a monitor the room's virtual desktop manager (beside the stack UI device)
        // captures, driven by the window's mouse and keyboard control; the window brings that manager when it has none.
        private static void VirtualDesktopWindow(GameObject window, GameObject device)
        {
            // Two managers are built: a standalone prefab, later given to the controller's
            // pdsVirtualDesktopManager, and one on the device's PDSVirtualDesktopManager child.
            // Each pairs the manager with a CustomUwcWindowTextureManager on the same object.
            GameObject managerPrefab = UnityHost.NewPrefab("PDSVirtualDesktopManager");
            VRMeetingStart.Wire(managerPrefab.AddComponent<PDSVirtualDesktopManager>(), "customUwcWindowTextureManager", managerPrefab.AddComponent<CustomUwcWindowTextureManager>());
            // The room's video stream engine (its app id comes from the web service for the room) the windows stream on.
            Child(device, "AgoraEngineInstance").AddComponent<SyncImage.AgoraEngineInstance>();
            GameObject manager = Child(device, "PDSVirtualDesktopManager");
            VRMeetingStart.Wire(manager.AddComponent<PDSVirtualDesktopManager>(), "customUwcWindowTextureManager", manager.AddComponent<CustomUwcWindowTextureManager>());
            // The room's remote desktop module (its scene object), which a remote PC's window asks for the PC's screen and
            // sends the mouse and keys through.
            GameObject remoteDesktop = Child(device, "RemoteDesktopManager");
            // The remote desktop manager and its three RTM parts sit on one RemoteDesktopManager
            // child of the device, each part wired into the manager by field name.
            VRMeeting.RemoteDesktop.RemoteDesktopManager remoteDesktopManager = remoteDesktop.AddComponent<VRMeeting.RemoteDesktop.RemoteDesktopManager>();
            VRMeetingStart.Wire(remoteDesktopManager, "rtmCore", remoteDesktop.AddComponent<VRMeeting.RemoteDesktop.SyncRTMCore>());
            VRMeetingStart.Wire(remoteDesktopManager, "rtmDiscoverCannelCtrl", remoteDesktop.AddComponent<VRMeeting.RemoteDesktop.SyncRTMDiscoverChannelCtrl>());
            VRMeetingStart.Wire(remoteDesktopManager, "rtmControlCannelCtrl", remoteDesktop.AddComponent<VRMeeting.RemoteDesktop.SyncRTMControlChannelCtrl>());

            // The room's window (the NORVATEC one), which its keyboard control makes the focused window.
            PDSContentWindowVirtualDesktopMenuController controller = window.AddComponent<VRMeeting.NORVATEC.UI.ContentWindow.NORVATECContentWindowVirtualDesktopMenuController>();
            // The monitor's image goes out through the senders beside its capture, and an other's comes in through the
            // receivers beside the renderer.
            SyncImage.SyncImageCapture capture = ImageCapture(window);
            VRMeetingStart.Wire(controller, "imageCapture", capture);
            VRMeetingStart.Wire(controller, "imageRenderTexture", capture.gameObject.AddComponent<SyncImage.SyncImageRenderTexture>());
            VRMeetingStart.Wire(controller, "imageRenderer", ImageRenderer(window));
            // The renderer's screen: an other's stream is drawn on its material, which the window's image shows.
            GameObject imageRendererObj = window.transform.Find("ImageRenderer").gameObject;
            MeshRenderer imageScreen = imageRendererObj.AddComponent<MeshRenderer>();
            imageScreen.sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
            VRMeetingStart.Wire(imageRendererObj.GetComponent<SyncImage.SyncImageRenderer>(), "syncCameraImageRenderer", imageScreen);
            // The dialog that the remote desktop has disconnected: hidden until the window shows it.
            VRMeetingStart.WireHidden(controller, "remoteDesktopDisconnectDialog", window);
            // Parts runs before the fields below are set by hand, so those assignments replace
            // whatever Parts may have put there.
            Parts(controller, window);
            GameObject screen = Child(window, "Screen");
            // The raw image, aspect fitter, mesh filter and both input controls all go on the
            // Screen child, so the image, its mesh and its input share one object.
            controller.rawImage = screen.AddComponent<UnityEngine.UI.RawImage>();
            controller.aspectRatioFitter = screen.AddComponent<UnityEngine.UI.AspectRatioFitter>();
            controller.meshFilter = screen.AddComponent<MeshFilter>();
            controller.panelText = Child(window, "PanelText").AddComponent<TextMeshProUGUI>();
            controller.virtualDesktopKeyboardControl = screen.AddComponent<VirtualDesktopKeyboardControl>();
            controller.virtualDesktopMouseControl = screen.AddComponent<VirtualDesktopMouseControl>();
            // The mouse control knows the window and the keyboard control, and the keyboard
            // control knows the window, so input on the screen can reach both.
            VRMeetingStart.Wire(controller.virtualDesktopMouseControl, "stackObj", controller);
            VRMeetingStart.Wire(controller.virtualDesktopMouseControl, "virtualDesktopKeyBoardControl", controller.virtualDesktopKeyboardControl);
            VRMeetingStart.Wire(controller.virtualDesktopKeyboardControl, "virtualDesktopMenuController", controller);
            // The screen the laser pointers hit (a quad on the UI layer, its uv across the monitor's image): their hover,
            // with where they hit, and their trigger and grip presses on it drive the mouse control.
            screen.AddComponent<MeshCollider>().sharedMesh = controller.meshFilter.sharedMesh = new Mesh
            {
                vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) },
                uv = new[] { Vector2.zero, new Vector2(1f, 0f), new Vector2(0f, 1f), Vector2.one },
                triangles = new[] { 0, 2, 1, 2, 3, 1 },
            };
            (CommonComponent.HoverInteractable hover, CommonComponent.PressInteractable press) = VRMeetingStart.Pointable(screen);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(hover.everySingleHandHoverEnterEvents, controller.virtualDesktopMouseControl.OnLaserPointerEnter);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(hover.everySingleHandHoverStayEvents, controller.virtualDesktopMouseControl.OnLaserPointerStay);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(hover.everySingleHandHoverExitEvents, controller.virtualDesktopMouseControl.OnLaserPointerLeave);
            // The trigger is hooked only for its press down, while the grip has both down and up.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(press.triggerPressDownEvents, controller.virtualDesktopMouseControl.OnTriggerPressed);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(press.gripPressDownEvents, controller.virtualDesktopMouseControl.OnGripPressDown);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(press.gripPressUpEvents, controller.virtualDesktopMouseControl.OnGripPresseUp);
            // The keyboard button opens the keyboard for the window.
            VRMeetingStart.WireClicks(screen.transform, ("keyboardBtn", controller.virtualDesktopKeyboardControl.OnKeyBoardBtnClicked));
            // The call controller sits on a ConCall child; its UI is hidden through WireHidden,
            // and the controller is then given to the window.
            PDSContentWindowConCallController conCall = Child(window, "ConCall").AddComponent<PDSContentWindowConCallController>();
            // The call's UI: hidden until the window joins a call.
            VRMeetingStart.WireHidden(conCall, "conCallUiGo", conCall.gameObject);
            VRMeetingStart.Wire(controller, "conCallController", conCall);
            // The standalone manager prefab built at the top, not the device's child manager.
            controller.pdsVirtualDesktopManager = managerPrefab;
            StatusBar<PDSStatusBarForVirtualDesktopController, PDSStatusBarForVirtualDesktopView>(controller);
            // includeInactive true finds the bar controller even when the StatusBar child is
            // inactive.
            PDSStatusBarForVirtualDesktopController bar = controller.GetComponentInChildren<PDSStatusBarForVirtualDesktopController>(true);
            VRMeetingStart.Wire(bar, "virtualDesktopMenuController", controller);
            // The bar's message that the sharing time is used up: hidden until the bar shows it.
            VRMeetingStart.WireHidden(bar, "reachCastLimitedMsg", bar.gameObject);
            // Blank windows made for fields before they were wired would answer the window events too.
            foreach (PDSContentWindowVirtualDesktopMenuController blank in window.GetComponentsInChildren<PDSContentWindowVirtualDesktopMenuController>(true))
            {
                // The truth test skips entries already destroyed in this loop, such as a blank
                // nested under an earlier blank whose object went first.
                if (blank && blank != controller)
                {
                    Object.DestroyImmediate(blank.gameObject);
                }
            }
        }

        // A window's image capture with its stream senders (Agora stream and jpg) beside it.
        private static SyncImage.SyncImageCapture ImageCapture(GameObject window)
        {
            // Senders and the capture share one ImageCapture child, and the capture is returned
            // for wiring.
            GameObject capture = Child(window, "ImageCapture");
            capture.AddComponent<SyncImage.AgoraEncodeSender>();
            capture.AddComponent<SyncImage.GrpcJpgSender>();
            return capture.AddComponent<SyncImage.SyncImageCapture>();
        }

        // A window's renderer of an other's image with its stream receivers beside it.
        private static SyncImage.SyncImageRenderer ImageRenderer(GameObject window)
        {
            // Receivers and the renderer share one ImageRenderer child, the name the ImageRenderer
            // lookups elsewhere rely on.
            GameObject renderer = Child(window, "ImageRenderer");
            renderer.AddComponent<SyncImage.AgoraDecodeReceiver>();
            renderer.AddComponent<SyncImage.GrpcJpgReceiver>();
            return renderer.AddComponent<SyncImage.SyncImageRenderer>();
        }

        // The view's buttons and texts: one child object each.
        private static void Parts(Component view, GameObject window)
        {
            // GetFields with these flags returns public fields, inherited ones included, and
            // non-public fields declared on the view's own type. Private fields of base classes
            // are not returned, so those stay unfilled.
            foreach (System.Reflection.FieldInfo field in view.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
            {
                // GetValue returns object, so this null test is a plain reference check: a
                // destroyed but still assigned object counts as set and is left alone.
                if (field.FieldType == typeof(GameObject) && field.GetValue(view) == null)
                {
                    // GameObject fields of any access get the child named after the field, so a
                    // field playBtnGo gets the child playBtnGo.
                    field.SetValue(view, Child(window, field.Name));
                }
                else if (field.FieldType == typeof(TextMeshProUGUI) && field.GetValue(view) == null)
                {
                    field.SetValue(view, Child(window, field.Name).AddComponent<TextMeshProUGUI>());
                }
                else if (typeof(MonoBehaviour).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract && field.GetValue(view) == null
                    && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                {
                    // AddComponent(Type) adds the field's exact type to the child named after the
                    // field.
                    field.SetValue(view, Child(window, field.Name).AddComponent(field.FieldType));
                }
            }
        }

        // The window's status bar: its controller and view on one object, the controller knowing the window.
        private static void StatusBar<TController, TView>(PDSUiStackObj window) where TController : PDSStatusBarBaseController where TView : PDSStatusBarBaseView
        {
            // StatusBarStyle.Fill runs after Parts, so it gets the view with its fields set. The
            // controller is added only after that, then given the window and the view.
            GameObject bar = Child(window.gameObject, "StatusBar");
            TView view = bar.AddComponent<TView>();
            Parts(view, bar);
            StatusBarStyle.Fill(view);
            TController controller = bar.AddComponent<TController>();
            VRMeetingStart.Wire(controller, "parentUiStackObj", window);
            VRMeetingStart.Wire(controller, "statusBarView", view);
            // BarPieces receives controller, view and window together once both are wired.
            WindowsPrefabs.BarPieces(controller, view, window);
            // The publish button tells the bar, then turns the view's look (a virtual desktop's view keeps it once, after a
            // publish its bar refused); the unpublish and request control buttons turn the view's look and tell the bar.
            VRMeetingStart.WireClicks(bar.transform, ("publishBtn", controller.OnPublishBtnClick), ("publishBtn", view.OnPublishBtnClick),
                ("unPublishBtn", view.OnUnPublishBtnClick), ("unPublishBtn", controller.OnUnPublishBtnClick), ("requestControlBtn", view.OnRequestControlBtnClick),
                ("requestControlBtn", controller.OnRequestControlBtnClick), ("unRequestControlBtn", view.OnUnRequestControlBtnClick), ("unRequestControlBtn", controller.OnUnrequestControlBtnClick));
        }
    }
}
