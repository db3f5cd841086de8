/*
 * Adds a UserRoleDevice to the user role device prefab and gives it a request-to-join menu built
 * by PrivateTalkPrefabs.MenuWithAvatarIcon. The menu's accept and deny buttons are wired to its
 * RequestToJoinMenuController. Before the device's requestToJoinMenuPrefab field is overwritten,
 * the object it already held is read out, and that object is destroyed afterwards.
 */
using UnityEngine;
using VRMeeting.Menu.UserRole;
using VRMeeting.UserRole;

namespace VRMeeting.Start
{
    /// <summary>
    /// The office owner's request-to-join menu in the headset: the user role device (VRMeetingOnlineRoomState makes it in
    /// an office) instantiates it in front of the owner when a guest knocks. The menu with its view and the view's avatar
    /// icon (a sprite with its material); the view's texts (name, request, accept, deny) are blank placeholders.
    /// </summary>
    internal static class PersonalOfficePrefabs
    {
        public static void Fill(VRMeetingPrefabManager.DevicePrefabs devicePrefabs)
        {
            UserRoleDevice device = devicePrefabs.userRoleDevicePrefab.AddComponent<UserRoleDevice>();
            GameObject menu = PrivateTalkPrefabs.MenuWithAvatarIcon<RequestToJoinMenuView>("RequestToJoinMenu");
            RequestToJoinMenuController request = menu.AddComponent<RequestToJoinMenuController>();
            // Its accept and deny buttons answer the knock.
            VRMeetingStart.WireClicks(AvatarServices.Buttons(menu, "acceptButton", "denyButton"), ("acceptButton", request.OnAcceptButtonClicked), ("denyButton", request.OnDenyButtonClicked));
            // The flags search only non-public instance fields. The value has to be read before
            // the Wire call below, because after that the field no longer refers to it.
            GameObject blank = (GameObject)typeof(UserRoleDevice).GetField("requestToJoinMenuPrefab", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(device);
            VRMeetingStart.Wire(device, "requestToJoinMenuPrefab", menu);
            // The blank object the engine made for the unwired field goes (the prefab never wakes to drop it).
            Object.DestroyImmediate(blank);
        }
    }
}
