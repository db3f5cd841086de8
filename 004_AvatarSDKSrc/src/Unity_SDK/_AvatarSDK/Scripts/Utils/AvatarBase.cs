using UnityEngine;

namespace LanneVo.AvatarCreator
{
    /// <summary>Put on a generated avatar's root: what kind of avatar it is and the detail level it was generated at.</summary>
    public class AvatarBase : MonoBehaviour
    {
        [SerializeField] private AvatarType type;
        [SerializeField] private AvatarGenerateLod generatedLod;

        public AvatarType Type { get => type; set => type = value; }
        public AvatarGenerateLod GeneratedLod { get => generatedLod; set => generatedLod = value; }
    }
}
