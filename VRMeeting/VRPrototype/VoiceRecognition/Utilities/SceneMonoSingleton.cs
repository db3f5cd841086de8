/*
 * Clears the stored instance only when this component is the registered one, so the stored
 * reference never points at this destroyed component, while destroying a stray copy changes
 * nothing; overrides must call the base.
 */
using CommonComponent;
using UnityEngine;

namespace VRPrototype.VoiceRecognition.Utilities
{
    /// <summary>
    /// One component of type T in the scene: found there, or made on its own object when the scene has none
    /// (ManagerComponent&lt;T&gt;.Instance); a destroyed one is forgotten.
    /// </summary>
    public class SceneMonoSingleton<T> : ManagerComponent<T> where T : MonoBehaviour
    {
        protected virtual void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
