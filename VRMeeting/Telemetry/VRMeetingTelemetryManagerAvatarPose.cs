/*
 * Keeps a running total of real time per avatar pose. Each pose event is collapsed to Seated or
 * Upright where it maps, the time since the previous pose started is added to that pose's total,
 * and the new pose's start is stamped. The state lives in the manager's start-time and total-time
 * dictionaries and in previousAvatarPoseState.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VRMeeting.Telemetry
{
	public partial class VRMeetingTelemetryManager
	{
		/// <summary>
		/// Callback of AvatarPoseStateChangeEvent: closes the time of the previous pose and starts the time of the new one.
		/// </summary>
		private void OnAvatarPoseStateChanged(VRMeeting.Events.AvatarEvents.AvatarPoseStateChangeEvent theEvent)
		{
			// The avatar raises the SDK's states: the durations count its sitting ones as Seated, its standing ones as Upright.
			LanneVo.AvatarPoseState newState = theEvent.avatarPoseState switch
			{
				LanneVo.AvatarPoseState.SitState or LanneVo.AvatarPoseState.SitIdleState => LanneVo.AvatarPoseState.Seated,
				LanneVo.AvatarPoseState.FreeState or LanneVo.AvatarPoseState.StandIdleState or LanneVo.AvatarPoseState.LeftHandFreezeState => LanneVo.AvatarPoseState.Upright,
				_ => theEvent.avatarPoseState
			};
			// SitState followed by SitIdleState both map to Seated, so the second event returns
			// here and the running start time is kept.
			if (newState == previousAvatarPoseState)
			{
				return;
			}
			if (previousAvatarPoseState != LanneVo.AvatarPoseState.Unknown && avatarPoseStartTime.ContainsKey(previousAvatarPoseState))
			{
				float passed = Time.realtimeSinceStartup - avatarPoseStartTime[previousAvatarPoseState];
				if (avatarPoseTotalTime.ContainsKey(previousAvatarPoseState))
				{
					avatarPoseTotalTime[previousAvatarPoseState] += passed;
				}
				else
				{
					avatarPoseTotalTime.Add(previousAvatarPoseState, passed);
				}
			}
			avatarPoseStartTime[newState] = Time.realtimeSinceStartup;
			previousAvatarPoseState = newState;
		}
	}
}
