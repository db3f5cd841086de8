/*
 * Adds to the menu view a TextMeshPro label that shows whatever presenter name the caller passes
 * in.
 */
using UnityEngine;
using Newtonsoft.Json;
using TMPro;
using VRMeeting.Menu;

namespace VRMeeting.NORVATECBigScreen
{
    public class NORVATECBigScreenView : MenuView
    {
        [SerializeField] private TextMeshPro presenterNameText;

        public void SetPresenterName(string name)
        {
            presenterNameText.text = name;
        }
    }
}
