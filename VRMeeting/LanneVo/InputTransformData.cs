/*
 * Holds the last pose time of a tracked input, in unix milliseconds.
 */
using UnityEngine;

namespace LanneVo
{
    /// <summary>Put on a tracked input: the time (unix ms) its pose was last received.</summary>
    public class InputTransformData : MonoBehaviour
    {
        public long Timestamp { get; set; }
    }
}
