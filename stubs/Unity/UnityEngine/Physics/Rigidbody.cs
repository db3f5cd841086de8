// Stand-in for UnityEngine.Rigidbody (Unity engine): a body's physics settings; there is no simulation, so moves go
// straight to the transform and forces only add to the held velocity.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float drag { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
    }
}
