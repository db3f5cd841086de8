/*
 * Holds one position prediction per elbow. Each setter feeds a received position into its
 * prediction, and each getter reads back what that prediction currently reports. A getter's result
 * is only meaningful once the matching validity check passes.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Another player's elbow positions as received, each glided towards by a position prediction.
    /// </summary>
    public class VRMeetingMultiplayerElbowPredictor
    {
        /// <summary>
        /// The two sides are separate instances, so receiving a left elbow position never makes the
        /// right one valid.
        /// </summary>
        private readonly IPositionPrediction leftElbow = new SimplePositionPrediction();
        private readonly IPositionPrediction rightElbow = new SimplePositionPrediction();

        public bool IsLeftElbowValid() { return leftElbow.IsValid(); }
        public bool IsRightElbowValid() { return rightElbow.IsValid(); }
        public Vector3 GetLeftElbowPosition() { return leftElbow.GetPosition(); }
        public Vector3 GetRightElbowPosition() { return rightElbow.GetPosition(); }
        public void SetLeftElbowPosition(Vector3 position) { leftElbow.SetPosition(position); }
        public void SetRightElbowPosition(Vector3 position) { rightElbow.SetPosition(position); }
    }
}
