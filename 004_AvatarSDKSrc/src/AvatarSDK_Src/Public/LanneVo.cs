namespace LanneVo
{
    /// <summary>
    /// Avatar types the user data refers to through LanneVo.LanneVo: pose state, eye tracking and lip sync types,
    /// and the customizable model data of an avatar.
    /// </summary>
    public static class LanneVo
    {
        public enum AvatarPoseState
        {
            StandPose
        }

        public enum EyeTrackingType
        {
            None
        }

        public enum LipSyncType
        {
            None
        }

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
