/*
 * A passive data carrier with only public fields and no logic; being a struct, assigning it copies
 * every field, but the blendShapes dictionary is a reference, so copies share one dictionary.
 */
using System.Collections.Generic;

namespace LanneVo.AvatarData
{
    /// <summary>
    /// The customization of one avatar as the server stores it (JSON): gender index, the style ids of each part, the
    /// colours as html strings, the body shape rates, the face blend shapes and the face texture (base64, kept in the
    /// binary data rather than in the stored JSON).
    /// </summary>
    public struct LanneVoModelData
    {
        /// <summary>
        /// No range check is made on gender or presetIndex here; a default instance holds 0 in
        /// both, and every string field starts as null.
        /// </summary>
        public int gender;
        public int presetIndex;
        public string hairStyle;
        public string hairColor;
        public string glassesStyle;
        public string upperBodyStyle;
        public string upperBodyColor;
        public string upperBodyPatternStyle;
        public string upperBodyColor2;
        public string upperBodyPatternStyle2;
        public string lowerBodyStyle;
        public string lowerBodyColor;
        public string lowerBodyPatternStyle;
        public string feetStyle;
        public string feetColor;
        public string feetPatternStyle;
        public string skinColor;
        public string skinTone;
        public string eyeColor;
        public string lipsColor;
        public string eyebrowStyle;
        public string eyebrowColor;
        public string beardStyle;
        public string beardColor;
        public string makeupStyle;
        public string makeupColor;
        public float bodyTypeFatRate;
        public float bodyTypeMuscleRate;
        /// <summary>
        /// Null in a default instance, so readers must check it before iterating.
        /// </summary>
        public Dictionary<string, float> blendShapes;
        public string faceTexture;
    }
}
