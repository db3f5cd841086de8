/*
 * Turns a button's clicks on or off by enabling or disabling all its colliders, and shows a greyed
 * overlay object while clicks are off.
 */
using UnityEngine;

namespace VRMeeting.Menu.HostControl
{
    /// <summary>
    /// A button of the host control menu (mute all, lock all ...): it can be set not to take clicks (its colliders
    /// are turned off and it is shown greyed) while the host control waits on the server.
    /// </summary>
    public class HostControlButtonView : MonoBehaviour
    {
        [SerializeField]
        private Collider[] buttonColliders = default;

        [SerializeField]
        private GameObject disabledLookGo = default;

        /// <summary>
        /// Write-only: the state is not stored, so it cannot be read back. Null collider entries
        /// and a missing overlay are skipped.
        /// </summary>
        public bool CanClick
        {
            set
            {
                if (null != buttonColliders)
                {
                    for (int i = 0; i < buttonColliders.Length; i++)
                    {
                        if (null != buttonColliders[i])
                        {
                            buttonColliders[i].enabled = value;
                        }
                    }
                }
                if (null != disabledLookGo)
                {
                    disabledLookGo.SetActive(!value);
                }
            }
        }
    }
}
