namespace CommonComponent
{
    /// <summary>
    /// A hand on an Android phone (non-VR): no tracked controller, the touch screen stands in for it, as on an iOS phone.
    /// </summary>
    public class AndroidControllerManager : IOSControllerManager
    {
    }
}
