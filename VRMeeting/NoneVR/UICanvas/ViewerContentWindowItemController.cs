/*
 * Holds one content window's id, type, owner and casting state for the list and mirrors them into
 * its view. Init fixes the id, owner id and click callback, then passes the changing values to
 * UpdateInfos. The list can call UpdateInfos again and use its return value to spot changes. The
 * view shows a name built from the owner and a readable type, an icon mapped from the published
 * type string, and the cast hint. A click hands the stored id to the callback.
 */
using System;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.PDS.UI.ContentWindow;
using static VRMeeting.ViewerMode.ViewerModeContentsProvider;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// One published content window in the 2D viewer's content window list: shows the window's kind, owner and
    /// whether it is cast; a click on it hands the window's id to the panel, which then shows that window.
    /// </summary>
    public class ViewerContentWindowItemController : MenuController
    {
        private ViewerContentWindowItemView itemView;
        /// <summary>
        /// Set once by Init; a null callback makes clicks do nothing.
        /// </summary>
        private Action<string> clickCallback;

        public string ItemId { get; private set; }
        /// <summary>The window's content type as published ("pic", "pdf", "ppt", "mov", "webpage", "virtualdesktop", "whiteboard").</summary>
        public string ItemType { get; private set; }
        public string ItemOwner { get; private set; }
        public string ItemOwnerId { get; private set; }
        /// <summary>True while the window is cast (amplified to a size of its own rather than one of the set sizes).</summary>
        public bool ItemCasting { get; private set; }
        public PDSContentWindowBaseController ContentWindowUiController { get; set; }

        protected override void SetMenuView(MenuView view)
        {
            itemView = view as ViewerContentWindowItemView;
        }

        protected override void CreateMenuModel()
        {
        }

        /// <summary>
        /// Called once after the view is set; ItemId and ItemOwnerId change only here.
        /// </summary>
        public void Init(string id, string contentType, string ownerName, string ownerId, bool isCasting, Action<string> onClick)
        {
            ItemId = id;
            ItemOwnerId = ownerId;
            clickCallback = onClick;
            UpdateInfos(contentType, ownerName, isCasting);
        }

        /// <summary>
        /// Takes the window's current type, owner and casting state; returns true when any of them changed.
        /// </summary>
        public bool UpdateInfos(string contentType, string ownerName, bool isCasting)
        {
            // Compared before the fields are written. On the call from Init the fields still hold
            // null and false, so any non-null type reports a change.
            bool isChanged = ItemType != contentType || ItemOwner != ownerName || ItemCasting != isCasting;
            ItemType = contentType;
            ItemOwner = ownerName;
            ItemCasting = isCasting;
            if (itemView != null)
            {
                // For an owner named "Host" and type "pdf" the name reads "Host - PDF".
                itemView.SetContentWindowName(ownerName + " - " + GetItemDescription());
                itemView.SetContentWindowType(ToContentItemType(contentType));
                itemView.SetCastHintIconVisible(isCasting);
            }
            return isChanged;
        }

        public string GetItemDescription()
        {
            switch (ItemType)
            {
                case "pic": return "Picture";
                case "pdf": return "PDF";
                case "ppt": return "Presentation";
                case "mov": return "Movie";
                case "webpage": return "Web page";
                case "virtualdesktop": return "Virtual desktop";
                case "whiteboard": return "Whiteboard";
                // An unknown type is shown as the raw string, and a null type gives null.
                default: return ItemType;
            }
        }

        /// <summary>
        /// The item's button.
        /// </summary>
        public void OnItemClick()
        {
            if (clickCallback != null)
            {
                clickCallback(ItemId);
            }
        }

        /// <summary>
        /// Because this method is itself named Destroy, it names UnityEngine.Object explicitly to
        /// reach the engine's Destroy instead of calling itself.
        /// </summary>
        public void Destroy()
        {
            UnityEngine.Object.Destroy(gameObject);
        }

        private static ContentItemType ToContentItemType(string contentType)
        {
            switch (contentType)
            {
                case "pdf": return ContentItemType.Pdf;
                case "ppt": return ContentItemType.Ppt;
                case "mov": return ContentItemType.Movie;
                case "webpage": return ContentItemType.WebPage;
                case "virtualdesktop": return ContentItemType.VirtualDesktop;
                case "whiteboard": return ContentItemType.Whiteboard;
                // Any other string, including "pic" and unknown types, gets the picture icon.
                default: return ContentItemType.Picture;
            }
        }
    }
}
