// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): a scene known by name (the project's scenes have
// no content here: a scene holds the root objects created while it was the active one).
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }

        /// <summary>
        /// A name hash here, 0 without a name; Unity assigns handles and compares scenes by them.
        /// </summary>
        public int handle => name == null ? 0 : name.GetHashCode();

        internal GameObject[] GetRootGameObjects()
        {
            string n = name;
            return UnityHost.FindObjects(typeof(GameObject), true).Cast<GameObject>()
                .Where(g => g.transform.parent == null && g.sceneName == n).ToArray();
        }

        public static bool operator ==(Scene lhs, Scene rhs) => lhs.name == rhs.name;

        public static bool operator !=(Scene lhs, Scene rhs) => lhs.name != rhs.name;

        public override bool Equals(object other) => other is Scene s && s == this;

        public override int GetHashCode() => handle;
    }
}
