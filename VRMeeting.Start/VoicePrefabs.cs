/*
 * Builds two prefabs in code and registers each under a resource path. The first is the voice
 * object, which only gets components. The second is the multi-language keyboard, whose buttons are
 * tied to handlers by persistent listeners. The keyboard steps run in a fixed order: each button
 * object is made before WireClicks or WireClick look it up by name under its parent. The keyboard
 * controller is cast to its base controller, so one reference reaches every key handler. The voice
 * typing input space is added only when both of its types are found by name, and each prefab is
 * registered only after all its wiring is done.
 */
using System;
using CommonComponent;
using Photon.Pun;
using Photon.Voice.Unity;
using UnityEngine;

namespace VRMeeting.Start
{
    /// <summary>
    /// The voice object prefab PhotonVoiceChat instantiates for the local player when the voice session starts
    /// (Resources "PhotonVoice"): a network view, the audio source its speaker plays into, and PhotonVoiceHelper.
    /// The multi-language keyboard prefab the keyboard manager instantiates (Resources "Menu/MultiLanguageKeyboard"):
    /// the keyboard with voice typing, its key view, and its voice typing input space (view and controller, when
    /// this build holds them) wired to it.
    /// </summary>
    internal static class VoicePrefabs
    {
        /// <summary>
        /// Uses UnityEventTools.AddPersistentListener from the UnityEditor assemblies, so it can
        /// only run where those are loaded; the listeners it adds are persistent, kept with the
        /// objects rather than added at run time.
        /// </summary>
        public static void Register()
        {
            GameObject voice = UnityHost.NewPrefab("PhotonVoice");
            voice.AddComponent<PhotonView>();
            voice.AddComponent<AudioSource>();
            voice.AddComponent<Speaker>();
            voice.AddComponent<PhotonVoiceHelper>();
            voice.AddComponent<Photon.Voice.PUN.PhotonVoiceView>();
            voice.AddComponent<MultiplayerSpeakerIdentifier>();
            Resources.Register("PhotonVoice", voice);

            GameObject keyboard = UnityHost.NewPrefab("MultiLanguageKeyboard");
            GameObject keyView = new GameObject("MultiLanguageKeyboardView");
            keyView.transform.SetParent(keyboard.transform, false);
            keyView.AddComponent<VRMeeting.Menu.MultiLanguageKeyboardBaseView>();
            // Kept as a plain Component so the input space below can be wired to this same
            // controller instance.
            Component votKeyboard = keyboard.AddComponent<VRMeeting.Menu.MultiLangKeyboard.VOTKeyboardController>();
            // The keyboard's own buttons (language, settings, voice, close, clear, show/hide password, esc); close closes it, clear
            // clears the typed text, esc sends the Esc key, voice puts the voice typing panel in place of the English keys, and
            // the password's eye (shown hidden or shown) shows or hides it.
            VRMeeting.Menu.KeyboardControlBtnController controlButtons = keyboard.AddComponent<VRMeeting.Menu.KeyboardControlBtnController>();
            // The cast holds only because VOTKeyboardController derives from
            // MultiLanguageKeyboardBaseController; every key handler below is taken from this one
            // object.
            var keys = (VRMeeting.Menu.MultiLanguageKeyboardBaseController)votKeyboard;
            VRMeetingStart.WireClicks(keyboard.transform, ("closeBtn", controlButtons.OnCloseBtnClicked), ("clearStringBtn", keys.ClearInputString), ("escBtn", keys.OnESCKeyPressed),
                ("voiceBtn", keys.OnSwitchVOTBtnClicked));
            // Each eye button passes one flag to two handlers: inVisibleBtn passes true and
            // visibleBtn false, so a press on inVisibleBtn sets both the private-text flag and the
            // control buttons' visibility to true.
            foreach (var (eye, show) in new[] { ("inVisibleBtn", true), ("visibleBtn", false) })
            {
                VRMeetingStart.WireClick<bool>(keyboard, eye, keys.SetIsShowPrivateText, show);
                VRMeetingStart.WireClick<bool>(keyboard, eye, controlButtons.SetVisible, show);
            }
            // The English keys (on the keyboard's English keys panel, which voice typing hides): each letter, digit or symbol key types its own (wired as it is made: the
            // "/" key's name is no path to find it by), the others do as named.
            GameObject engKeys = keyboard.transform.Find("engKeysPanel").gameObject;
            // The string holds 42 key characters; each makes a child named Key_ plus the
            // character, e.g. Key_a, whose press calls OnKeyEnter with that one-character string.
            foreach (char key in "1234567890abcdefghijklmnopqrstuvwxyz@.-_/:")
            {
                UnityEditor.Events.UnityEventTools.AddPersistentListener(VRMeetingStart.Button(WindowsPrefabs.Child(engKeys, "Key_" + key)).OnPressedEvent, keys.OnKeyEnter, key.ToString());
            }
            var namedKeys = new (string, UnityEngine.Events.UnityAction)[] { ("SpaceKey", keys.OnSpaceEnter), ("BackKey", keys.OnBackEnter), ("EnterKey", keys.OnEnterKeyPressed),
                ("LeftKey", keys.OnMoveCursorPreviousPressed), ("RightKey", keys.OnMoveCursorNextPressed), ("UpperCaseKey", keys.SwitchToUpperCase), ("LowerCaseKey", keys.SwitchToLowerCase) };
            // The named key objects are made first so the WireClicks call after this loop finds
            // each one under engKeys by name; the handler half of each pair is ignored here.
            foreach (var (key, _) in namedKeys)
            {
                VRMeetingStart.Button(WindowsPrefabs.Child(engKeys, key));
            }
            VRMeetingStart.WireClicks(engKeys.transform, namedKeys);
            // SpaceKey is the object made by the loop above; GetComponent takes its InteractButton
            // for the view's whiteSpaceBtn.
            VRMeetingStart.Wire(keyView.GetComponent<VRMeeting.Menu.MultiLanguageKeyboardBaseView>(), "whiteSpaceBtn", engKeys.transform.Find("SpaceKey").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>());
            // Both types are looked up by full name; if either is missing, the keyboard is
            // registered without an input space and no voice typing buttons are wired.
            Type spaceViewType = FindType("VRMeeting.Menu.MultiLangKeyboard.VRMeetingMulKbInputSpaceView");
            Type spaceControllerType = FindType("VRMeeting.Menu.MultiLangKeyboard.VRMeetingMulKbInputSpaceController");
            if (spaceViewType != null && spaceControllerType != null)
            {
                GameObject inputSpace = new GameObject("MulKbInputSpace");
                inputSpace.transform.SetParent(keyboard.transform, false);
                Component spaceView = inputSpace.AddComponent(spaceViewType);
                // The view is wired to the keyboard controller before the input space controller
                // is added, and the controller then gets that view as its menuView.
                VRMeetingStart.Wire(spaceView, "votKeyboardController", votKeyboard);
                Component spaceController = inputSpace.AddComponent(spaceControllerType);
                VRMeetingStart.Wire(spaceController, "menuView", spaceView);
                // The voice typing buttons start and stop the dictation (the view swaps the two).
                var view = (VRMeeting.Menu.MultiLangKeyboard.VRMeetingMulKbInputSpaceView)spaceView;
                var dictation = (VRMeeting.Menu.MultiLangKeyboard.VRMeetingMulKbInputSpaceController)spaceController;
                // Each button name appears twice, so one press reaches both the view and the
                // controller, the view's handler listed first.
                VRMeetingStart.WireClicks(inputSpace.transform, ("startVotBtn", view.OnStartVotBtnClick), ("startVotBtn", dictation.OnStartVotBtnClick),
                    ("stopVotBtn", view.OnStopVotBtnClick), ("stopVotBtn", dictation.OnStopVotBtnClick));
            }
            // Registered after the optional input space, so whatever is found under this path
            // already carries it when both types exist.
            Resources.Register("Menu/MultiLanguageKeyboard", keyboard);
        }

        private static Type FindType(string fullName)
        {
            // Assembly.GetType returns null for a name the assembly does not define, which the
            // null check in Register relies on; only the assembly holding
            // MultiLanguageKeyboardManager is searched.
            return typeof(VRMeeting.Menu.MultiLanguageKeyboardManager).Assembly.GetType(fullName);
        }
    }
}
