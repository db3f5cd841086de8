using UnityEngine;

namespace VRPrototype.VoiceRecognition.Utilities
{
    /// <summary>
    /// One component of type T in the scene: found there, or made on its own object when the scene has none.
    /// </summary>
    public class SceneMonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }

        protected virtual void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
