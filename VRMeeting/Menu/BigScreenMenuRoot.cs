using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// Marks the root object of the big screen (web view monitor) menu
    /// </summary>
    public class BigScreenMenuRoot : MonoBehaviour
    {
    }
}
