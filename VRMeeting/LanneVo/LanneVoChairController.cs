using UnityEngine;

namespace LanneVo
{
    public abstract class LanneVoChairController : MonoBehaviour
    {
        public LanneVoPoseModifier PoseModifier;

        public abstract void Initialize();
        public abstract void SetHeight(float height);
    }
}
