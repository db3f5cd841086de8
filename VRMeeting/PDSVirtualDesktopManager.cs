/// <summary>
/// The virtual desktop manager of the meeting rooms (PDS): the user's PC monitors captured into render textures,
/// shown in private or published virtual desktop windows and driven by the windows' mouse control; it does what
/// NORVATECVirtualDesktopManager does, found as the scene's PDS manager.
/// </summary>
public class PDSVirtualDesktopManager : NORVATECVirtualDesktopManager
{
    /// <summary>
    /// Cached scene lookup. Unity's overloaded null test treats a destroyed manager as missing, so
    /// the search runs again after it is destroyed.
    /// </summary>
    private static PDSVirtualDesktopManager pdsVirtualDesktopManager;

    /// <summary>
    /// new hides the base instance: callers typed as this class get this manager, while calls
    /// through the base type still use the base property.
    /// </summary>
    public static new PDSVirtualDesktopManager instance
    {
        get
        {
            if (!pdsVirtualDesktopManager)
            {
                pdsVirtualDesktopManager = FindObjectOfType(typeof(PDSVirtualDesktopManager)) as PDSVirtualDesktopManager;
            }
            return pdsVirtualDesktopManager;
        }
    }
}
