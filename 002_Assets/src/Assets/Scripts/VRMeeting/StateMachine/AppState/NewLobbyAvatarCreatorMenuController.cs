using System;
using UnityEngine;
using VRMeeting.Menu;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// The new lobby's avatar menu: it shows the user's avatar (made in front of the mirror from the user's avatar
    /// index) and its confirm button ends the selection.
    /// </summary>
    public class NewLobbyAvatarCreatorMenuController : MenuController
    {
        private Action confirmCallback;
        private int avatarIndex;

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        public void InitAvatarData(Action onConfirm)
        {
            confirmCallback = onConfirm;
            avatarIndex = Mathf.Max(0, VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex);
        }

        public void GenerateAvatar()
        {
            VRMeetingAvatarManager.instance.CreateSelfAvatar(avatarIndex, Vector3.zero, Quaternion.identity);
        }

        public void OnConfirmBtnClick()
        {
            confirmCallback?.Invoke();
        }
    }
}
