/*
 * Options menu for 3D drawing, built on MenuController, with overridden view and model hooks, an
 * eraser switch and a starting pen colour as its inputs.
 */
using UnityEngine;
using VRMeeting.Menu;

namespace Draw3D
{
    /// <summary>
    /// The 3D drawing options menu: the pen colour it opens with and whether the eraser is on.
    /// </summary>
    public class PDSDrawingOptionMenuController : MenuController
    {
        public bool IsEraserOn
        {
            set { }
        }

        public void InitialMenuStatus(Color penColor)
        {
        }

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }
    }
}
