namespace VRMeeting.Events.Annotation
{
    /// <summary>
    /// Asks for the speech-to-text language of sticky notes; answered with AnnotationReturnsLangCodeEvent.
    /// </summary>
    public class PDSAnnotationOptionMenuRetrieveLangCodeEvent
    {
    }
}
