/*
 * Bundles everything one hand needs to draw: its pen and eraser and their objects, a UI-pointing
 * flag, an update flag that starts set, and its own command objects.
 */
using CommonComponent;
using UnityEngine;

namespace Draw3D
{
    /// <summary>
    /// One hand's drawing tool: its pen and eraser (on the hand's controller model), its trigger commands (draw,
    /// erase) and grip command, whether it points at a UI, and whether its commands need updating.
    /// </summary>
    public class DrawTool
    {
        public readonly Hand hand;
        public GameObject penObj;
        public Draw3DPen pen;
        public GameObject eraserObj;
        public Draw3DEraser eraser;
        public bool isPointingUI;
        public bool shouldUpdate = true;
        /// <summary>
        /// Each tool builds its own command instances, so two hands never share callbacks or erase
        /// flags.
        /// </summary>
        public Draw3DTriggerCommand draw3DTriggerDrawCommand = new Draw3DTriggerCommand();
        public Draw3DTriggerCommand draw3DTriggerEraseCommand = new Draw3DTriggerCommand();
        public Draw3DGripCommand draw3DGripCommand = new Draw3DGripCommand();

        public DrawTool(Hand inHand)
        {
            hand = inHand;
        }
    }
}
