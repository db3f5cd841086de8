/*
 * Holds, for subclasses to fill, the state each avatar menu shares. The icon list starts empty and
 * the selection starts null, and the inspector fields stay null until they are assigned in the
 * editor.
 */
using System.Collections.Generic;
using UnityEngine;
using VRMeeting.Menu;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// A menu of avatar icons in a scroll view (heads, outfits, feet): the icon prefab and where the icons go, the
    /// scroll bar, the icons made and the selected one.
    /// </summary>
    public abstract class AvatarCategoryController : MenuController
    {
        [SerializeField]
        protected GameObject iconItemPrefab = null;
        [SerializeField]
        protected Transform iconItemRoot = null;
        [SerializeField]
        protected SingleContentRectScrollBarHelper contentRectScrollBarHelper = null;

        protected List<AvatarIconController> avatarIconControllerList = new List<AvatarIconController>();
        protected AvatarIconController selectedIconController = null;
    }
}
