// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data asset made from code or loaded from Resources.
// CreateInstance calls its Awake and OnEnable as Unity does; Destroy calls OnDisable and OnDestroy.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError("Instance of " + type + " couldn't be created because it is not a ScriptableObject type.");
                return null;
            }
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            UnityHost.CallMessage(so, "Awake");
            UnityHost.CallMessage(so, "OnEnable");
            return so;
        }
    }
}
