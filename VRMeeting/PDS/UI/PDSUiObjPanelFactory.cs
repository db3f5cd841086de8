/*
 * Creates a panel by cloning the first serialized prefab that carries a component of the requested
 * controller type. It returns that component from the new root object, or returns null and logs an
 * error when no prefab matches.
 */
using UnityEngine;
using VRMeeting.PDS.UI.Panel;

namespace VRMeeting.PDS.UI
{
    public class PDSUiObjPanelFactory : PDSUiObjFactory
    {
        // The panel prefabs (file browser, web browser, virtual desktop, whiteboard, host control...)
        [SerializeField] private GameObject[] panelTemplates = null;

        public T CreatePanel<T>() where T : PDSPanelBaseController
        {
            Debug.Log("[PDSUiObjPanelFactory][CreatePanel] Try to create UI of type : " + typeof(T).ToString());

            GameObject tempTargetGo = null;
            if (null != panelTemplates)
            {
                // Array order settles ties: if two prefabs both carry T, the earlier one is always
                // cloned.
                for (int i = 0; i < panelTemplates.Length; i++)
                {
                    if (null != panelTemplates[i] && null != panelTemplates[i].GetComponent<T>())
                    {
                        tempTargetGo = panelTemplates[i];
                        break;
                    }
                }
            }

            if (null == tempTargetGo)
            {
                Debug.LogError("[PDSUiObjPanelFactory][CreatePanel] No panel template of type : " + typeof(T).ToString());
                return null;
            }

            GameObject go = Instantiate(tempTargetGo);
            // The clone is left with no parent, at the world origin, with no rotation.
            go.transform.parent = null;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            return go.GetComponent<T>();
        }
    }
}
