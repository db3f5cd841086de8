/*
 * Lazily provides one shared asset per ScriptableObject type. On first access it loads the asset
 * from a Resources folder by the type's name; otherwise it makes a new in-memory instance that is
 * never saved as an asset.
 */
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// The one asset of a ScriptableObject type: loaded from Resources under its type name, or a new one if the app has none.
    /// </summary>
    public abstract class SingletonScriptableObject<T> where T : ScriptableObject
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                // Unity's null check also treats a destroyed asset as null, so the asset is loaded
                // or created again on the next access.
                if (instance == null)
                {
                    instance = Resources.Load<T>(typeof(T).Name);
                    if (instance == null)
                    {
                        instance = ScriptableObject.CreateInstance<T>();
                    }
                }
                return instance;
            }
        }
    }
}
