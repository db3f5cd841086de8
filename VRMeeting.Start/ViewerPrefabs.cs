using UnityEngine;
using VRMeeting.InitPrefabs;
using VRMeeting.Menu;
using VRMeeting.NoneVR;
using VRMeeting.NoneVR.UICanvas;

namespace VRMeeting.Start
{
    /// <summary>
    /// What the desktop viewer's prefabs hold: the 2D menu (its controller) in the init prefab set, and the state
    /// canvases VRMeeting2DMenuManager loads from Resources/UIPrefab (a UI root with the canvas view under the canvas
    /// controller).
    /// </summary>
    public static class ViewerPrefabs
    {
        public static void Fill(string settingsFolder)
        {
            InitPrefabSettings init = Resources.Load<InitPrefabSettings>(settingsFolder + PrefabSourceType.InitPrefab + "Settings");
            GameObject menu2D = init.MenuPrefabsCategory.desktopViewer2DMenu;
            menu2D.AddComponent<DesktopViewer2DMenuController>();
            // The version check canvas stays under the 2D menu and opens on a version check.
            AddCanvas<VersionCheckCavnasView, VersionCheckCavnasController>(menu2D, "VersionCheckCanvas");
            // The resource download panel stays under the 2D menu and shows the common resources' download and its errors.
            GameObject download = new GameObject("ViewerResourceDownloadCanvas");
            download.transform.SetParent(menu2D.transform, false);
            GameObject downloadRoot = new GameObject("UIRoot");
            downloadRoot.transform.SetParent(download.transform, false);
            downloadRoot.AddComponent<ViewerResourceDownloadView>();
            download.AddComponent<ViewerResourceDownloadController>();

            RegisterCanvas<SelectVRNonVRModeStateCanvasView, SelectVRNonVRModeStateCanvasController>("SelectVRNonVRModeStateCanvas", "uiRootObject");
            RegisterCanvas<LanguageSelectionStateCanvasView, LanguageSelectionStateCanvasController>("LanguageSelectionStateCanvas", "uiRootObject");
            RegisterCanvas<LoadPersonalResourceStateCanvasView, LoadPersonalResourceStateCanvasController>("LoadPersonalResourceStateCanvas", "UIRoot");
            RegisterCanvas<ReleaseNoteStateCanvasView, ReleaseNoteStateCanvasController>("ReleaseNoteStateCanvas", "uiRootObject");
#if AVATAR_ROOM
            RegisterOnlineRoomCanvas();
#endif
        }

        private static void RegisterCanvas<TView, TController>(string name, string uiRootField)
            where TView : MenuView
            where TController : MenuController
        {
            GameObject canvas = UnityHost.NewPrefab(name);
            Fill<TView, TController>(canvas, uiRootField);
            Resources.Register("UIPrefab/" + name, canvas);
        }

        private static void AddCanvas<TView, TController>(GameObject parent, string name)
            where TView : MenuView
            where TController : MenuController
        {
            GameObject canvas = new GameObject(name);
            canvas.transform.SetParent(parent.transform, false);
            Fill<TView, TController>(canvas, "uiRootObject").gameObject.transform.Find("UIRoot").gameObject.SetActive(false);
        }

        private static TController Fill<TView, TController>(GameObject canvas, string uiRootField)
            where TView : MenuView
            where TController : MenuController
        {
            GameObject uiRoot = new GameObject("UIRoot");
            uiRoot.transform.SetParent(canvas.transform, false);
            uiRoot.AddComponent<TView>();
            TController controller = canvas.AddComponent<TController>();
            VRMeetingStart.Wire(controller, uiRootField, uiRoot);
            return controller;
        }
#if AVATAR_ROOM
        /// <summary>
        /// The in-room canvas (built with the room states, see AvatarServices.cs): its view under it; its panels,
        /// cursors and camera textures are the blank objects the engine gives its unset fields; the toasts and the
        /// send-log page get their views, and the mouse-move controller works for this canvas.
        /// </summary>
        private static void RegisterOnlineRoomCanvas()
        {
            GameObject canvas = UnityHost.NewPrefab("OnlineRoomStateCanvas");
            GameObject uiRoot = new GameObject("UIRoot");
            uiRoot.transform.SetParent(canvas.transform, false);
            uiRoot.AddComponent<OnlineRoomStateCanvasView>();
            OnlineRoomStateCanvasController controller = canvas.AddComponent<OnlineRoomStateCanvasController>();
            GameObject moveObject = new GameObject("AvatarMoveController");
            moveObject.transform.SetParent(canvas.transform, false);
            NoneLanneVoMoveController move = moveObject.AddComponent<NoneLanneVoMoveController>();
            VRMeetingStart.Wire(move, "nonVrRoomStateController", controller);
            VRMeetingStart.Wire(controller, "avatarMoveController", move);
            GameObject toasts = AddCanvasUnder<ToastNotificationView, ToastNotificationController>(canvas, controller, "toastController");
            GameObject[] notifyObjects = new GameObject[System.Enum.GetValues(typeof(ToastNotificationController.ToastNotify)).Length];
            for (int i = 0; i < notifyObjects.Length; i++)
            {
                notifyObjects[i] = new GameObject(((ToastNotificationController.ToastNotify)i).ToString());
                notifyObjects[i].transform.SetParent(toasts.transform, false);
                notifyObjects[i].SetActive(false);
            }
            VRMeetingStart.Wire(toasts.GetComponentInChildren<ToastNotificationView>(true), "notifyObjects", notifyObjects);
            GameObject sendLog = AddCanvasUnder<SendLogCanvasView, SendLogCanvasController>(canvas, controller, "sendLogController");
            VRMeetingStart.Wire(controller, "SendLogUI", sendLog);
            sendLog.SetActive(false);
            // The debug panel (a long press in the lower left corner shows it) with its panel root hidden.
            GameObject debug = new GameObject("CommonDebugInfo2DCanvas");
            debug.transform.SetParent(canvas.transform, false);
            GameObject debugUi = new GameObject("UIRoot");
            debugUi.transform.SetParent(debug.transform, false);
            CommonDebugInfo2DView debugView = debugUi.AddComponent<CommonDebugInfo2DView>();
            GameObject debugRoot = new GameObject("DebugRoot");
            debugRoot.transform.SetParent(debugUi.transform, false);
            debugRoot.SetActive(false);
            VRMeetingStart.Wire(debugView, "roots", new[] { debugRoot });
            debug.AddComponent<CommonDebugInfo2DController>();
            Resources.Register("UIPrefab/OnlineRoomStateCanvas", canvas);
        }

        // A canvas (controller with its view under it) under the in-room canvas, set as its field.
        private static GameObject AddCanvasUnder<TView, TController>(GameObject parent, Component holder, string field)
            where TView : MenuView
            where TController : MenuController
        {
            GameObject canvas = new GameObject(field);
            canvas.transform.SetParent(parent.transform, false);
            GameObject view = new GameObject("UIRoot");
            view.transform.SetParent(canvas.transform, false);
            view.AddComponent<TView>();
            VRMeetingStart.Wire(holder, field, canvas.AddComponent<TController>());
            return canvas;
        }
#endif
    }
}
