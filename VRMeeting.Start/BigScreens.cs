using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using VRMeeting.PDS.UI;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDSBigScreen;
using VRMeeting.Scenes;

namespace VRMeeting.Start
{
    /// <summary>
    /// The big screens a window is cast to. In Unity the room scene holds the big screen device and a controller per
    /// screen (its presenter name and the index preview animators); this script on the app root builds them when a
    /// room scene of the scene config is loaded (they go with the scene). FillCastMenus gives the picture, PDF and PPT
    /// windows' status bars the cast sub menu: a cast and an uncast button per screen.
    /// </summary>
    public class BigScreens : MonoBehaviour
    {
        // Two screens on the room's front wall.
        private static readonly Vector3[] ScreenPositions = { new Vector3(-2.5f, 2f, 6f), new Vector3(2.5f, 2f, 6f) };

        internal static void FillCastMenus(VRMeetingPrefabManager prefabManager)
        {
            VRMeetingPrefabManager.PDSStackUiPrefabs windows = prefabManager.PDSStackUiPrefabsCategory;
            foreach (GameObject window in new[] { windows.pdsStackUiCntWinPicTemplate, windows.pdsStackUiCntWinPdfTemplate, windows.pdsStackUiCntWinPptTemplate })
            {
                PDSContentWindowBaseController windowController = window.GetComponent<PDSContentWindowBaseController>();
                PDSStatusBarBaseView barView = windowController.StatusBar.StatusBarView;
                GameObject subMenu = Child(barView.gameObject, "CastToScreenSubMenu");
                subMenu.SetActive(false);
                PDSSelectCastScreenSubMenuView menuView = subMenu.AddComponent<PDSSelectCastScreenSubMenuView>();
                PDSSelectCastScreenSubMenuController controller = subMenu.AddComponent<PDSSelectCastScreenSubMenuController>();
                VRMeetingStart.Wire(controller, "parentContenWindow", windowController);
                VRMeetingStart.Wire(controller, "statusBarView", barView);
                VRMeetingStart.Wire(controller, "menuView", menuView);
                PDSCastScreenBtn castBtn = Child(subMenu, "CastScreenBtn").AddComponent<PDSCastScreenBtn>();
                VRMeetingStart.Wire(castBtn, "subMenuController", controller);
                PDSUnCastScreenBtn unCastBtn = Child(subMenu, "UnCastScreenBtn").AddComponent<PDSUnCastScreenBtn>();
                VRMeetingStart.Wire(unCastBtn, "subMenuController", controller);
                VRMeetingStart.Wire(menuView, "castBtnTemplate", castBtn);
                VRMeetingStart.Wire(menuView, "unCastBtnTemplate", unCastBtn);
                VRMeetingStart.Wire(barView, "castToScreenSubMenu", controller);
            }
        }

        private void OnEnable()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            RoomSceneInfo[] roomScenes = GetComponent<VRMeetingSceneConfig>().roomScenes;
            if (!Array.Exists(roomScenes, s => Path.GetFileNameWithoutExtension(s.path) == scene.name))
            {
                return;
            }

            GameObject root = new GameObject("BigScreens");
            root.SetActive(false);
            PDSBigScreenAnimationHandler previews = root.AddComponent<PDSBigScreenAnimationHandler>();
            Animator[] previewAnimators = new Animator[ScreenPositions.Length];
            for (int i = 0; i < ScreenPositions.Length; i++)
            {
                GameObject screen = Child(root, "BigScreen" + (i + 1));
                screen.transform.position = ScreenPositions[i];
                PDSBigScreenController controller = screen.AddComponent<PDSBigScreenController>();
                VRMeetingStart.Wire(controller, "screenIndex", i);
                VRMeetingStart.Wire(controller, "bsAnimationHandler", previews);
                PDSBigScreenView view = Child(screen, "View").AddComponent<PDSBigScreenView>();
                VRMeetingStart.Wire(view, "presenterNameText", Child(view.gameObject, "PresenterName").AddComponent<TextMeshPro>());
                previewAnimators[i] = Child(screen, "IndexPreview").AddComponent<Animator>();
                previewAnimators[i].runtimeAnimatorController = new RuntimeAnimatorController();
            }
            VRMeetingStart.Wire(previews, "previewAnimators", previewAnimators);
            root.SetActive(true);
            // The device asks the screens, now listening, to register.
            root.AddComponent<PDSBigScreenDevice>();
        }

        private static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
