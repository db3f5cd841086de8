/*
 * Declares the contract each platform's controller hint component fulfils, keyed by controller
 * button.
 */
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// The call-out hints of a controller: a text pointing at one of its buttons (what the button does now).
    /// IControllerManager.InitControllerCalloutHint puts the app's kind of hint on the controller.
    /// </summary>
    public abstract class IControllerCalloutHint : MonoBehaviour
    {
        /// <summary>
        /// Shows a text for one button; the subclass decides how it is drawn.
        /// </summary>
        public abstract void ShowCalloutHint(ButtonId buttonId, string hintText);

        public abstract void DestroyCalloutHint(ButtonId buttonId);
    }
}
