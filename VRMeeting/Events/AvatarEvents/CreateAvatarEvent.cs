/*
 * Event carrying a new avatar's game object and controller, plus two flags. isLocal tells the
 * user's own avatar from the others, and isPlaySpawnSound says whether a spawn sound should play.
 * All four values are read-only once built.
 */
using UnityEngine;

namespace VRMeeting.Events.AvatarEvents
{
    /// <summary>An avatar (the local one or another player's) was created.</summary>
    public class CreateAvatarEvent
    {
        public readonly GameObject avatarObj;
        /// <summary>The avatar's LanneVoController.</summary>
        public readonly LanneVo.LanneVoController avatarController;
        public readonly bool isLocal;
        public readonly bool isPlaySpawnSound;

        public CreateAvatarEvent(GameObject avatarObj, LanneVo.LanneVoController avatarController, bool isLocal, bool isPlaySpawnSound)
        {
            this.avatarObj = avatarObj;
            this.avatarController = avatarController;
            this.isLocal = isLocal;
            this.isPlaySpawnSound = isPlaySpawnSound;
        }
    }
}
