/*
 * Groups constants into nested static classes; being internal, the generated hair style identifier
 * is visible only inside this assembly.
 */
namespace LanneVo.AvatarCreator
{
    internal static class Constants
    {
        public static class Avatar
        {
            public static class Realistic
            {
                public const string GENERATED_HAIR_STYLE = "hairstyles_id_avatarsdk_generated";
            }
        }
    }
}
