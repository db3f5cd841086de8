using CommonComponent;

namespace Draw3D
{
    /// <summary>
    /// The drawing tool of the local user: the hand holding it and its trigger command.
    /// </summary>
    public class PDSDrawTool
    {
        public Hand activeHand = Hand.RIGHT;
        public Draw3DTriggerCommand draw3DTriggerCommand = new Draw3DTriggerCommand();
    }
}
