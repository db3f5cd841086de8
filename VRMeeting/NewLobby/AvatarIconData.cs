/*
 * By default an icon is shown and fits both genders; [Serializable] lets Unity store these values
 * in assets.
 */
using System;

namespace VRMeeting.NewLobby
{
    // An icon of the avatar menus: shown or not, and for which avatars.
    [Serializable]
    public class AvatarIconData
    {
        public bool isEnable = true;
        public Gender gender = Gender.All;
    }
}
