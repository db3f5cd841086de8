namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// Culling masks of the 2D viewer's camera.
    /// </summary>
    public enum ViewerLayerMask
    {
        /// <summary>No layer is drawn (power save).</summary>
        Nothing = 0,
    }
}
