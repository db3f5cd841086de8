/*
 * Relays the outfit menu's button clicks to subscribers through events and keeps the visual state.
 * One of two option groups, male or female, is active, and only the frame of the chosen outfit is
 * shown. The base view and model hooks are empty here. An outfit click first shows its frame, then
 * raises OutfitSelectedCallback, so subscribers see the frame already updated.
 */
using System;
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The new lobby's outfit menu: four outfit buttons (the avatar's gender's ones shown), the tabs to the head and
    /// colour menus, confirm and back (to the custom avatar).
    /// </summary>
    public class AvatarOutfitSelectionMenuController : MenuController
    {
        /// <summary>
        /// Each value's number is used as an index into outfitSelectedFrames. For example, Casual
        /// is 3.
        /// </summary>
        public enum SelectableOutfitType
        {
            BlazerWithTie,
            BlazerWithoutTie,
            Shirt,
            Casual,
        }

        public event Action<SelectableOutfitType> OutfitSelectedCallback;
        public event Action ConfirmClickedCallback;
        public event Action BackClickedCallback;
        public event Action AvatarColorSelectedCallback;
        public event Action AvatarHeadSelectedCallback;

        [SerializeField]
        private GameObject maleOptions = null;
        [SerializeField]
        private GameObject femaleOptions = null;
        // The selected frames of the outfit buttons, in SelectableOutfitType order.
        [SerializeField]
        private GameObject[] outfitSelectedFrames = new GameObject[0];

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        /// <summary>
        /// Both groups are set on every call, so exactly one of them is active afterwards.
        /// </summary>
        public void HideFemaleOptions()
        {
            femaleOptions.SetActive(false);
            maleOptions.SetActive(true);
        }

        public void HideMaleOptions()
        {
            maleOptions.SetActive(false);
            femaleOptions.SetActive(true);
        }

        public void SelectOnOutfitButton(SelectableOutfitType outfitType)
        {
            // Turns every frame off except the one at the outfit's index. For example, Shirt (2)
            // leaves only outfitSelectedFrames[2] on. An index past the end of the array leaves
            // all frames off.
            for (int i = 0; i < outfitSelectedFrames.Length; i++)
            {
                outfitSelectedFrames[i].SetActive(i == (int)outfitType);
            }
        }

        // An outfit button: it is selected and the avatar wears it.
        public void OnOutfitBtnClick(SelectableOutfitType outfitType)
        {
            SelectOnOutfitButton(outfitType);
            OutfitSelectedCallback?.Invoke(outfitType);
        }

        public void OnColorTabClick()
        {
            AvatarColorSelectedCallback?.Invoke();
        }

        public void OnHeadTabClick()
        {
            AvatarHeadSelectedCallback?.Invoke();
        }

        public void OnConfirmBtnClick()
        {
            ConfirmClickedCallback?.Invoke();
        }

        public void OnBackBtnClick()
        {
            BackClickedCallback?.Invoke();
        }
    }
}
