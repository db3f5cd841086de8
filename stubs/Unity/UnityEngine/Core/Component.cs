// Stand-in for UnityEngine.Component (Unity engine): something attached to a GameObject; the lookups go to its GameObject.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Component, this has no GetComponent(Type), TryGetComponent or SendMessage.
    /// </summary>
    public class Component : Object
    {
        /// <summary>Set by GameObject.AddComponent (or the copy made by Instantiate).</summary>
        internal GameObject owner;

        public GameObject gameObject
        {
            get { CheckAlive(); return owner; }
        }

        public Transform transform
        {
            get { CheckAlive(); return owner?.transform; }
        }

        public override string name
        {
            get => owner != null ? owner.name : base.name;
            set { if (owner != null) owner.name = value; else base.name = value; }
        }

        public bool CompareTag(string tag) => owner.CompareTag(tag);

        public T GetComponent<T>() => owner.GetComponent<T>();

        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();

        public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();

        public T[] GetComponents<T>() => owner.GetComponents<T>();

        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
    }
}
