using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// One hand's part of a pointer input: its controller and where its pointer hit (none when it hit nothing).
    /// </summary>
    public class ControllerInfo
    {
        public IControllerManager controlManager;
        public RaycastHit? raycastHit;
    }
}
