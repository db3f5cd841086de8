/*
 * Drives the language selection canvas from language indexes supplied by its caller. Hover enter
 * and exit toggle one highlight, selection lights exactly one mark, and the mobile drop-down value
 * is read and written by the same index. Both GameObject arrays are indexed by that language
 * index, so their order must match the caller's language list.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// View of the viewer's language selection canvas: the title in the current language, one button per language
    /// (hover highlight, selected mark) on PC and a drop-down on mobile.
    /// </summary>
    public class LanguageSelectionStateCanvasView : MenuView
    {
        [SerializeField]
        private Text titleText = null;
        [SerializeField]
        private GameObject[] hoverHighlights = new GameObject[0];
        [SerializeField]
        private GameObject[] selectedMarks = new GameObject[0];
        [SerializeField]
        private Dropdown languageDropdown = null;

        /// <summary>
        /// Must be set before OnLanguageChange is called. While it is null or empty, the title
        /// keeps its current text.
        /// </summary>
        public string LanguageSelectionTitleKey { get; set; }

        public void OnLanguageChange()
        {
            if (titleText != null && !string.IsNullOrEmpty(LanguageSelectionTitleKey))
            {
                titleText.text = LanguageManager.Instance.GetTextValue(LanguageSelectionTitleKey);
            }
        }

        public void OnUserHover(int languageIndex)
        {
            SetActive(hoverHighlights, languageIndex, true);
        }

        public void OnUserExit(int languageIndex)
        {
            SetActive(hoverHighlights, languageIndex, false);
        }

        public void OnSelectLanguage(int languageIndex)
        {
            // Every mark is visited, so an index outside the array clears all of them.
            for (int i = 0; i < selectedMarks.Length; i++)
            {
                SetActive(selectedMarks, i, i == languageIndex);
            }
        }

        public void SetDropDownValue(int languageIndex)
        {
            if (languageDropdown != null)
            {
                languageDropdown.value = languageIndex;
            }
        }

        public int GetSelectItem()
        {
            // With no drop-down assigned this returns 0, which cannot be told apart from a
            // selection of the first item.
            return languageDropdown != null ? languageDropdown.value : 0;
        }

        private static void SetActive(GameObject[] objects, int index, bool value)
        {
            // Negative or too large indexes and null entries are ignored without an error.
            if (index >= 0 && index < objects.Length && objects[index] != null)
            {
                objects[index].SetActive(value);
            }
        }
    }
}
