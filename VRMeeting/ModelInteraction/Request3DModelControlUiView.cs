using VRMeeting.PDS.UI;

namespace VRMeeting.ModelInteraction
{
    /// <summary>
    /// The card the model owner sees when someone asks to control the model: the content window's request card
    /// (the requester's name and avatar icon) under the name the model's request controller uses.
    /// </summary>
    public class Request3DModelControlUiView : PDSRequestWindowControlUiView
    {
    }
}
