/*
 * Draws the table menu's state from what its caller passes in. It shows or hides the preview,
 * share and close buttons, and it enables or disables the shape and size buttons together. It
 * keeps exactly one size button pressed and rewrites the three message texts. It holds no table
 * state of its own, so every change comes from a call.
 */
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.Table;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The table menu: shape and size buttons (the selected one highlighted), preview / share / close table buttons,
    /// and the messages of the spawned table, of its sharing and of who sits on which seat.
    /// </summary>
    public class PrototypeTableMenuView : MenuView
    {
        [SerializeField] private InteractButton roundTableBtn;
        [SerializeField] private InteractButton smallBtn;
        [SerializeField] private InteractButton mediumBtn;
        [SerializeField] private InteractButton largeBtn;
        [SerializeField] private InteractButton auditoriumBtn;
        [SerializeField] private InteractButton previewTableBtn;
        [SerializeField] private InteractButton shareTableBtn;
        [SerializeField] private InteractButton closeTableBtn;
        [SerializeField] private TextMeshProUGUI spawnedTableText;
        [SerializeField] private TextMeshProUGUI nowSharingText;
        [SerializeField] private TextMeshProUGUI seatStatusText;

        public void SetPreviewTableActive(bool isActive)
        {
            previewTableBtn.gameObject.SetActive(isActive);
        }

        public void SetShareTableActive(bool isActive)
        {
            shareTableBtn.gameObject.SetActive(isActive);
        }

        public void SetCloseTableActive(bool isActive)
        {
            closeTableBtn.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Affects only the round shape button and the four size buttons; the preview, share and
        /// close buttons are shown or hidden instead.
        /// </summary>
        public void DisableAllTableOptions()
        {
            SetTableOptionsEnable(false);
        }

        public void EnableAllTableOptions()
        {
            SetTableOptionsEnable(true);
        }

        /// <summary>
        /// Only ever forces the round button pressed; nothing in this view releases it.
        /// </summary>
        public void HighlightRoundTableButton()
        {
            roundTableBtn.ForceBtnStateToPressed(true);
        }

        public void HighlightSmallButton()
        {
            HighlightSizeButton(smallBtn);
        }

        public void HighlightMediumButton()
        {
            HighlightSizeButton(mediumBtn);
        }

        public void HighlightLargeButton()
        {
            HighlightSizeButton(largeBtn);
        }

        public void HighlightAuditoriumButton()
        {
            HighlightSizeButton(auditoriumBtn);
        }

        /// <summary>
        /// An undefined shape clears the message. Otherwise the shape and size enum names are
        /// joined with a space and the owner id goes in parentheses: for shape X, size Y and owner
        /// u1 the text is "X Y (u1)".
        /// </summary>
        public void SetSpawnedTableMessage(TableShape tableShape, TableSize tableSize, string ownerId)
        {
            spawnedTableText.text = tableShape == TableShape.NotDefined ? string.Empty : tableShape + " " + tableSize + " (" + ownerId + ")";
        }

        public void SetNowSharingMessage(bool isSharing)
        {
            nowSharingText.gameObject.SetActive(isSharing);
        }

        /// <summary>
        /// Lists only occupied seats, one per line, numbered by list position starting at 1. If
        /// seat 0 is empty and seat 1 holds u7, the text is "Seat 2: u7" followed by a newline. A
        /// null list or one with no occupied seat clears the text.
        /// </summary>
        public void SetSeatStatusMessage(List<Seat> seats)
        {
            StringBuilder message = new StringBuilder();
            if (null != seats)
            {
                for (int i = 0; i < seats.Count; ++i)
                {
                    if (!string.IsNullOrEmpty(seats[i].occupiedUserId))
                    {
                        message.AppendLine("Seat " + (i + 1) + ": " + seats[i].occupiedUserId);
                    }
                }
            }
            seatStatusText.text = message.ToString();
        }

        /// <summary>
        /// Presses the selected button and releases the other three, so choosing a new size clears
        /// the old highlight.
        /// </summary>
        private void HighlightSizeButton(InteractButton selected)
        {
            foreach (InteractButton btn in new[] { smallBtn, mediumBtn, largeBtn, auditoriumBtn })
            {
                btn.ForceBtnStateToPressed(btn == selected);
            }
        }

        private void SetTableOptionsEnable(bool isEnable)
        {
            foreach (InteractButton btn in new[] { roundTableBtn, smallBtn, mediumBtn, largeBtn, auditoriumBtn })
            {
                btn.SetBtnEnable(isEnable);
            }
        }
    }
}
