namespace LanneVo
{
    /// <summary>
    /// Avatar data types the user data refers to through LanneVo.LanneVo.
    /// </summary>
    public static class LanneVo
    {
        public static class AvatarData
        {
            /// <summary>
            /// Customizable parts of an avatar model.
            /// </summary>
            public class LanneVoModelData
            {
                public string upperBodyStyle;
                public string lowerBodyStyle;
                public string upperBodyColor;
                public string upperBodyPatternStyle;
                public string feetStyle;
                public float bodyTypeFatRate;
                public float bodyTypeMuscleRate;
            }
        }
    }
}
