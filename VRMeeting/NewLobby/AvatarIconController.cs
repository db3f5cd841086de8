/*
 * Each icon keeps the avatar index given by LoadAvatarIcon and hands it back through its single
 * click listener when the button calls OnClick. It shows either a sprite in iconImage or a texture
 * in customIconImage, and LoadCustomAvatarIcon switches to the texture. Select and unselect only
 * toggle this icon's frame, so the menu must unselect the others itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// One icon of the avatar menus: its picture (a sprite, or the snapshot of a custom avatar), the frame shown
    /// while it is selected, the edit mark of an editable custom avatar; a click tells the menu its index.
    /// </summary>
    public class AvatarIconController : MonoBehaviour
    {
        // The part of a full-body snapshot the head icon shows (the top quarter, centred).
        private static readonly Rect HeadOfFullBody = new Rect(0.25f, 0.75f, 0.5f, 0.25f);

        [SerializeField]
        private Image iconImage = null;
        [SerializeField]
        private RawImage customIconImage = null;
        [SerializeField]
        private GameObject selectedFrame = null;
        [SerializeField]
        private GameObject editMark = null;

        /// <summary>
        /// Stays -1 until LoadAvatarIcon runs, so a click before then reports -1.
        /// </summary>
        private int avatarIndex = -1;
        private Action<int> onClick = null;

        public int AvatarIndex
        {
            get { return avatarIndex; }
        }

        public void LoadAvatarIcon(Sprite icon, int index, Vector2 cellSize)
        {
            avatarIndex = index;
            iconImage.sprite = icon;
            RectTransform rect = transform as RectTransform;
            if (rect != null)
            {
                // Only a RectTransform takes the menu's cell size; a plain transform keeps its own
                // size.
                rect.sizeDelta = cellSize;
            }
        }

        // A custom avatar's snapshot: a head icon of a full-body snapshot shows its head only.
        public void LoadCustomAvatarIcon(Texture2D texture, int genderIdx, bool isFullbody, bool isHeadIcon)
        {
            customIconImage.texture = texture;
            // Example: a full-body snapshot used as a head icon samples x from 0.25 to 0.75 and y
            // from 0.75 to 1, which is a square from the top of the picture when the picture is
            // twice as tall as it is wide. Every other case shows the whole texture.
            customIconImage.uvRect = isFullbody && isHeadIcon ? HeadOfFullBody : new Rect(0f, 0f, 1f, 1f);
            customIconImage.gameObject.SetActive(true);
            // LoadAvatarIcon does not show the sprite image again, so once an icon has shown a
            // custom snapshot, a later sprite load stays hidden.
            iconImage.gameObject.SetActive(false);
        }

        // A new icon of the menu's scroll view starts unselected.
        public void InitializeItem(SingleContentRectScrollBarHelper helper)
        {
            SetUnSelect();
        }

        public void SetItemEditable(bool isEditable)
        {
            if (editMark != null)
            {
                editMark.SetActive(isEditable);
            }
        }

        public void AddListener(Action<int> listener)
        {
            // Replaces any earlier listener instead of adding to it.
            onClick = listener;
        }

        public void SetSelect()
        {
            selectedFrame.SetActive(true);
        }

        public void SetUnSelect()
        {
            selectedFrame.SetActive(false);
        }

        // The icon's button.
        public void OnClick()
        {
            if (onClick != null)
            {
                onClick(avatarIndex);
            }
        }
    }
}
