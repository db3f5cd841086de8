// Stand-in for UnityEngine.Rigidbody (Unity engine): a body's physics settings (there is no simulation).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
    }
}
