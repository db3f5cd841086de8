namespace Draw3D
{
    /// <summary>
    /// What the trigger of the drawing hand does: draw, or erase while the eraser is on.
    /// </summary>
    public class Draw3DTriggerCommand
    {
        public bool isEraserModeOn = false;
    }
}
