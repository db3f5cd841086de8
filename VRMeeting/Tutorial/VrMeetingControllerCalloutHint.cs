/*
 * Keeps one TextMeshPro label per controller button. Each label is created on first use under this
 * object's transform at a fixed local offset and reused afterwards. Showing sets the label's text
 * and turns it on again, and destroying removes it from the map and from the scene.
 */
using System.Collections.Generic;
using CommonComponent;
using TMPro;
using UnityEngine;

namespace VRMeeting.Tutorial
{
    /// <summary>
    /// The app's call-out hints on a controller: one text label per button, beside the controller, until destroyed.
    /// </summary>
    public class VrMeetingControllerCalloutHint : IControllerCalloutHint
    {
        private static readonly Vector3 HintOffset = new Vector3(0f, 0.03f, 0.05f);

        private readonly Dictionary<ButtonId, GameObject> hints = new Dictionary<ButtonId, GameObject>();

        public override void ShowCalloutHint(ButtonId buttonId, string hintText)
        {
            GameObject hint;
            // A missing key and a label Unity has already destroyed (which compares equal to null)
            // both lead to a new label, so the map never hands back a dead object.
            if (!hints.TryGetValue(buttonId, out hint) || hint == null)
            {
                hint = new GameObject("CalloutHint_" + buttonId);
                hint.transform.SetParent(transform, false);
                hint.transform.localPosition = HintOffset;
                hint.AddComponent<TextMeshPro>();
                hints[buttonId] = hint;
            }
            hint.GetComponent<TextMeshPro>().text = hintText;
            hint.SetActive(true);
        }

        public override void DestroyCalloutHint(ButtonId buttonId)
        {
            GameObject hint;
            if (hints.TryGetValue(buttonId, out hint))
            {
                hints.Remove(buttonId);
                if (hint != null)
                {
                    Destroy(hint);
                }
            }
        }
    }
}
