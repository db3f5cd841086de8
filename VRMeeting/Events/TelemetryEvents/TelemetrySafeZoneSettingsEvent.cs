/*
 * Captures the safe zone settings at the moment the user toggles them: whether the zone is on,
 * where the settings menu was opened from, the zone size, and the mute and nameplate states. All
 * five are readonly and set once in the constructor, so the event stays a fixed record even if
 * settings change later.
 */
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.SavedData;

namespace VRMeeting.Events.TelemetryEvents
{
    /// <summary>
    /// Has no base class, unlike the multiplayer events, so it carries no sender id.
    /// </summary>
    public class TelemetrySafeZoneSettingsEvent
    {
        // whether it is on or off safe zone
        public readonly bool isSafeZoneEnabled;

        // when the setting event happens, from where user made the event 
        public readonly LaunchSettingsMenuMethod launchSettingsMenuMethod;

        // the safe zone size
        public readonly SafeZoneSizeType saveZoneSize;

        // the mute setting status
        public readonly bool isMute;

        // the hide nameplate setting status
        public readonly bool hideNameplateCard;

        /// <summary>
        /// Current state of safe zone setting when toggling it
        /// </summary>
        /// <param name="isSafeZoneEnabled">SafeZone enabling state</param>
        /// <param name="launchSettingsMenuMethod">where does the safe zone setting launch from</param>
        /// <param name="saveZoneSize">safe zone size</param>
        /// <param name="isMute">whether mute the peer</param>
        /// <param name="hideNameplateCard">whether hide namecard</param>
        public TelemetrySafeZoneSettingsEvent(bool isSafeZoneEnabled, LaunchSettingsMenuMethod launchSettingsMenuMethod,SafeZoneSizeType saveZoneSize, bool isMute, bool hideNameplateCard)
        {
            // Each parameter is copied to the field of the same name, so argument order must match
            // the parameter order.
            this.isSafeZoneEnabled = isSafeZoneEnabled;
            this.launchSettingsMenuMethod = launchSettingsMenuMethod;
            // The field is spelled saveZoneSize, matching the parameter; code reading it must use
            // that spelling.
            this.saveZoneSize = saveZoneSize;
            // Mute and nameplate states ride along with every safe zone event, even when only the
            // zone itself was toggled.
            this.isMute = isMute;
            this.hideNameplateCard = hideNameplateCard;
        }
    }
}
