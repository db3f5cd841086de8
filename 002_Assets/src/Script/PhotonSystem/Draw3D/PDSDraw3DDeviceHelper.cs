using System.Collections.Generic;
using CommonComponent;
using UnityEngine;

namespace Draw3D
{
    /// <summary>
    /// The other players' drawing tools as they report them (hand, pen colour, pen or eraser out), for showing on their avatars.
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
            OnOtherDraw3DToolUpdate(playerId, (int)activedHand, penColor, isPenOpened, isEraserOpened);
        }
    }
}
