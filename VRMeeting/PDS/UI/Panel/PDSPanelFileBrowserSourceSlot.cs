/*
 * A component whose Start and Update do nothing and which holds no state.
 */
namespace VRMeeting.PDS.UI.Panel
{
    public class PDSPanelFileBrowserSourceSlot : UnityEngine.MonoBehaviour
    {
        void Start()
        {
        }

        void Update()
        {
        }
    }
}
