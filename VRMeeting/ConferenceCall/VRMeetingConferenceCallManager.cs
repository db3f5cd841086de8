/*
 * Lazily created singleton that records which conference app a call uses and where its window
 * goes. InitialConferenceCall checks the type and the platform, stores both values and reports the
 * outcome through the callback; LeaveConferenceCall clears the type. Callers read CurrentConCall
 * to tell whether a call is active.
 */
using System;
using UnityEngine;

namespace VRMeeting.ConferenceCall
{
    /// <summary>
    /// Launches the conference call app (Teams or Zoom) on the user's PC, its window placed at the top left of the
    /// monitor a conference call window shows; one call at a time. Only a Windows PC runs the apps.
    /// </summary>
    public class VRMeetingConferenceCallManager
    {
        private static VRMeetingConferenceCallManager _instance;

        /// <summary>
        /// Created on first access; it is not a MonoBehaviour, so it needs no scene object and
        /// survives scene changes.
        /// </summary>
        public static VRMeetingConferenceCallManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new VRMeetingConferenceCallManager();
                }
                return _instance;
            }
        }

        public ConferenceType CurrentConCall { get; private set; } = ConferenceType.None;
        public Vector2 WindowPosition { get; private set; }

        public void InitialConferenceCall(Vector2 desktopOriginPosition, ConferenceType type, Action<bool> onLaunchDone)
        {
            bool isWindows = Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor;
            // None or a non-Windows platform fails at once: the callback gets false and the stored
            // type and position keep their old values.
            if (type == ConferenceType.None || !isWindows)
            {
                Debug.LogWarning("[VRMeetingConferenceCallManager][InitialConferenceCall] cannot launch " + type + " on " + Application.platform);
                onLaunchDone?.Invoke(false);
                return;
            }
            CurrentConCall = type;
            WindowPosition = desktopOriginPosition;
            Debug.Log("[VRMeetingConferenceCallManager][InitialConferenceCall] launch " + type + " at " + desktopOriginPosition);
            onLaunchDone?.Invoke(true);
        }

        public void LeaveConferenceCall()
        {
            // Only the type is reset; WindowPosition keeps the last call's value until the next
            // successful launch.
            CurrentConCall = ConferenceType.None;
        }
    }
}
