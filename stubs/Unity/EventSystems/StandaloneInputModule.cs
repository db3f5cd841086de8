// Stand-in for UnityEngine.EventSystems.StandaloneInputModule (Unity UI): mouse/keyboard input module (see BaseInputModule).
namespace UnityEngine.EventSystems
{
    public class StandaloneInputModule : BaseInputModule
    {
        public string cancelButton { get; set; } = "Cancel";
    }
}
