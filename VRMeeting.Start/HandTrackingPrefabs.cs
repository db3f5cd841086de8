/*
 * Creates the two hand-tracking teleport prefabs as new objects, each with its view component, and
 * stores them in the given prefab set, replacing what its fields held.
 */
using UnityEngine;
using VRMeeting.UI;

namespace VRMeeting.Start
{
    /// <summary>
    /// The hand-tracking teleport's prefabs: the ring that fills while a pinch is held and the turn arrows shown
    /// while aiming.
    /// </summary>
    public static class HandTrackingPrefabs
    {
        public static void Fill(VRMeetingPrefabManager.HandTrackingPrefabs prefabs)
        {
            prefabs.teleportCircularProgressBarPrefab = UnityHost.NewPrefab("TeleportCircularProgressBar");
            prefabs.teleportCircularProgressBarPrefab.AddComponent<CircularProgressBarView>();
            prefabs.teleportRotateUIPrefab = UnityHost.NewPrefab("TeleportRotateUI");
            prefabs.teleportRotateUIPrefab.AddComponent<HandTrackingRotateUIView>();
        }
    }
}
