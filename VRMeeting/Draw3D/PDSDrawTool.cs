/*
 * Keeps the local user's drawing tool for one hand. The pen is made on first use, the eraser is
 * added to the pen's object, and the mode comes from that hand's controller model.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting;

namespace Draw3D
{
    /// <summary>
    /// The drawing tool of the local user: the hand holding it and its trigger command, its pen and eraser, and what
    /// the hand's controller holds now (the pen, the eraser or neither).
    /// </summary>
    public class PDSDrawTool
    {
        public Hand activeHand = Hand.RIGHT;
        public Draw3DTriggerCommand draw3DTriggerCommand = new Draw3DTriggerCommand();

        private Draw3DPen pen;
        private Draw3DEraser eraser;

        public Draw3DPen Pen
        {
            get
            {
                if (pen == null)
                {
                    pen = new GameObject("DrawToolPen").AddComponent<Draw3DPen>();
                }
                // This is set on every read, so a change of activeHand reaches the pen the next
                // time Pen is read.
                pen.hand = activeHand;
                return pen;
            }
        }

        public Draw3DEraser Eraser
        {
            get
            {
                if (eraser == null)
                {
                    // Reading Pen here makes the pen first if needed, so the eraser always sits on
                    // the pen's game object.
                    eraser = Pen.gameObject.AddComponent<Draw3DEraser>();
                }
                return eraser;
            }
        }

        public ControllerModel.Mode Mode
        {
            get
            {
                ControllerModel model = VRMeetingControllerModelManager.instance != null
                    ? VRMeetingControllerModelManager.instance.GetUserControllerModel(activeHand == Hand.LEFT)
                    : null;
                // The mode is Default when there is no controller model manager or it gives no
                // model for this hand.
                return model != null ? model.CurrentMode : ControllerModel.Mode.Default;
            }
        }
    }
}
