// Stand-in for AiUnity.Common.Patterns.Singleton<T> (AiUnity NLog for Unity, Asset Store): one lazily made instance per type.
namespace AiUnity.Common.Patterns
{
    public abstract class Singleton<T> where T : Singleton<T>, new()
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new T();
                }
                return instance;
            }
        }
    }
}
