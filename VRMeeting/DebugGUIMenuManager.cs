/*
 * Draws an immediate-mode debug menu and keeps a title-to-callback map that other code fills
 * through the static register and unregister methods. Awake stores the component in a static field
 * and registers this class's own drawing callback under "DebugGUIMenu". That callback draws a
 * logout button, the local user's name, ID, host flag and paid type, and one button that moves
 * hand tracking to its next mode. Calls that arrive before any Awake are dropped silently, because
 * the static instance is still null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DebugGUIMenuManager : MonoBehaviour
{
    /// <summary>
    /// The most recently awoken component; both static methods do nothing while this is null.
    /// </summary>
    static DebugGUIMenuManager _instance = null;
    bool bEnable = false;
    private string currentTitle = string.Empty;
    private Action currentFunc = null;
    /// <summary>
    /// Keyed by title. The first callback registered under a title is kept.
    /// </summary>
    private Dictionary<string, Action> guiCallbackMap = new Dictionary<string, Action>();

    private void Awake()
    {
        _instance = this;

        RegisterGUIMenuFunc("DebugGUIMenu", OnGUIUpdate);
    }

    /// <summary>
    /// A duplicate title is ignored rather than replacing the callback already stored under it.
    /// </summary>
    public static void RegisterGUIMenuFunc(string title, Action guiCallback)
    {
        if (_instance == null) return;
        if (_instance.guiCallbackMap.ContainsKey(title))
        {
            return;
        }

        _instance.guiCallbackMap.Add(title, guiCallback);
    }

    /// <summary>
    /// Removing a title that was never registered is a no-op.
    /// </summary>
    public static void UnregisterGUIMenuFunc(string title)
    {
        if (_instance == null) return;
        if (!_instance.guiCallbackMap.ContainsKey(title)) return;

        _instance.guiCallbackMap.Remove(title);
    }
    /// <summary>
    /// Uses GUILayout, so this callback has to be invoked during Unity's OnGUI pass or the controls
    /// are not drawn.
    /// </summary>
    private void OnGUIUpdate()
    {
        if (GUILayout.Button("Logout"))
        {
            AccountSignOut();
        }


        UpdateUserInfo();

        UpdateHandTracking();
    }
    private void AccountSignOut()
    {
        // Sign-out is requested before Quit, so it is issued while the application is still
        // running.
        CommonComponent.SocialManager.instance.AccountSignOut();
        UnityEngine.Application.Quit();
    }
    
    void UpdateUserInfo()
    {
        var user = VRMeeting.VRMeetingDataManager.instance.UsersData.Me;
        // When there is no local user yet, this section draws nothing at all, including the
        // separator.
        if (user == null)
        {
            return;
        }
        GUILayout.Label("==================================");
        GUILayout.Label("Name:" + user.Profile.Name + " ID:" + user.Profile.Id);
        GUILayout.Label("IsHost:" + user.IsHost.ToString() + " PaidType:" + user.UserPaidType.ToString());
    }
    
    void UpdateHandTracking()
    {
        // Each mode shows one button that advances the mode in the cycle Disable, then Auto, then
        // AlwaysEnable, then back to Disable. A mode value not listed here draws no button.
        switch (CommonComponent.HandTracking.HandTrackingSystem.ActiveMode)
        {
            case CommonComponent.HandTracking.HandTrackingSystem.HandTrackingActiveMode.Disable:
                if (GUILayout.Button("Auto enable hand tracking"))
                {
                    CommonComponent.HandTracking.HandTrackingSystem.ActiveMode = CommonComponent.HandTracking.HandTrackingSystem.HandTrackingActiveMode.Auto;
                }
                break;
            case CommonComponent.HandTracking.HandTrackingSystem.HandTrackingActiveMode.Auto:
                if (GUILayout.Button("Always enable hand tracking"))
                {
                    CommonComponent.HandTracking.HandTrackingSystem.ActiveMode = CommonComponent.HandTracking.HandTrackingSystem.HandTrackingActiveMode.AlwaysEnable;
                }
                break;
            case CommonComponent.HandTracking.HandTrackingSystem.HandTrackingActiveMode.AlwaysEnable:
                if (GUILayout.Button("Disable hand tracking"))
                {
                    CommonComponent.HandTracking.HandTrackingSystem.ActiveMode = CommonComponent.HandTracking.HandTrackingSystem.HandTrackingActiveMode.Disable;
                }
                break;
        }
    }
}
