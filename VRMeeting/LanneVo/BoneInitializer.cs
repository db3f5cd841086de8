/*
 * Removes itself half a second (destroyTime) after the avatar starts; the IK field is only held
 * here.
 */
using UnityEngine;

namespace LanneVo
{
    /// <summary>Keeps the head bones settled for a moment after the avatar appears, then removes itself.</summary>
    public class BoneInitializer : MonoBehaviour
    {
        public LanneVoIK IK;
        public float destroyTime = 0.5f;

        private void Start()
        {
            // Destroy on a component removes only this script after destroyTime seconds, not its
            // GameObject.
            Destroy(this, destroyTime);
        }
    }
}
