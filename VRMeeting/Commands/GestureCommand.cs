/*
 * Gesture commands collect orientation rules through AddOrientCondition. Each rule pairs a hand
 * orientation with an angle limit and says whether that pairing allows or excludes the gesture.
 */
using System.Collections.Generic;

namespace VRMeeting.Commands
{
    /// <summary>
    /// A command triggered by a hand-tracking gesture, with the hand orientations it is allowed in or excluded from.
    /// </summary>
    public abstract class GestureCommand : Command
    {
        public enum HandOrientation
        {
            Up,
            Outward,
        }

        public enum LimitAngle
        {
            Degree45,
            Degree180,
        }

        public enum Condition
        {
            Allow,
            Exclude,
        }

        /// <summary>
        /// A list rather than a dictionary, so one orientation can carry several rules. Rules keep
        /// the order in which they were added, and nothing here removes them.
        /// </summary>
        private readonly List<KeyValuePair<HandOrientation, KeyValuePair<LimitAngle, Condition>>> orientConditions =
            new List<KeyValuePair<HandOrientation, KeyValuePair<LimitAngle, Condition>>>();

        public void AddOrientCondition(HandOrientation orientation, LimitAngle angle, Condition condition)
        {
            // Example: AddOrientCondition(Up, Degree45, Exclude) appends the entry Up to
            // (Degree45, Exclude).
            orientConditions.Add(new KeyValuePair<HandOrientation, KeyValuePair<LimitAngle, Condition>>(orientation,
                new KeyValuePair<LimitAngle, Condition>(angle, condition)));
        }
    }
}
