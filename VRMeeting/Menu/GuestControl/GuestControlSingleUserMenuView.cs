/*
 * Shows one user's name, mute icon and speaking icon on a plate. Each frame it hides the plate's
 * content when the plate's position leaves the bounds of the valid-area collider it was given.
 */
using TMPro;
using UnityEngine;

namespace VRMeeting.Menu.GuestControl
{
    /// <summary>
    /// One user's plate in the guest's participant list: the name, a mute icon and a speaking icon. The plate hides
    /// its content while it is scrolled out of the list's valid area.
    /// </summary>
    public class GuestControlSingleUserMenuView : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI userName;

        [SerializeField]
        private GameObject userMuteIconGo;

        [SerializeField]
        private GameObject userSpeakIconGo;

        [SerializeField]
        private GameObject plateContentGo;

        /// <summary>
        /// While this is unset or null, Update does nothing and the content keeps its current
        /// state.
        /// </summary>
        private Collider validArea;

        public void SetValidArea(Collider inCollider)
        {
            validArea = inCollider;
        }

        public void SetUserName(string inStr)
        {
            userName.text = inStr;
        }

        public void ShowUserMuteIcon(bool inShow)
        {
            if (null != userMuteIconGo)
            {
                userMuteIconGo.SetActive(inShow);
            }
        }

        public void ShowUserSpeakIcon(bool inShow)
        {
            if (null != userSpeakIconGo)
            {
                userSpeakIconGo.SetActive(inShow);
            }
        }

        void Update()
        {
            if (null == validArea || null == plateContentGo)
            {
                return;
            }
            // Tests only the plate's pivot against the collider's world axis-aligned bounds, so a
            // plate half inside counts by its pivot.
            bool tempInArea = validArea.bounds.Contains(transform.position);
            // SetActive is called only on a change, not every frame.
            if (plateContentGo.activeSelf != tempInArea)
            {
                plateContentGo.SetActive(tempInArea);
            }
        }
    }
}
