/*
 * Wires the NameCardView that already sits on the common settings' name card prefab. It gets a
 * name text, one icon object per device in DeviceIcons, the mute, host and BRB objects, and a
 * recording icon that starts hidden. Every field is filled by name through VRMeetingStart.Wire, so
 * each string here must match a field of the view and a child of its object.
 */
using TMPro;
using UnityEngine;
using VRMeeting.CommonPrefabs;
using VRMeeting.Menu;
using static VRMeeting.Start.WindowsPrefabs;

namespace VRMeeting.Start
{
    /// <summary>
    /// What the name card over an avatar shows: the user's name and the icon of the user's headset (one per device
    /// the card knows, in its default state).
    /// </summary>
    public static class NameCardPrefab
    {
        /// <summary>
        /// Each entry serves twice: it is the view's field name, and with its default prefix
        /// removed it is the name of the child object.
        /// </summary>
        private static readonly string[] DeviceIcons =
        {
            "defaultViveIcon", "defaultViveProIcon", "defaultVivePro2Icon", "defaultFocusIcon", "defaultHubbleIcon",
            "defaultCosmosIcon", "defaultSunriseIcon", "defaultOculusIcon", "defaultOculusQuestIcon", "defaultIndexIcon",
            "defaultNotDetermindVrIcon", "defaultPurePcIcon", "defaultPureAndroidIcon", "defaultPureIosIcon", "defaultPureMacIcon",
        };

        public static void Fill()
        {
            CommonPrefabSettings common = Resources.Load<CommonPrefabSettings>("PrefabSettings/CommonPrefabSettings");
            // Passing true finds the view even when it, or an object above it, is inactive.
            NameCardView view = common.MenuPrefabsCategory.nameCardPrefab.GetComponentInChildren<NameCardView>(true);
            VRMeetingStart.Wire(view, "nameText", Child(view.gameObject, "NameText").AddComponent<TextMeshPro>());
            foreach (string icon in DeviceIcons)
            {
                // Removing the seven-letter prefix gives the child's name: for example,
                // defaultViveIcon is wired to the child ViveIcon, and defaultPureMacIcon to
                // PureMacIcon.
                VRMeetingStart.Wire(view, icon, Child(view.gameObject, icon.Substring("default".Length)));
            }
            VRMeetingStart.Wire(view, "defaultMuteIcon", Child(view.gameObject, "MuteIcon"));
            // The host icon shows only on a host's card.
            GameObject hostIcon = Child(view.gameObject, "HostIcon");
            // Deactivated before it is wired, so every card starts without the host icon.
            hostIcon.SetActive(false);
            VRMeetingStart.Wire(view, "defaultHostIcon", hostIcon);
            VRMeetingStart.Wire(view, "brbStateView", Child(view.gameObject, "BrbStateView"));
            // The recording icon shows only while the user records (a muted user's card shows it instead of the mute icon).
            VRMeetingStart.WireHidden(view, "defaultRecordingIcon", view.gameObject);
        }
    }
}
