namespace VRMeeting.Annotation.NetworkView
{
    /// <summary>
    /// Grab state of an annotation, sent to the other players.
    /// </summary>
    [System.Serializable]
    public class AnnotationNetworkViewStatus
    {
    }
}
