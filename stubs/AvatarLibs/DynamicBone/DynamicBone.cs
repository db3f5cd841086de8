// Stand-in for DynamicBone (the Dynamic Bone asset): the spring-bone component on an avatar's hair; no bone is simulated.
using UnityEngine;

/// <summary>
/// Has none of the real component's settings, such as its root bone or its damping.
/// </summary>
public class DynamicBone : MonoBehaviour
{
}
