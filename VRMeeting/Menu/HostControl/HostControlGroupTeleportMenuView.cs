/*
 * Fills the group-teleport menu from region data. On Start it raises a request event, and while
 * the component is enabled it listens for the matching reply event. The reply labels one button
 * per region in order, hides any spare buttons, and passes the data on to the menu model.
 */
using CommonComponent;
using TMPro;
using UnityEngine;
using VRMeeting.Events.HostControl;

namespace VRMeeting.Menu.HostControl
{
    public class HostControlGroupTeleportMenuView : MonoBehaviour
    {
        #region Fields               
        [SerializeField] private HostControlGroupTeleportMenuModel menuModel;
        [SerializeField] private TextMeshPro[] buttonTexts;
        [SerializeField] private GameObject[] buttonObjs;
        #endregion

        #region Unity Methods
        private void Start()
        {            
            // Start runs after the first OnEnable, so the reply listener is already registered
            // when this request is sent.
            EventBus.TriggerEvent(new HostControlRequestGroupTeleportRegionDataEvent());            
        }

        private void OnEnable()
        {
            EventBus.StartListeningEvent<HostControlRetrieveGroupTeleportRegionDataEvent>(OnHostControlRetrieveGroupTeleportRegionDataEvent);                                    
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<HostControlRetrieveGroupTeleportRegionDataEvent>(OnHostControlRetrieveGroupTeleportRegionDataEvent);      
        }

        private void OnHostControlRetrieveGroupTeleportRegionDataEvent(HostControlRetrieveGroupTeleportRegionDataEvent inEvent)
        {
            Debug.Log("[HostControlGroupTeleportMenuView::OnHostControlRetrieveGroupTeleportRegionDataEvent][Enter]");
            if (null != inEvent.regionsData) 
            {
                Debug.Log("[HostControlGroupTeleportMenuView::OnHostControlRetrieveGroupTeleportRegionDataEvent] Try to init buttons");

                // Buttons are paired by index with region entries. For example, with four buttons
                // and two regions, buttons 0 and 1 read "Goto " plus the region name and buttons 2
                // and 3 are hidden. buttonObjs is indexed by the same i, so it must hold an entry
                // for every text.
                for (int i=0; i < buttonTexts.Length; i++)
                {
                    if(i < inEvent.regionsData.regions.Length)
                    {
                        buttonObjs[i].SetActive(true);
                        buttonTexts[i].text = "Goto " + inEvent.regionsData.regions[i].regionName;
                    }
                    else
                    {
                        buttonObjs[i].SetActive(false);
                    }                    
                }
            }            

            // This runs even when regionsData is null. In that case the model receives null and
            // the buttons keep whatever state they had before.
            this.menuModel.RegionsData = inEvent.regionsData;            

            Debug.Log("[HostControlGroupTeleportMenuView::OnHostControlRetrieveGroupTeleportRegionDataEvent][Leave]");
        }
        #endregion
    }
}
