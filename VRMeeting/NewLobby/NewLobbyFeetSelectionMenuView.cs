/*
 * Sizes a scroll view's content to fit a grid of icons, and exposes the grid's cell size so icons
 * can be loaded at that size.
 */
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// The view of the shoes selection menu: a grid of icons in a scroll view whose content is as tall as the
    /// rows of the icons shown. The outfits and heads menus' views are this grid too.
    /// </summary>
    public class NewLobbyFeetSelectionMenuView : MenuView
    {
        [SerializeField]
        private GridLayoutGroup iconGrid = null;
        [SerializeField]
        private RectTransform content = null;

        public Vector2 GetCellSize()
        {
            return iconGrid.cellSize;
        }

        /// <summary>
        /// Example: with a fixed column count of 4 and 9 items there are 3 rows, so vertical
        /// padding 20, cell height 100 and spacing 10 give 20 + 300 + 20 = 340. Any other
        /// constraint counts as one column.
        /// </summary>
        public void RefreshView(int items)
        {
            int columns = iconGrid.constraint == GridLayoutGroup.Constraint.FixedColumnCount ? iconGrid.constraintCount : 1;
            int rows = Mathf.CeilToInt(items / (float)columns);
            float height = iconGrid.padding.vertical + rows * iconGrid.cellSize.y + Mathf.Max(0, rows - 1) * iconGrid.spacing.y;
            content.sizeDelta = new Vector2(content.sizeDelta.x, height);
        }
    }
}
