/*
 * Keeps two unrelated pieces of drawing state. Remote players' reported tool states are stored per
 * player id, created on the first report and overwritten after that. For the local hands,
 * RegisterControllerModelCallback finds or builds a pen and eraser on each controller and reports
 * them at once. ShouldUpdateDrawCommands and PreProcessUpdateDrawCommands remember, per hand, the
 * state last set up, so commands are rebuilt only when it changes.
 */
using System;
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;

namespace Draw3D
{
    /// <summary>
    /// The other players' drawing tools as they report them (hand, pen colour, pen or eraser out), for showing on their
    /// avatars; the local hands' pens and erasers, and which state each hand's trigger commands are set up for.
    /// </summary>
    public class PDSDraw3DDeviceHelper : MonoBehaviour
    {
        public class OtherDrawTool
        {
            public Hand activedHand;
            public Color penColor;
            public bool isPenOpened;
            public bool isEraserOpened;
        }

        private readonly Dictionary<string, OtherDrawTool> otherTools = new Dictionary<string, OtherDrawTool>();

        public void OnOtherDraw3DToolUpdate(string playerId, int activedHand, Color penColor, bool isPenOpened, bool isEraserOpened)
        {
            OtherDrawTool tool;
            if (!otherTools.TryGetValue(playerId, out tool))
            {
                tool = new OtherDrawTool();
                otherTools[playerId] = tool;
            }
            tool.activedHand = (Hand)activedHand;
            tool.penColor = penColor;
            tool.isPenOpened = isPenOpened;
            tool.isEraserOpened = isEraserOpened;
            Debug.Log("[PDSDraw3DDeviceHelper][OnOtherDraw3DToolUpdate] player:" + playerId + " pen:" + isPenOpened + " eraser:" + isEraserOpened);
        }

        public void OnOtherDraw3DToolUpdate(string playerId, Hand activedHand, Color penColor, bool isPenOpened, bool isEraserOpened)
        {
            // Forwards through the int overload, so both paths store the same value.
            OnOtherDraw3DToolUpdate(playerId, (int)activedHand, penColor, isPenOpened, isEraserOpened);
        }

        private Action<bool, Draw3DPen, Draw3DEraser> controllerModelCallback;
        // The pen/eraser state each hand's trigger commands were last set up for (right hand first)
        private readonly string[] commandStates = new string[2];

        // The callback gets each hand's pen and eraser (on the hand's controller) now
        public void RegisterControllerModelCallback(Action<bool, Draw3DPen, Draw3DEraser> callback)
        {
            controllerModelCallback = callback;
            // Right hand first, then left; a hand with no controller object yet is skipped and is
            // not reported later by this method.
            foreach (bool isRight in new[] { true, false })
            {
                IControllerManager controller = VRSystem.instance == null ? null
                    : (isRight ? VRSystem.instance.RightControllerManager : VRSystem.instance.LeftControllerManager);
                if (controller == null || controller.ControllerObj == null)
                {
                    continue;
                }
                // Searches inactive children too, so a pen that was already built is reused rather
                // than duplicated.
                Draw3DPen pen = controller.ControllerObj.GetComponentInChildren<Draw3DPen>(true);
                if (pen == null)
                {
                    pen = new GameObject("Draw3DPen").AddComponent<Draw3DPen>();
                    // worldPositionStays false places the new pen at the controller's own position
                    // and rotation.
                    pen.transform.SetParent(controller.ControllerObj.transform, false);
                    pen.hand = isRight ? Hand.RIGHT : Hand.LEFT;
                }
                Draw3DEraser eraser = pen.GetComponent<Draw3DEraser>();
                if (eraser == null)
                {
                    // The eraser shares the pen's object, so its position is the nib transform
                    // that the pen moves each frame.
                    eraser = pen.gameObject.AddComponent<Draw3DEraser>();
                }
                controllerModelCallback(isRight, pen, eraser);
            }
        }

        public void UnregisterControllerModelCallback()
        {
            controllerModelCallback = null;
        }

        // Whether the hand's trigger commands must change for the new state (tool on/off, pen or eraser)
        public bool ShouldUpdateDrawCommands(bool isOn, bool isRight, bool useEraserObj)
        {
            // Slot 0 is the right hand, slot 1 the left. Slots start null, so the first call for
            // each hand returns true. After PreProcessUpdateDrawCommands(true, true, false), the
            // call ShouldUpdateDrawCommands(true, true, false) returns false.
            return commandStates[isRight ? 0 : 1] != CommandState(isOn, useEraserObj);
        }

        public void PreProcessUpdateDrawCommands(bool isOn, bool isRight, bool useEraserObj)
        {
            commandStates[isRight ? 0 : 1] = CommandState(isOn, useEraserObj);
        }

        private static string CommandState(bool isOn, bool useEraserObj)
        {
            // bool.ToString gives True or False, so states look like True/False, and each of the
            // four combinations gives a distinct string.
            return isOn + "/" + useEraserObj;
        }
    }
}
