// Stand-in for UnityEngine.SceneManagement.LoadSceneMode (Unity engine): replace the loaded scenes or add to them.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }
}
