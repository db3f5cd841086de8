namespace CommonComponent
{
    /// <summary>
    /// What a pointer input came with: per hand, the controller that gave it.
    /// </summary>
    public class InputInfo
    {
        public class ControlInfo
        {
            public IControllerManager controlManager;
        }

        public ControlInfo LeftControl = new ControlInfo();
        public ControlInfo RightControl = new ControlInfo();
    }
}
