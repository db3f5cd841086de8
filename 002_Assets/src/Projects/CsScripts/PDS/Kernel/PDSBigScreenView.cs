using TMPro;
using UnityEngine;
using VRMeeting.Menu;

namespace VRMeeting.PDSBigScreen
{
    // The big screen's look: the name of who presents on it.
    public class PDSBigScreenView : MenuView
    {
        [SerializeField] private TextMeshPro presenterNameText;

        public void SetPresenterName(string name)
        {
            if (null != presenterNameText)
                presenterNameText.text = name;
        }
    }
}
