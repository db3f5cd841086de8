using System.Collections.Generic;
using CommonComponent;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// The model of a user's controller: which of its buttons are highlighted (a tutorial points at them).
    /// </summary>
    public class ControllerModel : MonoBehaviour
    {
        private readonly HashSet<ButtonId> highlightedButtons = new HashSet<ButtonId>();

        public void SetButtonHighlightVisible(ButtonId buttonId, bool visible)
        {
            if (visible)
            {
                highlightedButtons.Add(buttonId);
            }
            else
            {
                highlightedButtons.Remove(buttonId);
            }
        }
    }
}
