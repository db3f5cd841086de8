using UnityEngine;

namespace LanneVo
{
    /// <summary>A stand-in pose for one tracked input (head or hand): when IsReplaceInput is set, the avatar follows
    /// ReplacedTransform instead of the tracked device (idle and freeze poses move it).</summary>
    public class ReplaceableInput
    {
        public bool IsReplaceInput { get; set; }
        public Transform ReplacedTransform { get; }

        public ReplaceableInput(string name, Transform parent)
        {
            ReplacedTransform = new GameObject(name).transform;
            ReplacedTransform.parent = parent;
        }
    }
}
