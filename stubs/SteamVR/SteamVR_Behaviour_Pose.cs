// Stand-in for Valve.VR.SteamVR_Behaviour_Pose (SteamVR Unity plugin): the component that moves a controller object
// to the tracked controller's pose each frame. No tracking here: it is a component the 2D viewer switches off.
using UnityEngine;

namespace Valve.VR
{
    public class SteamVR_Behaviour_Pose : MonoBehaviour
    {
    }
}
