/*
 * Holds one ControllerInfo per hand; both are created up front, so neither field starts out null.
 */
namespace CommonComponent
{
    /// <summary>
    /// What a pointer input came with: per hand, the controller that gave it and what its pointer hit.
    /// </summary>
    public class InputInfo
    {
        public ControllerInfo LeftControl = new ControllerInfo();
        public ControllerInfo RightControl = new ControllerInfo();
    }
}
