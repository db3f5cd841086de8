/*
 * Avatar kinds. The decorator loads and paints parts only for Stylized and Realistic, and composes
 * a face texture only for Stylized. When JSON is read, Unknown is passed to the converter.
 */
using Newtonsoft.Json;
using LanneVo.AvatarData;

namespace LanneVo.AvatarCreator
{
    [JsonConverter(typeof(SafeStringEnumConverter), AvatarType.Unknown)]
    public enum AvatarType
    {
        Unknown = -1,
        Stylized = 0,
        Realistic = 1,
        HandMadeAvatarHead = 2,
        HandMadeAvatarFullBody = 3,
        Vrm = 4,
        NftVrm = 5,
        HalfBody = 6,
        CartoonFullBodyVrm=7,
        Preset = 8,
        None = 9,
        // Kinds of avatar snapshots the VR meeting app keeps.
        HandMade = 10,
        Facial = 11,
        Customized = 12,
    }
}
