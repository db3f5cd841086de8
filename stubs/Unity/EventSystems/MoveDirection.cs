// Stand-in for UnityEngine.EventSystems.MoveDirection (Unity UI).
namespace UnityEngine.EventSystems
{
    public enum MoveDirection
    {
        Left = 0,
        Up = 1,
        Right = 2,
        Down = 3,
        None = 4
    }
}
