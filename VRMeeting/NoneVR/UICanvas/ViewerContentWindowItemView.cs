/*
 * Shows one content-window list entry: its name, an icon picked by content type, and a cast hint
 * marker. Each setter does nothing when its reference is unassigned.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu;
using static VRMeeting.ViewerMode.ViewerModeContentsProvider;

namespace VRMeeting.NoneVR.UICanvas
{
    public class ViewerContentWindowItemView : MenuView
    {
        [SerializeField]
        private Image contentIconImage;
        [SerializeField]
        private GameObject castHintObject;
        [SerializeField]
        private TextMeshProUGUI contentWindowNameText;
        [SerializeField]
        private Sprite[] contentIconTextures;

        public void SetContentWindowName(string value)
        {
            if (contentWindowNameText != null)
            {
                contentWindowNameText.SetText(value);
            }
        }
        public void SetContentWindowType(ContentItemType type)
        {
            // The enum's integer value indexes contentIconTextures directly, so type value 2 uses
            // element 2. The array must follow ContentItemType's order and cover every value; a
            // null slot keeps the current sprite.
            if (contentIconImage != null && contentIconTextures != null && contentIconTextures[(int)type] != null)
            {
                contentIconImage.sprite = contentIconTextures[(int)type];
            }
        }
        public void SetCastHintIconVisible(bool value)
        {
            if (castHintObject != null &&  castHintObject.activeSelf != value) {
                castHintObject.SetActive(value);
            }
        }
    }
}
