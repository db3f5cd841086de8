/*
 * Builds content-window UI objects. It lowercases the requested controller type's name, checks it
 * against fixed substrings, and clones the matching prefab template from the shared prefab
 * manager's stack UI category. The clone is moved to the scene root, placed at the origin with
 * identity rotation, and its component of the requested type is returned. Every failure path logs
 * an error and returns null, so callers must check the result.
 */
using UnityEngine;
using VRMeeting.PDS.UI.ContentWindow;

namespace VRMeeting.PDS.UI
{
    public class PDSUiObjContentWinFactory : PDSUiObjFactory
    {
        /// <summary>
        /// These keys are matched as substrings of the lowercased type name, so they must stay all
        /// lowercase or they will never match.
        /// </summary>
        private readonly string PPT_CONTENT_WINDOW_NAME = "pdscontentwindowpptmenucontroller";
        private readonly string PDF_CONTENT_WINDOW_NAME = "pdscontentwindowpdfmenucontroller";
        private readonly string PIC_CONTENT_WINDOW_NAME = "pdscontentwindowpicmenucontroller";
        private readonly string MOV_CONTENT_WINDOW_NAME = "pdscontentwindowmovmenucontroller";
        private readonly string MODEL_CONTENT_WINDOW_NAME = "pdscontentwindowmodelmenucontroller";
        private readonly string WEB_PAGE_CONTENT_WINDOW_NAME = "pdscontentwindowwebpagemenucontroller";
        private readonly string VIRTUAL_DESKTOP_CONTENT_WINDOW_NAME = "pdscontentwindowvirtualdesktopmenucontroller";
        private readonly string WHITEBOARD_CONTENT_WINDOW_NAME = "pdscontentwindowwhiteboardcontroller";

        public T CreateContentWindow<T>() where T : PDSContentWindowBaseController
        {
            // Type.ToString gives the namespace-qualified name, which is why the checks below use
            // Contains and not equality. For example, a type named
            // PDSContentWindowPdfMenuController becomes "...pdscontentwindowpdfmenucontroller" and
            // selects the PDF template.
            string t = typeof(T).ToString().ToLower();
            Debug.Log("[PDSUiObjContentWinFactory][CreateContentWindow] Try to create UI of type name : " + t);

            GameObject tempTargetGo = null;

            // The first substring that matches picks the template, so if new keys are added, one
            // must not contain another.
            if (t.ToLower().Contains(PPT_CONTENT_WINDOW_NAME)) {
                tempTargetGo = VRMeetingPrefabManager.instance.PDSStackUiPrefabsCategory.pdsStackUiCntWinPptTemplate;
            } else if (t.ToLower().Contains(PDF_CONTENT_WINDOW_NAME)) {
                tempTargetGo = VRMeetingPrefabManager.instance.PDSStackUiPrefabsCategory.pdsStackUiCntWinPdfTemplate;
            } else if (t.ToLower().Contains(PIC_CONTENT_WINDOW_NAME)) {
                tempTargetGo = VRMeetingPrefabManager.instance.PDSStackUiPrefabsCategory.pdsStackUiCntWinPicTemplate;
            } else if (t.ToLower().Contains(MOV_CONTENT_WINDOW_NAME)) {
                tempTargetGo = VRMeetingPrefabManager.instance.PDSStackUiPrefabsCategory.pdsStackUiCntWinMovTemplate;
            } else if (t.ToLower().Contains(MODEL_CONTENT_WINDOW_NAME)) {
                tempTargetGo = VRMeetingPrefabManager.instance.PDSStackUiPrefabsCategory.pdsStackUiCntWinModelTemplate;
            } else if (t.ToLower().Contains(WEB_PAGE_CONTENT_WINDOW_NAME)) {
                tempTargetGo = VRMeetingPrefabManager.instance.PDSStackUiPrefabsCategory.pdsStackUiCntWinWebPageTemplate;
            } else if (t.ToLower().Contains(VIRTUAL_DESKTOP_CONTENT_WINDOW_NAME)) {
                tempTargetGo = VRMeetingPrefabManager.instance.PDSStackUiPrefabsCategory.pdsStackUiCntWinVirtualDesktopTemplate;
            } else if (t.ToLower().Contains(WHITEBOARD_CONTENT_WINDOW_NAME)) {
                tempTargetGo = VRMeetingPrefabManager.instance.PDSStackUiPrefabsCategory.pdsStackUiCntWinWhiteboardTemplate;
            } else {
                // No prefab is chosen here, so tempTargetGo stays null and the final branch
                // returns null.
                Debug.LogError("[PDSUiObjContentWinFactory][CreateContentWindow] Unknown type name : " + t);
                
            }

            if (null != tempTargetGo) {
                GameObject go = Instantiate(tempTargetGo);
                if (null != go) {
                    // With no parent, the local position and rotation set next are world values.
                    go.transform.parent = null;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    T itemCmp = go.GetComponent<T>();
                    if (null != itemCmp) {
                        return itemCmp;
                    } else {
                        Debug.LogError("[PDSUiObjContentWinFactory][CreateContentWindow] Object created, but cannot get component : " + t);
                        // The clone is removed at once so that a template without T leaves no
                        // stray object in the scene.
                        DestroyImmediate(go);
                        return null;
                    }
                    
                } else {
                    Debug.LogError("[PDSUiObjContentWinFactory][CreateContentWindow] Unable to create game object of tempTargetGo : " + tempTargetGo.name);
                    return null;
                }
                
            } else {
                Debug.LogError("[PDSUiObjContentWinFactory][CreateContentWindow] tempTargetGo is null");
                return null;
            }
        }

    }
}
