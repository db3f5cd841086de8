/*
 * Unknown comes first, so it is the default value; the three specific model formats sit next to
 * Any3DModel.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>
    /// Kinds of files and contents the user opens and shares.
    /// </summary>
    public enum FileType
    {
        Unknown,
        Picture,
        Pdf,
        PowerPoint,
        Movie,
        AssetBundle,
        Model_glTF,
        Model_Fbx,
        Model_Obj,
        Any3DModel,
        Webpage,
        VirtualDesktop,
        Whiteboard,
    }
}
