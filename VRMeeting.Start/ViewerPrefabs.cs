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
    }
}
