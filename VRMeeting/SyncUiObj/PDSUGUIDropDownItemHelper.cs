/*
 * Keeps a dropdown item clickable only while its collider overlaps a boundary collider, checked
 * every frame, and lets a selection event switch its toggle on.
 */
using CommonComponent;
using UnityEngine;
using UnityEngine.UI;

namespace VRMeeting.SyncUiObj
{
    public class PDSUGUIDropDownItemHelper : MonoBehaviour
    {
        public BoxCollider boundaryCollider;
        public BoxCollider itemCollider;
        public Toggle toggle;

        private void Update()
        {
            if (boundaryCollider == null || itemCollider == null)
            {
                return;
            }

            if (itemCollider.bounds.Intersects(boundaryCollider.bounds))
            {
                itemCollider.enabled = true;
            }
            else
            {
                itemCollider.enabled = false;
            }
        }

        public void OnDropDownItemSelected()
        {
            if (toggle == null)
            {
                return;
            }

            // Setting isOn raises the toggle's change event only when the value actually changes.
            toggle.isOn = true;
        }
    }
}
