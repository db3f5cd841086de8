using UnityEngine;

namespace VRMeeting.AnimationHandler
{
    /// <summary>
    /// The fade animation of the logo (the logo scene's animator drives it).
    /// </summary>
    public class FadeAnimHandler : MonoBehaviour
    {
    }
}
