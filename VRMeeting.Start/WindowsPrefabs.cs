/*
 * Builds the content-window system's prefabs in code and holds the helpers the other window and
 * panel builders share. Fill puts the panel factory, window factory and stack handler on the stack
 * UI device, with the file browser as the panel template given here. It then gives the picture,
 * PDF and slides templates their status bars, extra buttons and views before handing on to
 * MediaWindowPrefabs. StatusBar, BarPieces, Panel, View, Look and Child are also called from the
 * whiteboard builders. Order inside them matters: later steps find by name objects that earlier
 * steps made, and ControlBars extends an array that BarPieces wired.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using VRMeeting.PDS;
using VRMeeting.PDS.UI;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.Panel;

namespace VRMeeting.Start
{
    /// <summary>
    /// What the prefabs of the content-window system hold: the stack UI device (the online room state instantiates it)
    /// with its panel and window factories and stack handler, the file browser panel (a file list per category with its tabs, the
    /// preview slot with a displayer per file kind, the single file template) and the picture, PDF and PPT windows.
    /// </summary>
    internal static class WindowsPrefabs
    {
        /// <summary>
        /// The order sets the index shared by the file lists, tabs and lit tabs below. The names
        /// build the child names, e.g. FileList_video and Tab_video, and are the category strings
        /// passed to the slots.
        /// </summary>
        private static readonly string[] FileCategories = { "picture", "document", "video", "model" };

        internal static void Fill(VRMeetingPrefabManager prefabManager)
        {
            GameObject device = prefabManager.DevicePrefabsCategory.pdsStackUiDevicePrefab;
            PDSUiObjPanelFactory panelFactory = device.AddComponent<PDSUiObjPanelFactory>();
            // FileBrowser runs here, so the browser panel is fully built before the device's other
            // components are added; it is the only template in this array.
            VRMeetingStart.Wire(panelFactory, "panelTemplates", new[] { FileBrowser() });
            // The stack UI device gets the panel factory, a new content-window factory and a new
            // stack handler, all on the device object itself.
            PDSStackUiDevice stackUiDevice = device.AddComponent<PDSStackUiDevice>();
            VRMeetingStart.Wire(stackUiDevice, "panelFactory", panelFactory);
            VRMeetingStart.Wire(stackUiDevice, "contentWinFactory", device.AddComponent<PDSUiObjContentWinFactory>());
            VRMeetingStart.Wire(stackUiDevice, "stackUiHandler", device.AddComponent<PDSUiObjStackHandler>());

            VRMeetingPrefabManager.PDSStackUiPrefabs windows = prefabManager.PDSStackUiPrefabsCategory;
            // StatusBar must run before the GetComponentInChildren lookups below, since it is what
            // adds the bar controllers; the true argument lets those lookups find inactive
            // children too.
            StatusBar<PDSStatusBarForPicWindowController, PDSStatusBarForPicWindowView>(windows.pdsStackUiCntWinPicTemplate.AddComponent<PDSContentWindowPicMenuController>());
            // The picture bar's zoom buttons zoom the picture, its reset button puts it back to its first size and place.
            PDSStatusBarForPicWindowController picBar = windows.pdsStackUiCntWinPicTemplate.GetComponentInChildren<PDSStatusBarForPicWindowController>(true);
            // Only the reset button is made here; the zoom buttons are found by name, and
            // ControlBars later reads them with transform.Find, so they must already be under the
            // bar.
            VRMeetingStart.Button(Child(picBar.gameObject, "resetMoveAndZoomBtn"));
            VRMeetingStart.WireClicks(picBar.transform, ("zoomInBtn", picBar.OnZoomInBtnClick), ("zoomOutBtn", picBar.OnZoomOutBtnClick), ("resetMoveAndZoomBtn", picBar.OnResetMoveAndZoomBtnClick));
            // The zoom helper moves and zooms the shown picture (the displayer's image, which the others' zoom sets too).
            PDSUiZoomHelper zoomHelper = windows.pdsStackUiCntWinPicTemplate.GetComponentInChildren<PDSUiZoomHelper>(true);
            // The path names the displayer's displayImg child, so the helper moves that image
            // rather than the whole window.
            VRMeetingStart.Wire(zoomHelper, "controlledTransform", windows.pdsStackUiCntWinPicTemplate.transform.Find("displayer/displayImg"));
            // The picture's box (the window's content, above its bar's drag handle) the laser pointers hit: their trigger
            // pressed, held and let go on it drags the picture.
            zoomHelper.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0.01f);
            // Pointable supplies the press component for the 1 by 1 box just added. Press down,
            // press stay and the no-matter-hover release go to the helper's OnPressDown, OnPress
            // and OnPressUp.
            CommonComponent.PressInteractable picturePress = VRMeetingStart.Pointable(zoomHelper.gameObject).press;
            UnityEditor.Events.UnityEventTools.AddPersistentListener(picturePress.triggerPressDownEvents, zoomHelper.OnPressDown);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(picturePress.triggerPressStayEvents, zoomHelper.OnPress);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(picturePress.triggerPressUpNoMatterHoverEvents, zoomHelper.OnPressUp);
            // The PDF bar uses the plain view type, while the picture and slides bars have their
            // own view types. All three bar controllers differ from the plain one, so StatusBar
            // wires their publish buttons.
            StatusBar<PDSStatusBarForPdfWindowController, PDSStatusBarBaseView>(windows.pdsStackUiCntWinPdfTemplate.AddComponent<PDSContentWindowPdfMenuController>());
            StatusBar<PDSStatusBarForPptWindowController, PDSStatusBarForPptWindowView>(windows.pdsStackUiCntWinPptTemplate.AddComponent<PDSContentWindowPptMenuController>());
            // The PDF and slides bars' page buttons turn the page; the slides bar's reload plays the slide again.
            PDSStatusBarForPdfWindowController pdfBar = windows.pdsStackUiCntWinPdfTemplate.GetComponentInChildren<PDSStatusBarForPdfWindowController>(true);
            PDSStatusBarForPptWindowController pptBar = windows.pdsStackUiCntWinPptTemplate.GetComponentInChildren<PDSStatusBarForPptWindowController>(true);
            // The page buttons are made on both bars under the same names before WireClicks looks
            // them up; the reload button is made only on the slides bar.
            foreach (string button in new[] { "nextPageBtn", "previousPageBtn" })
            {
                VRMeetingStart.Button(Child(pdfBar.gameObject, button));
                VRMeetingStart.Button(Child(pptBar.gameObject, button));
            }
            VRMeetingStart.Button(Child(pptBar.gameObject, "reloadPageBtn"));
            VRMeetingStart.WireClicks(pdfBar.transform, ("nextPageBtn", pdfBar.OnNextPageBtnClick), ("previousPageBtn", pdfBar.OnPreviousPageBtnClick));
            VRMeetingStart.WireClicks(pptBar.transform, ("nextPageBtn", pptBar.OnNextPageBtnClick), ("previousPageBtn", pptBar.OnPreviousPageBtnClick),
                ("reloadPageBtn", pptBar.OnReloadPageBtnClick));
            // The bars' other controls that change a published window for everyone (with the scale menu's button).
            ControlBars(picBar, "zoomInBtn", "zoomOutBtn", "resetMoveAndZoomBtn");
            // Each call appends to the array BarPieces already wired. The picture bar ends with
            // four entries (openScaleMenuBtn, zoomInBtn, zoomOutBtn, resetMoveAndZoomBtn), the PDF
            // bar with three and the slides bar with four.
            ControlBars(pdfBar, "nextPageBtn", "previousPageBtn");
            ControlBars(pptBar, "nextPageBtn", "previousPageBtn", "reloadPageBtn");
            // GetComponent finds the menu controller added above, which StatusBar also took as the
            // window's PDSUiStackObj.
            View(windows.pdsStackUiCntWinPicTemplate.GetComponent<PDSUiStackObj>());
            View(windows.pdsStackUiCntWinPdfTemplate.GetComponent<PDSUiStackObj>());
            View(windows.pdsStackUiCntWinPptTemplate.GetComponent<PDSUiStackObj>());
            // The media windows are filled last, after the device and these three templates.
            MediaWindowPrefabs.Fill(prefabManager);
        }

        private static GameObject FileBrowser()
        {
            // The lambda picks OnCloseBtnPressUp on the controller Panel creates, for the bar's
            // close button.
            PDSPanelFileBrowserController controller = Panel<PDSPanelFileBrowserController>("PDSPanelFileBrowser", c => c.OnCloseBtnPressUp);
            GameObject fileBrowser = controller.gameObject;
            // The upload hint's text is its link: a press opens a web page window beside the browser.
            PDSPanelFileBrowserHintController hint = fileBrowser.GetComponentInChildren<PDSPanelFileBrowserHintController>(true);
            // The hint controller is found with inactive children included; its hintText child
            // must already exist, since only the button is added to it here.
            VRMeetingStart.Button(hint.transform.Find("hintText").gameObject);
            VRMeetingStart.WireClicks(hint.transform, ("hintText", hint.OnHintTextClick));
            // Its close button closes it for good.
            VRMeetingStart.WireClicks(AvatarServices.Buttons(hint.gameObject, "closeHintBtn"), ("closeHintBtn", hint.OnCloseHintBtnClick));

            PDSPanelFileBrowserFileListSlot[] lists = new PDSPanelFileBrowserFileListSlot[FileCategories.Length];
            for (int i = 0; i < FileCategories.Length; i++)
            {
                // Each list gets its category string, so lists[1], for example, is
                // FileList_document wired with document; the controller and the category slot
                // share this one array.
                lists[i] = Child(fileBrowser, "FileList_" + FileCategories[i]).AddComponent<PDSPanelFileBrowserFileListSlot>();
                VRMeetingStart.Wire(lists[i], "category", FileCategories[i]);
            }
            VRMeetingStart.Wire(controller, "filelistSlots", lists);
            // The category tabs show one list at a time, the documents' when the browser opens.
            PDSPanelFileBrowserCategorySlot categorySlot = Child(fileBrowser, "CategorySlot").AddComponent<PDSPanelFileBrowserCategorySlot>();
            VRMeetingStart.Wire(categorySlot, "filelistSlots", lists);
            // The default is given as a plain string, so it has to be spelled as in FileCategories
            // to name one of the lists.
            VRMeetingStart.Wire(categorySlot, "defaultCategory", "document");
            // A tab per category (the shown category's lit one instead): its press shows that category's list, lit, and no preview.
            PDSFileCategoryTabBtn[] tabs = new PDSFileCategoryTabBtn[FileCategories.Length];
            PDSFileCategoryTabBtn[] litTabs = new PDSFileCategoryTabBtn[FileCategories.Length];
            for (int i = 0; i < FileCategories.Length; i++)
            {
                tabs[i] = Child(categorySlot.gameObject, "Tab_" + FileCategories[i]).AddComponent<PDSFileCategoryTabBtn>();
                // Lit tabs get a component and a category but no button or click, so only the
                // plain tab of each category takes presses.
                litTabs[i] = Child(categorySlot.gameObject, "LitTab_" + FileCategories[i]).AddComponent<PDSFileCategoryTabBtn>();
                VRMeetingStart.Wire(tabs[i], "category", FileCategories[i]);
                VRMeetingStart.Wire(litTabs[i], "category", FileCategories[i]);
                VRMeetingStart.Button(tabs[i].gameObject);
                // tabs[i].name is Tab_ plus the category, the child Button just made. A press on
                // Tab_model, for example, calls ShowFileListOfCategory("model"),
                // ShowTabBtnsOfCategory("model") and then HideFilePreview.
                VRMeetingStart.WireClick<string>(categorySlot.gameObject, tabs[i].name, categorySlot.ShowFileListOfCategory, FileCategories[i]);
                VRMeetingStart.WireClick<string>(categorySlot.gameObject, tabs[i].name, categorySlot.ShowTabBtnsOfCategory, FileCategories[i]);
                VRMeetingStart.WireClicks(categorySlot.transform, (tabs[i].name, categorySlot.HideFilePreview));
            }
            // tabBtns and activatedTabBtns are parallel arrays in FileCategories order, so index 2
            // is the video tab in both.
            VRMeetingStart.Wire(categorySlot, "tabBtns", tabs);
            VRMeetingStart.Wire(categorySlot, "activatedTabBtns", litTabs);
            VRMeetingStart.Wire(controller, "categorySlot", categorySlot);

            GameObject preview = Child(fileBrowser, "PreviewSlot");
            // Positions matter: index 2 is the movie displayer and index 5 the annotation one,
            // both used below by index.
            PDSFileDisplayerBase[] displayers =
            {
                Child(preview, "Ppt").AddComponent<PDSFileDisplayerForPpt>(),
                Child(preview, "Model").AddComponent<PDSFileDisplayerForModel>(),
                Child(preview, "Mov").AddComponent<PDSFileDisplayerForMov>(),
                Child(preview, "Pic").AddComponent<PDSFileDisplayerForPic>(),
                Child(preview, "Pdf").AddComponent<PDSFileDisplayerForPdf>(),
                Child(preview, "Annotation").AddComponent<PDSFileDisplayerForAnnotation>(),
            };
            // Only the annotation displayer gets a previewText, a TextMeshProUGUI on a new
            // PreviewText child.
            VRMeetingStart.Wire(displayers[5], "previewText", Child(displayers[5].gameObject, "PreviewText").AddComponent<TMPro.TextMeshProUGUI>());
            // Each displayer's open button opens its file (a handler each kind names the same).
            foreach (PDSFileDisplayerBase displayer in displayers)
            {
                // Delegate.CreateDelegate binds OnOpenBtnClick by name on each displayer's own
                // runtime type, so each kind's own method is used. It throws if a type has no
                // parameterless void instance method of that name.
                VRMeetingStart.WireClicks(displayer.transform, ("openBtn", (UnityEngine.Events.UnityAction)System.Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), displayer, "OnOpenBtnClick")));
            }
            // The movie's "open as 360 video" button (shown for a 360 movie) opens it in 360 mode.
            VRMeetingStart.WireClicks(displayers[2].transform, ("openAs360VideoBtn", ((PDSFileDisplayerForMov)displayers[2]).OnOpenAs360BtnClick));
            // The preview slot gets the same displayers array in the same order, and the browser
            // controller then gets the slot.
            PDSPanelFileBrowserPreviewSlot previewSlot = preview.AddComponent<PDSPanelFileBrowserPreviewSlot>();
            VRMeetingStart.Wire(previewSlot, "fileDisplayers", displayers);
            VRMeetingStart.Wire(controller, "previewSlot", previewSlot);

            // The single file is its own prefab, not a child of the browser; the controller keeps
            // its component as singleFileTemplate.
            GameObject singleFile = UnityHost.NewPrefab("PDSPanelFileBrowserSingleFile");
            PDSPanelFileBrowserSingleFileController file = singleFile.AddComponent<PDSPanelFileBrowserSingleFileController>();
            VRMeetingStart.Wire(controller, "singleFileTemplate", file);
            // A press on a file selects it and shows its preview (its press down and up).
            UnityEngine.Events.UnityEvent press = VRMeetingStart.Button(singleFile).OnPressedEvent;
            UnityEditor.Events.UnityEventTools.AddPersistentListener(press, file.OnPressDown);
            // Both handlers hang on the one pressed event, OnPressDown listed first, so a single
            // press runs both.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(press, file.OnPressUp);
            // A file's selected frame shows once it is pressed.
            singleFile.transform.Find("view/selectedFrame").gameObject.SetActive(false);
            // Returns the panel's root object, which Fill hands to the device's panel factory as a
            // template.
            return fileBrowser;
        }

        private static void ControlBars(PDSStatusBarBaseController bar, params string[] controls)
        {
            // Reads the non-public controlBars array on PDSStatusBarBaseView through reflection.
            // ControlBars must follow StatusBar for the same bar, since it extends the array
            // BarPieces wired there.
            GameObject[] scale = (GameObject[])typeof(PDSStatusBarBaseView).GetField("controlBars", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bar.StatusBarView);
            // Each named control is found directly under the bar and appended after the existing
            // entries; a missing name makes Find return null and the gameObject access fail.
            VRMeetingStart.Wire(bar.StatusBarView, "controlBars", scale.Concat(controls.Select(control => bar.transform.Find(control).gameObject)).ToArray());
        }

        // The window's status bar: its controller and view on one object, the controller knowing the window.
        internal static void StatusBar<TController, TView>(PDSUiStackObj window) where TController : PDSStatusBarBaseController where TView : PDSStatusBarBaseView
        {
            // The bar is a new StatusBar child of the window; the view is added before the
            // controller, so it can be wired into the controller right away.
            GameObject bar = Child(window.gameObject, "StatusBar");
            TView view = bar.AddComponent<TView>();
            TController controller = bar.AddComponent<TController>();
            // parentUiStackObj links the bar back to its window; BarPieces later links the window
            // forward through its statusBar field.
            VRMeetingStart.Wire(controller, "parentUiStackObj", window);
            VRMeetingStart.Wire(controller, "statusBarView", view);
            // No cast sub menu on the bar: BigScreens.FillCastMenus gives the windows that cast theirs.
            UnityHost.LeaveUnassigned(view, "castToScreenSubMenu");
            // BarPieces then finds children such as shareBtn, publishBtn and openScaleMenuBtn
            // under the view's object, so they must exist by the time it runs.
            StatusBarStyle.Fill(view);
            BarPieces(controller, view, window);
            // The publish and request control buttons turn the view's look and tell the bar (the plain bar publishes nothing).
            if (typeof(TController) != typeof(PDSStatusBarBaseController))
            {
                // The picture, PDF and slides bars pass this test. The plain bar used by panels
                // and the whiteboard does not, and the whiteboard wires its publish buttons to its
                // window controller instead.
                VRMeetingStart.WireClicks(bar.transform, ("publishBtn", view.OnPublishBtnClick), ("publishBtn", controller.OnPublishBtnClick),
                    ("unPublishBtn", view.OnUnPublishBtnClick), ("unPublishBtn", controller.OnUnPublishBtnClick));
            }
            // Every bar, plain or not, gets both request control buttons, each calling the view's
            // handler and then the controller's.
            VRMeetingStart.WireClicks(bar.transform, ("requestControlBtn", view.OnRequestControlBtnClick),
                ("requestControlBtn", controller.OnRequestControlBtnClick), ("unRequestControlBtn", view.OnUnRequestControlBtnClick), ("unRequestControlBtn", controller.OnUnrequestControlBtnClick));
        }

        // The bar's scale menu, the bar a user asking for control sees instead of the controls, and the cursor shown
        // while the bar drags the window: hidden until the bar shows them.
        internal static void BarPieces(PDSStatusBarBaseController controller, PDSStatusBarBaseView view, Component window)
        {
            // The scale menu is hidden under the view's object here and looked up again below to
            // make its ratio buttons.
            VRMeetingStart.WireHidden(view, "scaleMenu", view.gameObject);
            // The scale menu's ratio buttons (0.5x to 8x): each scales the window and closes the menu.
            string[] ratios = { "05XBtn", "1XBtn", "2XBtn", "4XBtn", "8XBtn" };
            // Buttons returns the scale menu's transform, so the Find calls below look up each
            // ratio button directly under it.
            Transform scaleMenu = AvatarServices.Buttons(view.transform.Find("scaleMenu").gameObject, ratios);
            // The window's ratio shows as its button's selected look (hidden until then) in place of the button.
            VRMeetingStart.Wire(view, "scaleRatioBtns", System.Array.ConvertAll(ratios, ratio => scaleMenu.Find(ratio).gameObject));
            // The two arrays are parallel in ratios order: index 0 pairs 05XBtn with a new
            // 05XBtnSelected child, index 4 pairs 8XBtn with 8XBtnSelected, and each selected
            // object starts inactive.
            VRMeetingStart.Wire(view, "scaleRatioSelecteds", System.Array.ConvertAll(ratios, ratio => { GameObject selected = Child(scaleMenu.gameObject, ratio + "Selected"); selected.SetActive(false); return selected; }));
            // Each ratio button calls the view's handler and then the controller's; e.g. 4XBtn
            // calls view.On4XBtnClick and controller.On4XBtnClick.
            VRMeetingStart.WireClicks(scaleMenu, ("05XBtn", view.On05XBtnClick), ("05XBtn", controller.On05XBtnClick), ("1XBtn", view.On1XBtnClick), ("1XBtn", controller.On1XBtnClick),
                ("2XBtn", view.On2XBtnClick), ("2XBtn", controller.On2XBtnClick), ("4XBtn", view.On4XBtnClick), ("4XBtn", controller.On4XBtnClick), ("8XBtn", view.On8XBtnClick), ("8XBtn", controller.On8XBtnClick));
            VRMeetingStart.WireHidden(view, "barForRequester", view.gameObject);
            // The scale menu's button is a control of the bar: a user who does not control a published window gets the bar for requesters instead.
            VRMeetingStart.Wire(view, "controlBars", new[] { view.transform.Find("openScaleMenuBtn").gameObject });
            // The dragging cursor is hidden under the controller's object; when called from
            // StatusBar, that is the same bar object the view sits on.
            VRMeetingStart.WireHidden(controller, "customCursorForDragging", controller.gameObject);
            // The buttons a bar shows once its window is published, locked, offered to a free user, its menus opened or
            // control asked for: hidden until then, as the bar's prefab holds them.
            foreach (string piece in new[] { "unPublishBtn", "publishBtnLock", "publishBtnForUpSell", "castToScreenBtnForUpSell", "castToScreenBtnLock",
                "unShareBtn", "closeScaleMenuBtn", "requestControlBtn", "unRequestControlBtn" })
            {
                // Each listed piece is found with transform.Find directly under the view and
                // deactivated; a missing name would make the gameObject access fail.
                view.transform.Find(piece).gameObject.SetActive(false);
            }
            // The cast menu's root button, off while a cast (which publishes the window) would pass the published-window limit,
            // is the share button that opens the menu.
            VRMeetingStart.Wire(view, "castToScreenRootBtn", view.transform.Find("shareBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>());
            // The publish and unpublish buttons are the owner's alone: the bar hides them on a window someone else published.
            VRMeetingStart.Wire(view, "ownerControlableBtns", new[] { view.transform.Find("publishBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>(),
                view.transform.Find("unPublishBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>() });
            // The share and unshare buttons open and close the cast sub menu, the scale buttons the scale menu.
            // The tutorial card button shows the first-time tutorial cards again.
            // The close button (its hint text is the view's) closes the window.
            VRMeetingStart.Button(view.transform.Find("openTutorialCardBtnGo").gameObject);
            // Pressing the co-owner icon (its view's hint says so) removes the co-owners.
            VRMeetingStart.Button(controller.CoOwnerIcon.gameObject);
            // CoOwnerIcon is read from the controller, so it must already be set there; its click
            // is looked up under the view by the name coOwnerIcon.
            VRMeetingStart.WireClicks(view.transform, ("coOwnerIcon", controller.CoOwnerIcon.OnRemoveCoOwnerBtnClick));
            // closeBtn is made here as a new child, unlike shareBtn and publishBtn, which are
            // found among the view's existing children.
            VRMeetingStart.Button(Child(view.gameObject, "closeBtn"));
            VRMeetingStart.WireClicks(view.transform, ("shareBtn", view.OnOpenCastToBigScreenSubMenuClick), ("unShareBtn", view.OnCloseCastToBigScreenSubMenuClick),
                ("openScaleMenuBtn", view.OnOpenScaleMenuBtnClick), ("closeScaleMenuBtn", view.OnCloseScaleMenuBtnClick), ("openTutorialCardBtnGo", controller.OnOpenTutorialCardBtnClick),
                ("closeBtn", controller.OnCloseBtnClick));
            // The bar drags the whole window (or panel), facing the user. The co-owner icon on the bar is the bar's own.
            FaceHmdDraggable dragger = controller.gameObject.AddComponent<FaceHmdDraggable>();
            // The drag target is the component passed in, so the whole window or panel object
            // moves, not just the bar.
            VRMeetingStart.Wire(dragger, "dragTarget", window.transform);
            // Its drag handle, below the window's content (and the whiteboard's pen button): a thin box on the UI layer the
            // laser pointers hit, the trigger pressed on it starting the drag and released ending it.
            BoxCollider handle = controller.gameObject.AddComponent<BoxCollider>();
            // Handle numbers: centred 0.7 below the bar's origin and 0.05 high, it covers -0.725
            // to -0.675, 1 wide and 0.01 deep.
            handle.center = new Vector3(0f, -0.7f, 0f);
            handle.size = new Vector3(1f, 0.05f, 0.01f);
            (CommonComponent.HoverInteractable hover, CommonComponent.PressInteractable press) = VRMeetingStart.Pointable(controller.gameObject);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(press.triggerPressDownEvents, dragger.OnPressDown);
            // Press down and the no-matter-hover release both go to the dragger, which is then
            // wired into the controller as faceHmdDragger.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(press.triggerPressUpNoMatterHoverEvents, dragger.OnPressUpNoMatterHover);
            // While it drags, the dragging hand's pointer on the handle puts the bar's dragging cursor where it hits.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(hover.everySingleHandHoverStayEvents, controller.OnEverySingleHandHoverStay);
            VRMeetingStart.Wire(controller, "faceHmdDragger", dragger);
            // The window's statusBar field gets this controller, matching the parentUiStackObj
            // link StatusBar made; the co-owner icon is pointed at the same controller.
            VRMeetingStart.Wire(window, "statusBar", controller);
            VRMeetingStart.Wire(controller.CoOwnerIcon, "statusBarController", controller);
        }

        // The window's (or panel's) look: its focus frame is off until it is focused, its blocker and the blocker's loading
        // circle until it waits for something.
        /// <summary>A panel of the content-window system: its prefab with the controller, a plain status bar whose close button
        /// closes the panel (the plain bar's own close does nothing), and its view.</summary>
        internal static T Panel<T>(string name, System.Func<T, UnityEngine.Events.UnityAction> close) where T : PDSUiStackObj
        {
            // The prefab is made by name; e.g.
            // Panel<PDSPanelFileBrowserController>("PDSPanelFileBrowser", c =>
            // c.OnCloseBtnPressUp) makes a PDSPanelFileBrowser prefab with that controller on it.
            T controller = UnityHost.NewPrefab(name).AddComponent<T>();
            StatusBar<PDSStatusBarBaseController, PDSStatusBarBaseView>(controller);
            // The close func runs only now, on the controller just made, and its handler is added
            // on the bar's closeBtn next to the one BarPieces wired.
            VRMeetingStart.WireClicks(controller.transform.Find("StatusBar"), ("closeBtn", close(controller)));
            View(controller);
            // View has run by now, so the returned controller already has its status bar and view
            // wired.
            return controller;
        }

        internal static void View(PDSUiStackObj window)
        {
            // The view lives on a new View child of the window, and the window's uiView field
            // points at it.
            PDSUiStackObjView view = Child(window.gameObject, "View").AddComponent<PDSUiStackObjView>();
            Look(view);
            VRMeetingStart.Wire(window, "uiView", view);
        }

        internal static void Look(PDSUiStackObjView view)
        {
            // All three pieces are given the view's own object as their root.
            VRMeetingStart.WireHidden(view, "focusFrame", view.gameObject);
            VRMeetingStart.WireHidden(view, "blocker", view.gameObject);
            VRMeetingStart.WireHidden(view, "loadingCircle", view.gameObject);
        }

        internal static GameObject Child(GameObject parent, string name)
        {
            // SetParent with worldPositionStays false keeps the new object's local values, so it
            // sits at the parent's origin with no rotation and unit scale; its name is the one
            // later Find and WireClicks calls use.
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
