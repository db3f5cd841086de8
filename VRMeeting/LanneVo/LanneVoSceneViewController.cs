/*
 * Stores the avatar on Initialize and clears it on Deinitialize; nothing else reads it here.
 */
using UnityEngine;

namespace LanneVo
{
    /// <summary>The editor's scene view shows the whole self avatar while the headset view culls its head; in a player
    /// there is no scene view, so it only remembers its avatar.</summary>
    public class LanneVoSceneViewController : MonoBehaviour
    {
        private LanneVoController avatarController;

        public void Initialize(LanneVoController avatarController)
        {
            this.avatarController = avatarController;
        }

        public void Deinitialize()
        {
            avatarController = null;
        }
    }
}
