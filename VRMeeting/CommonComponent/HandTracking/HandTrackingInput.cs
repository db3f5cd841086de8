/*
 * Holds the one input switch of the hand tracking system.
 */
namespace CommonComponent.HandTracking
{
    /// <summary>
    /// How the tracked hands give input: with hand touch on, the user touches UI with a finger and the hands show no
    /// laser pointer; with it off, the hands point their laser pointers.
    /// </summary>
    public class HandTrackingInput
    {
        /// <summary>
        /// Starts false, so the hands point lasers until it is set.
        /// </summary>
        public bool IsEnableHandTouch { get; set; }
    }
}
