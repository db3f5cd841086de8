// Stand-in for ViveSR.anipal.Lip.LipShape_v2 (HTC SRanipal): the lip blend shape ids.
namespace ViveSR.anipal.Lip
{
    public enum LipShape_v2
    {
        None = -1,
        Jaw_Right = 0,
        Jaw_Left,
        Jaw_Forward,
        Jaw_Open,
        Mouth_Ape_Shape,
        Mouth_Upper_Right,
        Mouth_Upper_Left,
        Mouth_Lower_Right,
        Mouth_Lower_Left,
        Mouth_Upper_Overturn,
        Mouth_Lower_Overturn,
        Mouth_Pout,
        Mouth_Smile_Right,
        Mouth_Smile_Left,
        Mouth_Sad_Right,
        Mouth_Sad_Left,
        Cheek_Puff_Right,
        Cheek_Puff_Left,
        Cheek_Suck,
        /// <summary>
        /// Values 19 to 36 have no names here, unlike SRanipal's enum.
        /// </summary>
        Max = 37
    }
}
