using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu;
using VRMeeting.SyncUiObj;

namespace VRMeeting.Start
{
    /// <summary>
    /// The general settings page's scroll view and its scroll bar (the view's scrollBar and scrollRect) as the pointer
    /// works it: the bar's box collider sized to the bar, a press on the bar jumps to the pressed place, a press held on
    /// its handle drags it.
    /// </summary>
    internal static class SettingsScrollBarPrefab
    {
        public static void Fill()
        {
            Transform page = Resources.Load<GameObject>("PDSGlobalSettingsMenu").transform.Find("GeneralSettings");
            const float height = 600f;

            ScrollRect scrollRect = Child(page, "Scroll View", new Vector2(800f, height)).gameObject.AddComponent<ScrollRect>();
            scrollRect.content = Child(scrollRect.transform, "Content", new Vector2(800f, 2000f));

            // The bar hangs from its top edge: a press's distance below the top over the bar's height is how far down it scrolls.
            RectTransform barRect = Child(page, "Scrollbar", new Vector2(20f, height));
            barRect.pivot = new Vector2(0.5f, 1f);
            barRect.anchoredPosition = new Vector2(410f, height / 2f);
            GameObject bar = barRect.gameObject;
            Scrollbar scrollBar = bar.AddComponent<Scrollbar>();
            scrollBar.direction = Scrollbar.Direction.BottomToTop;
            scrollRect.verticalScrollbar = scrollBar;
            bar.AddComponent<BoxCollider>().center = new Vector3(0f, -height / 2f, 0f);
            PDSUGUIScrollBarBoxColliderSizeHelper helper = bar.AddComponent<PDSUGUIScrollBarBoxColliderSizeHelper>();
            VRMeetingUGUIScrollBarColliderHandler track = bar.AddComponent<VRMeetingUGUIScrollBarColliderHandler>();
            VRMeetingStart.Wire(track, "helper", helper);
            VRMeetingStart.Wire(track, "targetRectTrans", barRect);
            VRMeetingStart.Wire(track, "scrollBar", scrollBar);
            // The pointers' trigger pressed on the bar jumps it to the pressed place. The settings menu is an overlay menu:
            // while it is open the pointers hit the overlay UI layer only, the bar's box is on it.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(VRMeetingStart.Pointable(bar).press.triggerPressDownEvents, track.OnPressDown);
            bar.layer = LayerMask.NameToLayer("OverlayUI");

            RectTransform handle = Child(barRect, "Handle", new Vector2(20f, 100f));
            handle.anchoredPosition = new Vector2(0f, -50f);
            scrollBar.handleRect = handle;
            // The handle's box stands out of the bar's (deeper) for the pointers to hit it, not the bar, where it is.
            handle.gameObject.AddComponent<BoxCollider>().size = new Vector3(20f, 100f, 2f);
            VRMeetingUGUIScrollBarHandleColliderHandler drag = handle.gameObject.AddComponent<VRMeetingUGUIScrollBarHandleColliderHandler>();
            VRMeetingStart.Wire(drag, "helper", helper);
            VRMeetingStart.Wire(drag, "scrollbarRectTrans", barRect);
            VRMeetingStart.Wire(drag, "scrollBar", scrollBar);
            // The pointers' trigger pressed, held and let go on the handle drags it, on the overlay UI layer as the bar.
            CommonComponent.PressInteractable handlePress = VRMeetingStart.Pointable(handle.gameObject).press;
            UnityEditor.Events.UnityEventTools.AddPersistentListener(handlePress.triggerPressDownEvents, drag.OnPressDown);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(handlePress.triggerPressStayEvents, drag.OnPress);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(handlePress.triggerPressUpEvents, drag.OnPressUp);
            handle.gameObject.layer = LayerMask.NameToLayer("OverlayUI");

            PDSGeneralSettingsMenuView view = page.GetComponent<PDSGeneralSettingsMenuView>();
            VRMeetingStart.Wire(view, "scrollBar", scrollBar);
            VRMeetingStart.Wire(view, "scrollRect", scrollRect);
            // A scroll of the page closes the page's open dropdown.
            UnityEditor.Events.UnityEventTools.AddVoidPersistentListener(scrollRect.onValueChanged, page.GetComponent<PDSGeneralSettingsMenuController>().OnPageScrolled);
        }

        private static RectTransform Child(Transform parent, string name, Vector2 size)
        {
            RectTransform child = new GameObject(name).AddComponent<RectTransform>();
            child.SetParent(parent, false);
            child.sizeDelta = size;
            return child;
        }
    }
}
