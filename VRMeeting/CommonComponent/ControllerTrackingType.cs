/*
 * Degrees of freedom a controller is tracked with, or NotDefined.
 */
namespace CommonComponent
{
    public enum ControllerTrackingType
    {
        NotDefined,
        Tracking3Dof,
        Tracking6Dof,
    }
}
