/*
 * Lazily resolves one shared instance per manager type. It prefers an existing scene object and
 * creates a GameObject only as a last resort.
 */
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// Base of the managers reached through ManagerComponent&lt;T&gt;.Instance: the one in the scene, or a new one
    /// on its own GameObject when the scene has none.
    /// </summary>
    public abstract class ManagerComponent<T> : MonoBehaviour where T : MonoBehaviour
    {
        /// <summary>
        /// Being a static field of a generic class, each closed type T keeps its own instance.
        /// </summary>
        protected static T instance;

        public static T Instance
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed component as null, so a
                // destroyed manager is looked up or created again.
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return instance;
            }
        }
    }
}
