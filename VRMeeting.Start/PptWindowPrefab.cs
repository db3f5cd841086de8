/*
 * Completes the slides window template held by the prefab manager. It adds a menu view, a volume
 * slider and a slide displayer to the existing window object and links them to the view and
 * controller under named members. Children are found by name, so the template must already hold
 * ImageRoot, MoviePlane, VolumeBar and Displayer. The listeners are added with UnityEventTools as
 * persistent listeners, so they are stored in the template and carried by every window
 * instantiated from it after Fill.
 */
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.Panel;
using static VRMeeting.Start.WindowsPrefabs;

namespace VRMeeting.Start
{
    /// <summary>
    /// What the slides window's prefab holds besides its controller and status bar (WindowsPrefabs): the window's
    /// displayer of the current slide and its view, the slide image or the movie plane the slide show's stream plays on,
    /// and the volume bar (0 to 100), whose changes set the window's volume and whose let-go tells the others.
    /// </summary>
    internal static class PptWindowPrefab
    {
        internal static void Fill(VRMeetingPrefabManager prefabManager)
        {
            GameObject window = prefabManager.PDSStackUiPrefabsCategory.pdsStackUiCntWinPptTemplate;
            PDSContentWindowPptMenuController controller = window.GetComponent<PDSContentWindowPptMenuController>();
            // The view is added here rather than found. The controller only receives it at the
            // end, after the view's own fields are set.
            PDSContentWindowPptMenuView view = window.AddComponent<PDSContentWindowPptMenuView>();
            // Not muted: the mute button shows, the unmute button does not; either turns the sound off or on.
            window.transform.Find("unMuteBtn").gameObject.SetActive(false);
            VRMeetingStart.WireClicks(window.transform, ("muteBtn", controller.OnAudioBtnClicked), ("unMuteBtn", controller.OnAudioBtnClicked));
            VRMeetingStart.Wire(view, "imageRoot", Child(window, "ImageRoot"));
            VRMeetingStart.Wire(view, "moviePlane", Child(window, "MoviePlane"));
            // The slider's onValueChanged passes each new value as a float to OnVolumeChanged, so
            // dragging updates the window's volume continuously. Only the trigger let-go on the
            // bar's box reaches OnVolumeBarPressUp.
            Slider volumeBar = Child(window, "VolumeBar").AddComponent<Slider>();
            VRMeetingStart.Wire(volumeBar, "m_MaxValue", 100f);
            UnityEventTools.AddPersistentListener(volumeBar.onValueChanged, controller.OnVolumeChanged);
            // The volume bar, below the slide, is hit by the laser pointers (a UI-layer box); the trigger let go on it tells the others the volume.
            volumeBar.transform.localPosition = new Vector3(0.3f, -0.6f, 0f);
            // The box is 0.3 wide, 0.05 high and 0.01 deep in the bar's local units, centred on
            // the bar placed at x 0.3, y -0.6.
            volumeBar.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.05f, 0.01f);
            UnityEventTools.AddPersistentListener(VRMeetingStart.Pointable(volumeBar.gameObject).press.triggerPressUpEvents, controller.OnVolumeBarPressUp);
            VRMeetingStart.Wire(view, "volumeSlider", volumeBar);
            VRMeetingStart.Wire(controller, "menuView", view);
            // The displayer is a new PdsFileDisplayerForPpt component on the Displayer child,
            // given to the controller directly.
            VRMeetingStart.Wire(controller, "displayer", Child(window, "Displayer").AddComponent<PDSFileDisplayerForPpt>());
        }
    }
}
