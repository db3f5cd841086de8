/*
 * Empty MonoBehaviour base from which factories get unqualified Instantiate and DestroyImmediate.
 */
using UnityEngine;

namespace VRMeeting.PDS.UI
{
    public class PDSUiObjFactory : MonoBehaviour
    {
    }
}
