/*
 * Wraps a ControllerTrackingType in a struct whose equality compares only that value. The implicit
 * conversion lets a raw ControllerTrackingType be compared straight to TYPE_3DOF_QUATERNION.
 */
namespace CommonComponent
{
    /// <summary>
    /// A controller's tracking kind as the hand-held tools compare it (TrackingType.TYPE_3DOF_QUATERNION for a
    /// 3 DoF controller): the controller managers' ControllerTrackingType under the tools' names.
    /// </summary>
    public struct TrackingType
    {
        public static readonly TrackingType TYPE_3DOF_QUATERNION = new TrackingType(ControllerTrackingType.Tracking3Dof);

        private readonly ControllerTrackingType value;

        private TrackingType(ControllerTrackingType inValue)
        {
            value = inValue;
        }

        public static implicit operator TrackingType(ControllerTrackingType inValue)
        {
            return new TrackingType(inValue);
        }

        public static bool operator ==(TrackingType a, TrackingType b)
        {
            return a.value == b.value;
        }

        public static bool operator !=(TrackingType a, TrackingType b)
        {
            return a.value != b.value;
        }

        public override bool Equals(object obj)
        {
            // Matches == so the struct behaves the same in collections; a boxed
            // ControllerTrackingType is not a TrackingType and compares unequal.
            return obj is TrackingType && value == ((TrackingType)obj).value;
        }

        public override int GetHashCode()
        {
            // Uses the enum's underlying number, so equal values give equal hashes.
            return (int)value;
        }
    }
}
