using UnityEngine;
using VRMeeting.CommonPrefabs;
using VRMeeting.InitPrefabs;
using VRMeeting.LobbyPrefabs;
using VRMeeting.Menu;

namespace VRMeeting.Start
{
    /// <summary>
    /// What the sign-in, account and legal prefabs hold in the project's prefab sets: the menu scripts (view and
    /// controller) on the blank prefabs VRMeetingStart makes, and the legal web view (a web view holder over a SelteRen
    /// web view with its actions controller).
    /// </summary>
    public static class LoginPrefabs
    {
        public static void Fill(ScriptableObject settings)
        {
            if (settings is InitPrefabSettings init)
            {
                FillWebView(init.WebviewPrefabsCategory.legalWebview);
            }
            else if (settings is CommonPrefabSettings common)
            {
                FillConfirmMenu(common.MenuPrefabsCategory.confirmMessageMenuPrefab);
                FillConfirmMenu(common.MenuPrefabsCategory.confirmOrCancelMessageMenuPrefab);
                FillConfirmMenu(common.MenuPrefabsCategory.confirmOrCancelMessageMenuWithCheckBoxPrefab);
                common.MenuPrefabsCategory.webpageLegalInfoMenuPrefab.AddComponent<WebpageLegalInfoMenuController>();
                common.MenuPrefabsCategory.thirdPartyLegalInfoMenuPrefab.AddComponent<ThirdPartyLegalInfoMenuController>();
            }
            else if (settings is LobbyPrefabSettings lobby)
            {
                lobby.MenuPrefabsCategory.viveportLoginMenuPrefab.AddComponent<ViveportUserLoginMenuView>();
                lobby.MenuPrefabsCategory.viveportLoginMenuPrefab.AddComponent<ViveportUserLoginMenuController>();
                lobby.MenuPrefabsCategory.selectAccountMenuPrefab.AddComponent<SelectAccountMenuController>();
                lobby.MenuPrefabsCategory.thirdPartyLegalConfirmMenuPrefab.AddComponent<ThirdPartyLegalConfirmMenuController>();
            }
        }

        private static void FillConfirmMenu(GameObject prefab)
        {
            if (prefab.GetComponent<CommonConfirmMessageMenuController>() == null)
            {
                prefab.AddComponent<CommonConfirmMessageMenuController>();
            }
        }

        private static void FillWebView(GameObject prefab)
        {
            GameObject page = new GameObject("WebView");
            page.transform.SetParent(prefab.transform, false);
            SelteRen.WebView webView = page.AddComponent<SelteRen.WebView>();
            page.AddComponent<SelteRen.WebViewActionsController>();
            VRMeetingStart.Wire(prefab.AddComponent<IWebViewController>(), "webView", webView);
        }
    }
}
