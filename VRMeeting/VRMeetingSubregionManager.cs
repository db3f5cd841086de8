/*
 * Maps a world point to a region id: the name of the first child collider, in
 * GetComponentsInChildren order, whose bounds contain the point.
 */
using UnityEngine;

namespace VRMeeting
{
	/// <summary>
	/// The subregions of the room: each child with a collider is one subregion, its name the region id.
	/// </summary>
	public class VRMeetingSubregionManager : MonoBehaviour
	{
		private static VRMeetingSubregionManager subregionMgr = null;

		public static VRMeetingSubregionManager instance
		{
			get
			{
				if (subregionMgr == null)
				{
					subregionMgr = FindObjectOfType(typeof(VRMeetingSubregionManager)) as VRMeetingSubregionManager;
				}
				return subregionMgr;
			}
		}

		/// <summary>
		/// The id of the subregion the point is in, empty when it is in none.
		/// </summary>
		public string GetSubregionIdForPoint(Vector3 point)
		{
			foreach (Collider region in GetComponentsInChildren<Collider>())
			{
				// The manager's own collider is skipped. Bounds are axis-aligned boxes, so rotated
				// or non-box colliders match a larger area than their shape.
				if (region.gameObject != gameObject && region.bounds.Contains(point))
				{
					return region.gameObject.name;
				}
			}
			return string.Empty;
		}
	}
}
