using UnityEngine;
using VRMeeting.Menu;

namespace VRMeeting.NORVATEC.UI.Panel
{
    /// <summary>
    /// The sync menu's view: where the panels opened from it start.
    /// </summary>
    public class NORVATECSyncMenuView : MenuView
    {
        [SerializeField] private Transform defaultPanelInitPivot;

        public Transform GetDefaultPanelInitPivot()
        {
            return defaultPanelInitPivot;
        }
    }
}
