// Stand-in for UnityEngine.Touch (Unity engine): one finger on the screen.
namespace UnityEngine
{
    /// <summary>
    /// Only position is given here, while Unity's Touch also has fingerId, phase, deltaPosition and
    /// more.
    /// </summary>
    public struct Touch
    {
        public Vector2 position { get; set; }
    }
}
