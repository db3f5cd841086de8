/*
 * Same Initialize, UpdateController, Deinitialize contract as the other controller bases;
 * AddPlatformMotion is virtual with an empty body, so only subclasses that keep world-space state
 * need to override it.
 */
using UnityEngine;

namespace LanneVo
{
    public abstract class BaseLocomotionController : MonoBehaviour
    {
        public LanneVoController AvatarController { get; set; }
        public abstract void Initialize();
        public abstract void UpdateController();
        public abstract void Deinitialize();

        /// <summary>Moves what the locomotion keeps in world space along with a moving platform.</summary>
        public virtual void AddPlatformMotion(Vector3 deltaPosition, Quaternion deltaRotation, Vector3 platformPivot)
        {
        }
    }
}
