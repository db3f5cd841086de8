/*
 * Recolours every assigned Graphic with the colour of the first colour group whose name matches
 * the requested name. Groups and targets are set in the Inspector.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace VRMeeting.PDS.UI
{
    /// <summary>
    /// Gives a set of UI graphics the colour of one of its named colour groups (e.g. the buttons of a published or a
    /// private window's status bar)
    /// </summary>
    public class PDSUiStyleChanger : MonoBehaviour
    {
        [Serializable]
        public class ColorGroup
        {
            public string groupName;
            /// <summary>
            /// A group left at this default paints its targets white.
            /// </summary>
            public Color color = Color.white;
        }

        [SerializeField] private ColorGroup[] colorGroups = null;
        [SerializeField] private Graphic[] targetGraphics = null;

        /// <summary>
        /// Searches groups in array order and applies the first exact, case-sensitive name match.
        /// Later groups with the same name are never reached. Null entries are skipped, and with no
        /// targets a matching name still counts as found.
        /// </summary>
        public void SwitchColorGroup(string inGroupName)
        {
            if (null == colorGroups)
            {
                return;
            }

            for (int i = 0; i < colorGroups.Length; i++)
            {
                if (null != colorGroups[i] && colorGroups[i].groupName == inGroupName)
                {
                    if (null != targetGraphics)
                    {
                        for (int j = 0; j < targetGraphics.Length; j++)
                        {
                            if (null != targetGraphics[j])
                            {
                                targetGraphics[j].color = colorGroups[i].color;
                            }
                        }
                    }
                    // Returning here keeps the error below for the case where no group matched. On
                    // that path the graphics keep their current colour.
                    return;
                }
            }

            Debug.LogError("[PDSUiStyleChanger][SwitchColorGroup] No color group : " + inGroupName);
        }
    }
}
