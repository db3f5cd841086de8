// Stand-in for UnityEngine.EventSystems.StandaloneInputModule (Unity UI): mouse/keyboard input module (see BaseInputModule).
namespace UnityEngine.EventSystems
{
    public class StandaloneInputModule : BaseInputModule
    {
        public string horizontalAxis { get; set; } = "Horizontal";
        public string verticalAxis { get; set; } = "Vertical";
        public string submitButton { get; set; } = "Submit";
        public string cancelButton { get; set; } = "Cancel";
    }
}
