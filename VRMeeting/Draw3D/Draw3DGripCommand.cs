/*
 * Passes a grip press of a hand to whatever callback is set; with none set, the press does
 * nothing.
 */
using System;
using CommonComponent;
using VRMeeting.Commands;

namespace Draw3D
{
    /// <summary>
    /// The grip of a hand while drawing: switches between the pen and the eraser.
    /// </summary>
    public class Draw3DGripCommand : Command
    {
        public Action<Hand> pressDownCallback;

        public override void PressDown(Hand handId)
        {
            pressDownCallback?.Invoke(handId);
        }
    }
}
