/*
 * Abstract component contract: Initialize, then repeated UpdateController, then Deinitialize;
 * AvatarController is assigned from outside, nothing here sets it.
 */
using UnityEngine;

namespace LanneVo
{
    public abstract class BaseIKController : MonoBehaviour
    {
        public LanneVoController AvatarController { get; set; }
        public abstract void Initialize();
        public abstract void UpdateController();
        public abstract void Deinitialize();
    }
}
