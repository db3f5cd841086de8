using TMPro;
using UnityEngine;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.Users;

namespace VRMeeting.ModelInteraction
{
    /// <summary>
    /// The card the model owner sees when someone asks to control the model: the requester's name and icon.
    /// </summary>
    public class Request3DModelControlUiView : MonoBehaviour
    {
        [SerializeField]
        private InteractButton acceptBtn = null;
        [SerializeField]
        private InteractButton cancelBtn = null;
        [SerializeField]
        private TextMeshPro requesterName = null;
        [SerializeField]
        private GameObject avatarIconGo = null;
        [SerializeField]
        private GameObject defaultAvatarIconGo = null;

        // The requester's snapshot is not loaded here: the card shows the default avatar icon for the user.
        public void LoadAndShowAvatarIcon(User inUser)
        {
            if (null == inUser)
            {
                Debug.LogError("[Request3DModelControlUiView][LoadAndShowAvatarIcon] inUser is null");
                return;
            }
            if (null != avatarIconGo)
            {
                avatarIconGo.SetActive(false);
            }
            if (null != defaultAvatarIconGo)
            {
                defaultAvatarIconGo.SetActive(true);
            }
        }

        public void SetUserName(string inName)
        {
            if (null != requesterName)
            {
                requesterName.text = inName;
            }
        }
    
        public void SetAcceptBtnEnable(bool inEnable)
        {
            if (null != acceptBtn)
            {
                acceptBtn.SetBtnEnable(inEnable);
            }
        }

        public void SetCancelBtnEnable(bool inEnable)
        {
            if (null != cancelBtn)
            {
                cancelBtn.SetBtnEnable(inEnable);
            }
        }
    }
}
