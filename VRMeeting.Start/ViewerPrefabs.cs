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
            init.MenuPrefabsCategory.desktopViewer2DMenu.AddComponent<DesktopViewer2DMenuController>();

            RegisterCanvas<SelectVRNonVRModeStateCanvasView, SelectVRNonVRModeStateCanvasController>("SelectVRNonVRModeStateCanvas", "uiRootObject");
            RegisterCanvas<LanguageSelectionStateCanvasView, LanguageSelectionStateCanvasController>("LanguageSelectionStateCanvas", "uiRootObject");
            RegisterCanvas<LoadPersonalResourceStateCanvasView, LoadPersonalResourceStateCanvasController>("LoadPersonalResourceStateCanvas", "UIRoot");
        }

        private static void RegisterCanvas<TView, TController>(string name, string uiRootField)
            where TView : MenuView
            where TController : MenuController
        {
            GameObject canvas = UnityHost.NewPrefab(name);
            GameObject uiRoot = new GameObject("UIRoot");
            uiRoot.transform.SetParent(canvas.transform, false);
            uiRoot.AddComponent<TView>();
            VRMeetingStart.Wire(canvas.AddComponent<TController>(), uiRootField, uiRoot);
            Resources.Register("UIPrefab/" + name, canvas);
        }
    }
}
