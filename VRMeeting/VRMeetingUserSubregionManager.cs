/*
 * Tracks which room subregions have a cast screen or spatial voice, and which subregion the local
 * user is in. While enabled, it listens for EnterSubregionEvent on the event bus, stores the
 * region id and re-raises it as a telemetry event. The two id lists are public and are not filled
 * here. The Is...Region checks only read them, and Reset empties both lists and the current
 * region.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VRMeeting
{
	/// <summary>
	/// Knows the subregions of the room: which are presentation (cast screen) regions and which are spatial voice (garden) regions.
	/// </summary>
	public class VRMeetingUserSubregionManager : MonoBehaviour
	{
		/// <summary>
		/// Cached singleton, set the first time the instance getter finds a manager in the scene.
		/// </summary>
		private static VRMeetingUserSubregionManager subregionMgr = null;

		public static VRMeetingUserSubregionManager instance
		{
			get
			{
				if (subregionMgr == null)
				{
					// If no manager exists, this stays null, so every later get searches the scene
					// again until one appears.
					subregionMgr = FindObjectOfType(typeof(VRMeetingUserSubregionManager)) as VRMeetingUserSubregionManager;
				}
				return subregionMgr;
			}
		}

		/// <summary>
		/// Region ids of the room that have a cast screen.
		/// </summary>
		public List<string> castScreenRegionIds = new List<string>();

		/// <summary>
		/// Region ids of the room with spatial voice.
		/// </summary>
		public List<string> spatialVoiceRegionIds = new List<string>();

		/// <summary>
		/// The subregion the local user is in (empty outside every subregion).
		/// </summary>
		public string CurrentSelfRegion { get; private set; } = string.Empty;

		private void OnEnable()
		{
			// Paired with the unsubscribe in OnDisable, so a disabled manager keeps neither its
			// region nor its telemetry up to date.
			CommonComponent.EventBus.StartListeningEvent<Events.RoomSubregion.EnterSubregionEvent>(OnEnterSubregion);
		}

		private void OnDisable()
		{
			CommonComponent.EventBus.StopListeningEvent<Events.RoomSubregion.EnterSubregionEvent>(OnEnterSubregion);
		}

		private void OnEnterSubregion(Events.RoomSubregion.EnterSubregionEvent theEvent)
		{
			// A null id is stored as empty, the same value that means outside every subregion, so
			// the telemetry event never gets null.
			CurrentSelfRegion = theEvent.regionId ?? string.Empty;
			// The telemetry times the user's stays in the presentation and garden regions.
			CommonComponent.EventBus.TriggerEvent(new Events.TelemetryEvents.TelemetryEnterSubregionEvent(CurrentSelfRegion));
		}

		public bool IsCastScreenRegion(string regionId)
		{
			// A null or empty id is never a cast screen region, even if the list holds an empty
			// string.
			return !string.IsNullOrEmpty(regionId) && castScreenRegionIds.Contains(regionId);
		}

		public bool IsSpatialVoiceRegion(string regionId)
		{
			return !string.IsNullOrEmpty(regionId) && spatialVoiceRegionIds.Contains(regionId);
		}

		/// <summary>
		/// Forgets the subregions of the room that was left.
		/// </summary>
		public void Reset()
		{
			// The lists are cleared in place, so any other holder of the same list objects sees
			// them empty too.
			castScreenRegionIds.Clear();
			spatialVoiceRegionIds.Clear();
			CurrentSelfRegion = string.Empty;
		}
	}
}
